/*
 * Base for dock buttons. InitButton records the dock and slot, finds the child HealthBar and
 * Button, and routes clicks through the dock, which calls Select, DeSelect or ReSelect here.
 * Select and DeSelect set the animator's Selected flag and forward to the subclass's state
 * machine, but only for active buttons. The other methods drive the icon alpha, health bar, killed
 * graphic and under-attack flag.
 */
using UnityEngine;
using UnityEngine.UI;


public abstract class SquadButton : MonoBehaviour,  ISquadButton
{
    [SerializeField] private Animator animator;
    [SerializeField] private Image icon;
    [SerializeField] private Image killedButton;

    protected Button uiButton;
    protected SquadDock squadDock;
    protected HealthBar healthBar;
    protected int slotIndex;
    
    /// <summary>
    /// Set by InitButton; SquadDock reads it to find army buttons that still need an Init with a
    /// null model.
    /// </summary>
    private bool isInited;
    private bool isActive;
   

    protected abstract SquadButtonStateMachine StateMachine { get; }
    public abstract Squat Squad { get; set; }


    public bool IsInited => isInited;
    public bool IsActive => isActive;
    public Animator Animator => animator;
    public Image Icon => icon;
    public Button UIButton => uiButton;
    public int SlotIndex => slotIndex;



    public void Click()
    {
        squadDock.Click(this);
    }

    protected void InitButton(SquadDock squadDock, int slotIndex, bool isActive = true)
    {
        isInited = true;
        // Inactive buttons ignore Select and DeSelect but still forward ReSelect.
        this.isActive = isActive;
        this.slotIndex = slotIndex;
        healthBar = GetComponentInChildren<HealthBar>();
        this.squadDock = squadDock;

        InitVisuals();
    }


    private void InitVisuals()
    {
        uiButton = GetComponentInChildren<Button>();
        // The click goes to the dock rather than straight to the state machine, so the dock can
        // track the selected button.
        uiButton.onClick.AddListener(Click);
    }

    public void SetIconAlpha(float alpha)
    {
        Color iconColor = icon.color;
        // Only the alpha changes; the existing RGB is kept.
        icon.color = new Color(iconColor.r, iconColor.g, iconColor.b, alpha);
    }

    public void SetIconAlpha(bool active)
    {
        // Inactive buttons show the dock's standby alpha, 0.2 by default, rather than hiding the
        // icon.
        SetIconAlpha(active ? 1f : squadDock.StandbyIconAlpha);
    }


    public void InitHealthBar(IHealth healthUnit)
    {
        healthBar.Init(healthUnit);
        SetHealthBar(true);
    }

    public void SetHealthBar(bool active)
    {
        healthBar.gameObject.SetActive(active);
    }

    public void Deactivate()
    {
        // Alpha 0 hides the icon fully, unlike the standby alpha.
        SetIconAlpha(0);
        healthBar.gameObject.SetActive(false);
    }
    public void Activate(IHealth healthUnit)
    {
        InitHealthBar(healthUnit);
        SetIconAlpha(1);
    }

    public void Select()
    {
        if (IsActive)
        {
            // The hash comes from SquadDockAnimParams, which SquadDock.Init prepares before
            // initializing any button.
            animator.SetBool(squadDock.SquadDockAnimParams.SelectedHash, true);
            StateMachine.Select();
        }
    }

    public void DeSelect()
    {
        if (IsActive)
        {
            animator.SetBool(squadDock.SquadDockAnimParams.SelectedHash, false);
            StateMachine.DeSelect();
        }
    }

    public void ReSelect()
    {
        StateMachine.ReSelect();
    }


    public void SetKilled()
    {
        // Swaps the clickable button for the killed graphic, so the button no longer receives
        // clicks.
        uiButton.gameObject.SetActive(false);
        killedButton.gameObject.SetActive(true);
    }

    public void SetStartAttack()
    {
        animator.SetBool(squadDock.SquadDockAnimParams.UnderAttackHash, true);
    }

    public void SetStopAttack()
    {
        animator.SetBool(squadDock.SquadDockAnimParams.UnderAttackHash, false);
    }
}
