/*
 * Button component holding an id and a label; the label setter writes into a Text on the first
 * child, looking it up lazily so it works before Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class FieldActionButton : MonoBehaviour
{
    private int buttonId;
    private string buttonText;
    private Text text;

    /// <summary>
    /// Used by FieldActionController as a plain id/label holder; it assigns the field directly,
    /// since the ButtonText setter would reach into transform.
    /// </summary>
    public FieldActionButton(int buttonId, string buttonText)
    {
        ButtonId = buttonId;
        this.buttonText = buttonText;
    }

    public int ButtonId
    {
        get { return buttonId; }
        set { buttonId = value; }
    }

    public string ButtonText
    {
        get { return buttonText; }
        set
        {
            buttonText = value;
            if (text == null)
            {
                text = transform.GetChild(0).GetComponent<Text>();
            }

            text.text = buttonText;
        }
    }

    public void Start()
    {
        if (text == null)
        {
            text = transform.GetChild(0).GetComponent<Text>();
        }
    }
}
