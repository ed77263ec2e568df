/*
 * Base for a squad slot widget in the GUI. Init stores the owning SquatsGUI and slot index, finds
 * the Image and child Button, sets the deselected colour, hides the icon and records the full
 * health bar width. UpdateHealth scales the bar from that width. Subclasses define selection,
 * deselection and placement.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class SquatGUI : MonoBehaviour
{
    [SerializeField]
    protected Image squatHealthBar;
    [SerializeField]
    protected Image squatIcon;

    protected SquatsGUI squatsGUI;
    protected int squatIndex;
    private bool isBlocked;

    [SerializeField]
    protected Color deselectedColor = Color.white;
    [SerializeField]
    protected Color selectedColor = Color.red;
    [SerializeField]
    protected Color focusedColor = Color.yellow;
    [SerializeField]
    protected Color placedColor = Color.blue;

    protected Image image;
    protected Button button;
    /// <summary>
    /// Full bar width recorded at Init; UpdateHealth scales every later width from it.
    /// </summary>
    protected float startHealthBarWith;
    int maxHealth;
    
    public int SquatIndex
    {
        get { return squatIndex; }
    }

    public bool IsBlocked
    {
        get { return isBlocked; }
    }

    protected abstract Squat Squat { get; set; }

    public abstract bool IsSelected { get; }

    public abstract void Select();

    public abstract void PlaceSquat(Squat squat);

    public abstract void SelectField(Field field);

    public abstract void Deselect();

    public virtual void Init(SquatsGUI squatsGUI, int squatIndex, Squat squat)
    {
        this.squatsGUI = squatsGUI;
        this.squatIndex = squatIndex;
        image = GetComponent<Image>();
        button = GetComponentInChildren<Button>();
        image.color = deselectedColor;
        squatIcon.enabled = false;
        startHealthBarWith = squatHealthBar.rectTransform.sizeDelta.x;
    }

    public void ClearHealth()
    {
        squatHealthBar.enabled = false;
    }

    public void UpdateHealth(int health, int maxHealth)
    {
        // Zero or negative health hides the bar instead of shrinking it to zero width; nothing
        // here enables it again.
        if (health <= 0)
        {
            ClearHealth();
            return;
        }

        if (squatHealthBar)
        {
            // The float width is multiplied before dividing, so there is no integer truncation.
            // For example, width 200, health 30 and max 120 give 200 * 30 / 120 = 50.
            squatHealthBar.rectTransform.sizeDelta = new Vector2(startHealthBarWith * health /maxHealth, squatHealthBar.rectTransform.sizeDelta.y);
        }
    }

    protected void OnSquatSwitched(int newSquatIndex) 
    {
        // The slot at newSquatIndex becomes the current selection and is then told to select
        // itself.
        squatsGUI.CurrentSelection = squatsGUI[newSquatIndex];
        squatsGUI[newSquatIndex].Select();
    }
}
