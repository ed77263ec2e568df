/*
 * Base for harvester states. InitState wires in the harvester, its constructor and the shared
 * field group, then lets the subclass run its own Init. Subclasses implement enter, update, exit
 * and stop, and switch states through TransitionState, which defers to the harvester's state
 * machine. DetermineNewTarget turns the harvester's target type into the field to head for.
 */
using UnityEngine;

public abstract class HarvesterState : MonoBehaviour
{
    [SerializeField] protected HarvesterAudioController audioController;
    protected Harvester harvester;
    protected Constructor constructor;
    protected FieldGroup fieldGroup;

    public void InitState(Harvester harvester, Constructor constructor)
    {
        fieldGroup = DependenciesContainerMainGame.Instance.FieldGroup;
        this.harvester = harvester;
        this.constructor = constructor;
        // Called last so subclass setup can use the fields assigned just above.
        Init();
    }

    protected abstract void Init();
    public abstract void EnterState();
    public abstract void UpdateState();
    public abstract void ExitState();
    public abstract void StopAction();

    protected void TransitionState(HarvesterState newState)
    {
        harvester.TransitionState(newState);
    }

    public Field DetermineNewTarget()
    {
        switch (harvester.CurrentTargetType)
        {
            case HarvesterTarget.ReturnResources:
                // The constructor may be missing at init time; it is then taken from the army
                // structure.
                if (constructor == null)
                    constructor = harvester.ArmyStructure.Constructor;

                return constructor.CurrentField;
            case HarvesterTarget.Resources:
                var foundResourcePool = fieldGroup.FindLargestResourcePool();

                if (foundResourcePool == null)
                    return null;

                return foundResourcePool.Field;
            default:
                return null;
        }
    }
}
