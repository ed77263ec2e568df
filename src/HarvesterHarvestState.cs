using System.Collections;
using UnityEngine;

/// <summary>
/// Mines the resource pool the harvester has driven to, resourcesPerInterval every harvestInterval
/// seconds, until its hold is full or the pool is gone; then it drives the load back to the
/// constructor.
/// </summary>
public class HarvesterHarvestState : HarvesterState
{
    [SerializeField] private HarvesterState moveState;
    [SerializeField] private HarvesterState standState;
    [SerializeField] private float harvestInterval = 1f;
    [SerializeField] private int resourcesPerInterval = 5;
    [SerializeField] private int capacity = 20;
    private Coroutine harvestRoutine;

    protected override void Init()
    {
    }

    public override void EnterState()
    {
        audioController.StopAllActionsAudio();
        audioController.StartMining();
        harvestRoutine = StartCoroutine(HarvestRoutine());
    }

    public override void UpdateState()
    {
    }

    public override void ExitState()
    {
        StopCoroutine(harvestRoutine);
    }

    public override void StopAction()
    {
        TransitionState(standState);
    }

    private IEnumerator HarvestRoutine()
    {
        var waitForInterval = new WaitForSeconds(harvestInterval);
        Field field = harvester.CurrentTarget;

        while (harvester.GetResources(field.ResourceType) < capacity)
        {
            yield return waitForInterval;
            if (field.ResourcePool == null)
                break;
            int mined = field.ResourcePool.Harvest(Mathf.Min(resourcesPerInterval, capacity - harvester.GetResources(field.ResourceType)));
            harvester.Resources.AddResource(mined, field.ResourceType);
        }

        harvester.CurrentTargetType = HarvesterTarget.ReturnResources;
        TransitionState(moveState);
    }
}
