using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;

public class PopUpHandler : MonoBehaviour
{
    /// <summary>
    /// Set by the most recently enabled handler and cleared on disable, so it is null while no
    /// handler is active.
    /// </summary>
    public static PopUpHandler Instance { get; private set; }

    [Header("PopUp Objects")]
    [SerializeField]
    private GameObject[] popUpObjects;

    [SerializeField]
    private GameObject backDrop;

    [SerializeField]
    private GameObject popUpBackground;

    [SerializeField]
    private Button proceedButton;

    [SerializeField]
    private Button cancelButton;

    [SerializeField]
    private Button okButton;

    [SerializeField]
    private GameObject inPutFieldUserName;

    [SerializeField]
    private GameObject inputFieldPassWord;

    [Header("Text Objects")]
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text mainText;

    [Header("CloseAnimations")]
    [SerializeField]
    private AnimationClip close;
    [SerializeField]
    private AnimationClip open;

    // Animation settings
    private Animator animController;
    private Animator backDropAnimController;

    public bool PopupActive { get; private set; }
    public bool canSpawnPopUp = false;

    // Use this for initialization
    void OnEnable()
    {
        Instance = this;

        // Hides every popup object on enable. popUpObjects must contain no null entries, or the
        // loop throws.
        DisAbleAllPopUps();

        // Both objects need an Animator, because opening and closing drive triggers on these two
        // controllers.
        animController = popUpBackground.gameObject.GetComponent<Animator>();
        backDropAnimController = backDrop.gameObject.GetComponent<Animator>();

        // canSpawnPopUp is only a flag for callers. Opening a popup does not check it.
        canSpawnPopUp = true;
    }

    void OnDisable()
    {
        Instance = null;
        DisAbleAllPopUps();
    }

    /// <summary>
    /// Checking PopUp demands
    /// </summary>
    /// <param name="BackdropBool">Enable Backdrop here</param>
    /// <param name="TitleMessage">Title Text</param>
    /// <param name="MainTextMessage">MainText</param>
    public void CheckPopUpDemand(bool BackdropBool = true, string TitleMessage = "", string MainTextMessage = "")
    {
        // Every popup type starts from everything hidden, so each method only enables the buttons
        // and fields it needs.
        DisAbleAllPopUps();
        // Set after DisAbleAllPopUps, because that call clears PopupActive.
        PopupActive = true;

        canSpawnPopUp = false;

        // Only the OK listeners are cleared here. Cancel and proceed are reset inside their Empty
        // helpers.
        okButton.onClick.RemoveAllListeners();

        titleText.text = TitleMessage;
        mainText.text = MainTextMessage;

        popUpBackground.gameObject.SetActive(true);

        // The backdrop follows the caller's flag, but the popup background is always shown.
        backDrop.gameObject.SetActive(BackdropBool);

        OpenPopUpAnim();
    }

    public void DisAbleAllPopUps()
    {
        PopupActive = false;
        // Also clears PopupActive. It runs as the final step of every close.
        for (int i = 0; i < popUpObjects.Length; i++)
        {
            popUpObjects[i].gameObject.SetActive(false);
        }
    }

    #region PopUp TypeOptions

    /// <summary>
    /// Accept can serve as a loading menu (cannot use cancel button as feedback to player) -- We recommend that in cosnsitency you must use only callback method that will work automatically to break out from this pop up
    /// </summary>
    public void Accept(System.Action AcceptAction, System.Action CancelAction, bool BackGround, string Title, string MainText)
    {
        // Cancel runs CancelAction first and then closes. Proceed closes first and runs
        // AcceptAction after the close animation.
        CheckPopUpDemand(BackGround, Title, MainText);

        EmptyCancelButton(() =>
        {
            if (CancelAction != null)
                CancelAction();
            ClosePopUp();
        });

        EmptyConfirmButton(AcceptAction);

        proceedButton.gameObject.SetActive(true);
        cancelButton.gameObject.SetActive(true);
    }


    /// <summary>
    /// Confirm can be used for confirmation feedback methods
    /// </summary>
    public void Confirm(System.Action ConfirmAction, System.Action CancelAction, System.Action OkButton, bool BackGround, string Title, string MainText)
    {
        // Wires proceed and cancel the same way as Accept.
        CheckPopUpDemand(BackGround, Title, MainText);

        EmptyCancelButton(() =>
        {
            if (CancelAction != null)
                CancelAction();
            ClosePopUp();
        });

        EmptyConfirmButton(ConfirmAction);

        proceedButton.gameObject.SetActive(true);
        cancelButton.gameObject.SetActive(true);
    }


    /// <summary>
    /// Method for Error the players
    /// </summary>
    public void ErrorMesg(Action ErrorAction, bool BackGround, string Title, string MainText)
    {
        CheckPopUpDemand(BackGround, Title, MainText);

        // Only the OK button is shown. ErrorAction, if given, runs after the close animation.
        okButton.gameObject.SetActive(true);

        EmptyOkButton(ErrorAction);
    }


    /// <summary>
    /// Method for Exit
    /// </summary>
    public void ExitGame(Action ExitAction, bool BackGround, string Title, string MainText)
    {
        // OK closes and then runs ExitAction, while cancel only closes.
        CheckPopUpDemand(BackGround, Title, MainText);

        okButton.gameObject.SetActive(true);

        EmptyOkButton(ExitAction);

        EmptyCancelButton(() => { ClosePopUp(); });
        cancelButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Method for Login
    /// </summary>
    public void Login(Action LoginAction, bool BackGround, string Title, string MainText)
    {
        // LoginAction runs after the close animation but before DisAbleAllPopUps, so the user name
        // and password fields are still active when it reads them.
        CheckPopUpDemand(BackGround, Title, MainText);

        proceedButton.gameObject.SetActive(true);

        EmptyConfirmButton(LoginAction);

        EmptyCancelButton(() => { ClosePopUp(); });
        cancelButton.gameObject.SetActive(true);

        inPutFieldUserName.gameObject.SetActive(true);
        inputFieldPassWord.gameObject.SetActive(true);

    }

    /// <summary>
    /// Method for Message
    /// </summary>
    public void Message(Action MessageAction, bool BackGround, string Title, string MainText = "")
    {
        // OK closes and then runs MessageAction, while cancel only closes.
        CheckPopUpDemand(BackGround, Title, MainText);

        EmptyCancelButton(() => { ClosePopUp(); });

        EmptyOkButton(MessageAction);

        okButton.gameObject.SetActive(true);
        cancelButton.gameObject.SetActive(true);
    }


    /// <summary>
    /// Method for Question
    /// </summary>
    public void Question(Action QuestionAction, bool BackGround, string Title, string MainText)
    {
        // Wired the same way as Message.
        CheckPopUpDemand(BackGround, Title, MainText);

        EmptyCancelButton(() => { ClosePopUp(); });

        EmptyOkButton(QuestionAction);

        okButton.gameObject.SetActive(true);
        cancelButton.gameObject.SetActive(true);
    }

    #endregion

    #region EmptyButtonFunctions

    private void EmptyCancelButton(Action CancelAction)
    {
        // Cleared first so that listeners from an earlier popup never fire alongside the new one.
        cancelButton.onClick.RemoveAllListeners();
        cancelButton.onClick.AddListener(() =>
        {
            // Invoked without a null check; every caller in this class passes a lambda. A click
            // while the popup is already closing is ignored, as in ClosePopUp.
            if (PopupActive)
                CancelAction();
        }
        );
    }

    private void EmptyOkButton(Action OkAction)
    {
        okButton.onClick.RemoveAllListeners();
        okButton.onClick.AddListener(() =>
        {
            // A null action only closes the popup.
            if (OkAction != null)
                ClosePopUp(OkAction);
            else
                ClosePopUp();
        }
       );
    }

    private void EmptyConfirmButton(Action ConfirmAction)
    {
        proceedButton.onClick.RemoveAllListeners();
        proceedButton.onClick.AddListener(() =>
        {
            if (ConfirmAction != null)
                ClosePopUp(ConfirmAction);
            else
                ClosePopUp();
        }
       );
    }

    #endregion


    #region ClosingPopUp

    /// <summary>
    /// Plays the close and fade-out animations. After the current animation length, it runs
    /// DisAbleAllPopUps and then AfterTimerAction.
    /// </summary>
    public void ClosePopUp(Action AfterTimerAction = null)
    {
        // A close already under way ignores further clicks, so its action runs once.
        if (!PopupActive)
            return;
        PopupActive = false;

        // The opposite trigger is reset so that an open trigger still pending cannot replay after
        // the close.
        animController.ResetTrigger("OnEnable");
        animController.SetTrigger("OnDisable");

        backDropAnimController.ResetTrigger("FadeIn");
        backDropAnimController.SetTrigger("FadeOut");

        // Prepended, so the popups are hidden before the caller's action runs and a popup the
        // action opens stays open. With a null argument, only the hiding runs.
        AfterTimerAction = (Action)DisAbleAllPopUps + AfterTimerAction;

        StartCoroutine(AnimTimer(AfterTimerAction));
    }

    #endregion



    #region ASYNC Methods

    void OpenPopUpAnim()
    {
        // The open triggers are set and the close triggers reset, so a close queued in the same
        // frame does not follow.
        animController.SetTrigger("OnEnable");
        animController.ResetTrigger("OnDisable");

        backDropAnimController.SetTrigger("FadeIn");
        backDropAnimController.ResetTrigger("FadeOut");
    }

    public IEnumerator AnimTimer(Action AfterTimerAction)
    {
        // Waits one frame so the Animator has entered the closing state before its length is read.
        yield return null;
        yield return new WaitForSeconds(animController.GetCurrentAnimatorStateInfo(0).length);

        if (AfterTimerAction != null)
            AfterTimerAction();

        // canSpawnPopUp becomes true again only after the close timer and its actions have
        // finished, and stays false while a popup the action opened is shown.
        canSpawnPopUp = !PopupActive;
    }

    #endregion
}
