/*
 * Keeps a single load-screen overlay alive across scene loads. StartLoading marks a load as
 * running, resets the text and bar and plays the close animation. StopLoading plays the open
 * animation, then clears IsLoading and hides the object once that animation's length has passed.
 * Both use OnFinishAnimation to run a callback after the current animator state's length.
 * SetPercentage updates the text and bar while the screen is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadScreenActivator: MonoBehaviour
{
    public static LoadScreenActivator Instance { get; private set; }

    [SerializeField]
    private Image loadingBar;

    [SerializeField]
    private FMODUnity.StudioEventEmitter closeSound;
    [SerializeField]
    private FMODUnity.StudioEventEmitter openSound;

    public Animator animator;

    [SerializeField]
    private GameObject allLoadingBarObject;

    private const string openTrigger = "open";
    private const string closeTrigger = "close";

    [SerializeField]
    private Text percentageText;

    [field: SerializeField]
    public bool IsLoading { get; set; } = false;

    public bool UseLoadingBar { get; set; } = false;

    void Awake()
    {
        this.IsLoading = false;
        // The object starts hidden, including a duplicate that is about to be destroyed; only
        // StartLoading or StopLoading show the surviving instance.
        gameObject.SetActive(false);

        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    public void StopLoading(Action onOpened = null)
    {
        // Appends the hide step so it runs after the caller's callback; a null onOpened leaves
        // only the hide step.
        onOpened += () =>
        {
            IsLoading = false;
            gameObject.SetActive(false);
        };

        openSound.Play();
        animator.SetTrigger(openTrigger);
        allLoadingBarObject.SetActive(false);
        gameObject.SetActive(true);

        StartCoroutine(OnFinishAnimation(onOpened));
    }

    public void StartLoading(Action onClosed = null)
    {
        // A pending open would hide the screen over the new load.
        StopAllCoroutines();
        if (IsLoading)
        {
            return;
        }

        this.IsLoading = true;
        closeSound.Play();
        percentageText.text = null;
        loadingBar.fillAmount = 0f;
        gameObject.SetActive(true);
        animator.SetTrigger(closeTrigger);

        // Without a callback no coroutine starts, so nothing waits for the close animation to end.
        if (onClosed != null)
        {
            StartCoroutine(OnFinishAnimation(onClosed));
        }
    }

    IEnumerator OnFinishAnimation(Action onFinish = null)
    {
        // Waits one frame so the trigger has moved the animator into its new state before that
        // state's length is read.
        yield return null;
        yield return new WaitForSeconds(
            animator.GetCurrentAnimatorStateInfo(0).length
        );

        if (onFinish != null)
        {
            onFinish();
        }
    }

    public void SetPercentage(float percentage)
    {
        // Example: 50 gives the text "49%" because (int)(49.5) is 49, and a fill of 0.5, since a
        // lerp with t = 1 returns its target.
        int intPercentage = (int)(percentage * 0.99);
        percentageText.text = intPercentage.ToString() + "%";
        loadingBar.fillAmount = Mathf.Lerp(
            loadingBar.fillAmount, percentage / 100f, 1f
        );
    }

    public void EnableLoadingBar()
    {
        // Shows the bar only when UseLoadingBar is set, and hides it otherwise.
        allLoadingBarObject.SetActive(UseLoadingBar);
    }
}
