/*
 * Pop-up menu of field actions. Open gets button descriptors from a FieldActionController and
 * rebuilds its children from a prefab in a centred row at the given position. While the menu is
 * shown, map camera control is disabled and CSM audio is active. A click sends the button's id
 * back to the controller, and a successful action closes the menu, which restores camera and audio
 * and removes the target field's highlight. The serialized colours and sprites are only exposed
 * through read-only properties.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class FieldActionsGUI : MonoBehaviour
{
    [SerializeField]
    private FieldActionButton fieldActionButtonPrefab;

    [SerializeField]
    private float holdMenuWaitTime = 1f;

    [SerializeField]
    private Color startSearchColor = Color.blue;

    [SerializeField]
    private Color betweenSearchColor = Color.white;

    [SerializeField]
    private Color endSearchColor = Color.red;

    [SerializeField]
    private Color unreachableColor = Color.red;

    [SerializeField]
    private Color yourDeathColor = Color.red;

    [SerializeField]
    private Color otherPlayerDeathColor = Color.green;
    
    [SerializeField]
    private Sprite armyFieldSprite;

    [SerializeField]
    private Sprite fieldPathSprite;

    [SerializeField]
    private Sprite lineFieldSprite;

    private FieldActionController fieldActionController;

    private RectTransform guiTransform;
    private CanvasGroup canvasGroup;
    private Squat currentSquat;
    private Field field;

    /// <summary>
    /// Must be set before Open, since it is passed to PrepareActions as the acting squad.
    /// </summary>
    public Squat CurrentSquat
    {
        get { return currentSquat; }
        set { currentSquat = value; }
    }

    public float HoldMenuWaitTime
    {
        get { return holdMenuWaitTime; }
    }

    public Color StartSearchColor
    {
        get { return startSearchColor; }
    }

    public Color BetweenSearchColor
    {
        get { return betweenSearchColor; }
    }

    public Color EndSearchColor
    {
        get { return endSearchColor; }
    }

    public Color UnreachableColor
    {
        get { return unreachableColor; }
    }

    public Color YourDeathColor
    {
        get { return yourDeathColor; }
    }

    public Color OtherPlayerDeathColor
    {
        get { return otherPlayerDeathColor; }
    }
    public Sprite ArmyFieldSprite
    {
        get { return armyFieldSprite; }
    }

    public Sprite FieldPathSprite
    {
        get { return fieldPathSprite; }
    }

    public Sprite LineFieldSprite
    {
        get { return lineFieldSprite; }
    }

    /// <summary>
    /// Start creates the controller and then hides the object, so it must run before Open;
    /// otherwise fieldActionController is still null there.
    /// </summary>
    private void Start()
    {
        fieldActionController = new FieldActionController();
        gameObject.SetActive(false);
    }

    public void Open(Field targetField, FieldPath path, Vector3 pos)
    {
        guiTransform = GetComponent<RectTransform>();
        field = targetField;
        List<FieldActionButton> buttons = fieldActionController.PrepareActions(currentSquat, targetField, path);

        // Unity's Destroy takes effect at frame end, so the old buttons are still children while
        // the new ones are added.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }


        int count = buttons.Count;

        // With no buttons the menu stays hidden and camera and audio are untouched, though old
        // children were already destroyed above.
        if (count > 0)
        {
            for (int i = 0; i < count; ++i)
            {
                FieldActionButton button;
                button = Instantiate(fieldActionButtonPrefab, transform);
                button.ButtonText = buttons[i].ButtonText;
                button.ButtonId = buttons[i].ButtonId;


                // button is declared inside the loop body, so each listener captures its own
                // instance and sends its own id.
                button.GetComponent<Button>().onClick.AddListener(delegate
                {
                    PressButton(button.ButtonId);
                });

                RectTransform rect = button.GetComponent<RectTransform>();
                // Buttons sit 100 units apart, shifted so the row is centred: three buttons get x
                // = -100, 0, 100; two get -50 and 50.
                rect.localPosition = new Vector3(100 * i - 50f * (count - 1), 0, 0);
            }

            guiTransform.position = pos;
            gameObject.SetActive(true);
            FieldMapCamera.instance.enabled = false;

            DependenciesContainerMainGame.Instance.AudioController.ActivateCSM();
        }
    }

    public void Close()
    {
        // The active check keeps a second Close from re-enabling the camera or deactivating audio
        // again.
        if (gameObject != null && gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            DependenciesContainerMainGame.Instance.AudioController.DeactivateCSM();
            FieldMapCamera.instance.enabled = true;
            field.DisableHighlight();
        }
    }

    public void PressButton(int buttonId)
    {
        if (fieldActionController.PressButton(buttonId))
        {
            Close();
        }
    }
}
