/*
 * Runs the shop's item swap as coroutines over two Animators. The item drops, the vent is waited
 * on, the selector swaps in CurrentObject, and the new item can then rise. Animating marks a run
 * in progress, and CurrentObjectCreated marks the span from the swap to the end of the run.
 * ItemShopState reads both flags to decide whether a new request may replace CurrentObject at
 * once.
 */
using System;
using System.Collections;
using UnityEngine;

public class ItemShopAnimations : MonoBehaviour
{
    [SerializeField] private UnitPartSelector unitPartSelector;

    [SerializeField] private Animator itemAnimator;
    [SerializeField] private Animator ventilatorAnimator;

    [Space(3)]
    [Header("AnimationTimes")]
    [SerializeField] float itemPopDownWaitTime;
    [SerializeField] float ventCloseTime;

    public UnitPartDataModel CurrentObject { get; set; }
    public bool CurrentObjectCreated { get; set; }
    public bool Animating { get; set; }

    public IEnumerator HandleReplaceItemAnimation(bool showAtStart, Action OnFinish = null)
    {
        Animating = true;

        yield return ItemPopDown();

        yield return new WaitForAnimation(ventilatorAnimator, 1, 0, string.Empty, "Open");

        unitPartSelector.ChangeUnitPart(CurrentObject);

        // From here CurrentObject is on display. When showAtStart is false, the flag is set and
        // cleared with no yield in between.
        CurrentObjectCreated = true;

        if (showAtStart)
        {
            yield return ItemPopUp();
            yield return new WaitForAnimation(ventilatorAnimator, 1, 0, string.Empty, "Open");
        }

        CurrentObjectCreated = false;

        Animating = false;

        // Runs after both flags are cleared, so a callback that starts a new swap sees no run in
        // progress.
        OnFinish?.Invoke();
    }

    public IEnumerator ItemPopDown()
    {
        ventilatorAnimator.SetBool("Open", true);

        yield return new WaitForAnimation(ventilatorAnimator,
            itemPopDownWaitTime, 0,
            "Open", string.Empty);

        itemAnimator.SetBool("IsPopped", false);

        yield return new WaitForAnimation(itemAnimator, 1, 0, string.Empty, "PopupItem_ItemTurn");

        ventilatorAnimator.SetBool("Open", false);
    }

    public IEnumerator ItemPopUp(float waitTime = 0)
    {
        yield return new WaitForSeconds(waitTime);

        itemAnimator.SetBool("IsPopped", true);

        ventilatorAnimator.SetBool("Open", true);

        yield return new WaitForAnimation(itemAnimator, ventCloseTime, 0, string.Empty, "PopupItem_PopDown");

        ventilatorAnimator.SetBool("Open", false);
    }
}
