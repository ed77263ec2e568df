/*
 * Unloads scrap from the harvester into the player's data model, at most resourcesPerInterval
 * units every returnHarvestInterval seconds, and once nothing is left sends the harvester back to
 * look for resources. The coroutine handle is kept so that leaving or stopping the state ends the
 * unloading.
 */
using System.Collections;
using UnityEngine;

public class HarvesterReturnHarvestState : HarvesterState
{
    [SerializeField] private HarvesterState moveState;
    [SerializeField] private HarvesterState standState;
    [SerializeField] private float returnHarvestInterval = 1f;
    [SerializeField] private int resourcesPerInterval = 5;
    private Coroutine returnHarvestRoutine;

    protected override void Init()
    {
    }

    public override void EnterState()
    {
        if (audioController != null)
        {
            audioController.StopAllActionsAudio();
            audioController.StartTransfering();
        }

        returnHarvestRoutine = StartCoroutine(ReturnHarvestRoutine());
    }

    public override void UpdateState()
    {
    }

    public override void ExitState()
    {
        StopCoroutine(returnHarvestRoutine);
    }

    public override void StopAction()
    {
        StopCoroutine(returnHarvestRoutine);
        TransitionState(standState);
    }

    private IEnumerator ReturnHarvestRoutine()
    {
        // The interval is read once here, so changing it while unloading has no effect until the
        // state is entered again.
        var waitForInterval = new WaitForSeconds(returnHarvestInterval);
        var player = harvester.ArmyStructure.Player;

        while (true)
        {
            // Example: carrying 12 with 5 per interval unloads 5, then 5, then 2, then finds 0 and
            // moves on.
            var resourcesToReturn = Mathf.Min(resourcesPerInterval, harvester.GetResources(ResourceType.Scrap));
            if (resourcesToReturn <= 0) // No resources left to return
            {
                // The transition exits this state, which stops this routine so it does not resume
                // after the wait; the subtract and add below still run, with zero units.
                SearchNewResources();
            }

            harvester.Resources.SubtractResource(resourcesToReturn, ResourceType.Scrap);
            DependenciesContainer.Instance.PlayerDataModel.AddScrap(resourcesToReturn);

            yield return waitForInterval;
        }
    }

    private void SearchNewResources()
    {
        harvester.CurrentTargetType = HarvesterTarget.Resources;
        TransitionState(moveState);
    }
}
