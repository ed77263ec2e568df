/*
 * Moves the store camera and the UI animators between the shop's pages. It sets triggers and bools
 * through the base class helpers and starts item pop-up or pop-down coroutines on
 * ItemShopAnimations. ToResources shows resourceFloat only after the camera animation ends, and
 * ToItemParts cancels that reveal. A ToItemParts call made while the object is inactive is stored
 * and replayed on the next OnEnable.
 */
using System;
using System.Collections;
using UnityEngine;

public class StoreCamAnimations : AnimatorController
{
    [SerializeField] [Header("Animators")] private Animator camAnimator;

    [SerializeField] private Animator tableAnimator;
    [SerializeField] private Animator itemAnimator;
    [SerializeField] private Animator ventAnimator;

    [SerializeField] private Animator unitTypeSelectorAnimator;
    [SerializeField] private Animator infoPanelAnimator;

    [Header("Wait Times")]
    [SerializeField] float ventWaitTime;

    [SerializeField] float uiWaitTime = 1;
    [SerializeField] ItemShopAnimations itemShopAnimations;

    /// <summary>
    /// Only ToItemParts sets this. A second deferral before the next enable replaces the first.
    /// </summary>
    Action lastCalled;

    const string openString = "Open";
    const string unitTypeSelectionString = "InScreen";

    const string willOpenString = "WillOpen";
    const string popString = "IsPopped";

    const string toPartsString = "ToItemParts";
    const string toResourcesString = "ToResources";
    const string toInsurancesString = "ToInsurances";
    const string toSubscriptionString = "ToSubscriptions";
    const string backString = "GoBack";

    /// <summary>
    /// Played at normalizedTime 1, so the camera lands on the last frame of this clip rather than
    /// animating through it.
    /// </summary>
    const string startPosString = "Cam_ZoomResourcesBack";

    public bool IsCurrentCamStateName(string name, int layer = 0)
    {
        return camAnimator.GetCurrentAnimatorStateInfo(layer).IsName(name);
    }

    /// <summary>
    /// Replays, once, a ToItemParts call that came in while the object was inactive. Animator
    /// triggers cannot be set on an inactive object.
    /// </summary>
    void OnEnable()
    {
        // The start pose is set first, so a replayed ToItemParts animates from that pose.
        PlayStartPosition();

        lastCalled?.Invoke();
        lastCalled = null;
    }

    public void BackToMain()
    {
        // Returns to the main view: the table, item and selection panels are all closed together
        // with the camera trigger.
        SetTrigger(camAnimator, backString);

        SetBool(tableAnimator, willOpenString, false);
        SetBool(itemAnimator, popString, false);

        SetBool(unitTypeSelectorAnimator, unitTypeSelectionString, false);
        SetBool(infoPanelAnimator, unitTypeSelectionString, false);
    }

    public void ToSubscription()
    {
        SetTrigger(camAnimator, toSubscriptionString);
    }

    public void ToInsurances()
    {
        SetTrigger(camAnimator, toInsurancesString);
    }

    public void ToResources()
    {
        SetBool(unitTypeSelectorAnimator, unitTypeSelectionString, false);
        SetBool(infoPanelAnimator, unitTypeSelectionString, false);

        SetTrigger(camAnimator, toResourcesString);

        SetBool(tableAnimator, willOpenString, true, 0.7f);
        // A waitTime with sendUp false is ignored; this starts ItemPopDown at once.
        PopNewItem(0, false);
        SetBool(itemAnimator, popString, false);

        // The coroutine handle is kept so that ToItemParts can cancel the reveal if the page
        // changes before the camera finishes.
        resourceActivator = StartCoroutine(OnFinishAnimation(camAnimator, 0, string.Empty, () => { resourceFloat.SetActive(true); }));
    }

    Coroutine resourceActivator;
    [SerializeField] GameObject resourceFloat;

    public void ToItemParts()
    {
        if (!gameObject.activeInHierarchy)
        {
            lastCalled = ToItemParts;
            return;
        }

        // Stops a pending reveal, then hides resourceFloat, so it cannot reappear after leaving
        // the resources page.
        if(resourceActivator != null)
        {
            StopCoroutine(resourceActivator);
        }

        resourceFloat.SetActive(false);

        SetBool(unitTypeSelectorAnimator, unitTypeSelectionString, true, uiWaitTime);
        SetBool(infoPanelAnimator, unitTypeSelectionString, true, uiWaitTime);

        SetTrigger(camAnimator, toPartsString);

        SetBool(tableAnimator, willOpenString, false);
        SetBool(tableAnimator, willOpenString, false, 1f);

        // The 1.3 second offset is added to ventWaitTime inside PopNewItem.
        PopNewItem(1.3f, true);
    }

    public void PopNewItem(float waitTime = 0, bool sendUp = true)
    {
        // For example, with ventWaitTime 0.5 and ToItemParts passing 1.3, ItemPopUp waits 1.8
        // seconds.
        float time = ventWaitTime + waitTime;

        if (sendUp)
        {
            StartCoroutine(itemShopAnimations.ItemPopUp(time));
        }
        else
        {
            StartCoroutine(itemShopAnimations.ItemPopDown());
        }
    }

    public void ResetPosition()
    {
        PlayStartPosition();
    }

    void PlayStartPosition()
    {
        // A normalizedTime of 1 jumps straight to the end of the state on layer 0.
        camAnimator.Play(startPosString, layer: 0, normalizedTime: 1);
    }

    IEnumerator Invoker(Action call, float time)
    {
        yield return new WaitForSeconds(time);
        call.Invoke();
    }
}
