using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;

public class PlayerInput : NetworkBehaviour
{
    private FieldGroup fieldGroup;
    private const string tapName = "Tap";

    private Camera mainCamera = null;

    private Field targetField;

    private bool clicked;

    private float clickTime;

    public FieldGroup FieldGroup
    {
        get
        {
            return fieldGroup;
        }
        set
        {
            fieldGroup = value;
        }
    }

    /// <summary>
    /// Camera and field group come from the scene container, so they replace any FieldGroup
    /// assigned before Start.
    /// </summary>
    void Start()
    {
        mainCamera = DependenciesContainerMainGame.Instance.MainCamera;
        fieldGroup = DependenciesContainerMainGame.Instance.FieldGroup;
    }

    /// <summary>
    /// Input is handled after every Update of the frame has run.
    /// </summary>
    private void LateUpdate()
    {
        HandleInput();
    }

    private void HandleInput()
    {
        // Set the mouse click time as our time reset to zero if mouse has been clicked.
        if (HasTouched())
        {
            // A tap only starts when exactly one finger is down in its Began phase, so multi-touch
            // starts never set clicked.
            if (Input.GetTouch(0).phase == TouchPhase.Began && Input.touchCount == 1)
            {
                clickTime = 0;
                clicked = true;
            }
        }

        // Start counting time if the mouse button is pressed.
        if (HasTouched())
        {
            // Counts seconds while any touch is down, e.g. 0.25 after fifteen frames at 60 fps.
            clickTime += Time.deltaTime;
        }

        // Tap
        if (HasTouched() && Input.GetTouch(0).phase == TouchPhase.Ended && clicked)
        {
            // Fires on the frame the first touch ends, which needs that touch to still be counted
            // in touchCount. clicked is reset so a later multi-touch start does not fire a tap.
            clicked = false;
            Interact(InteractMode.Tap);
        }
    }

    enum InteractMode
    {
        Tap,
        Hold
    }

    private void Interact(InteractMode interactMode)
    {
        if (SelectTargetField())
        {
            switch (interactMode)
            {
                case InteractMode.Tap:
                    break;
                case InteractMode.Hold:
                    break;
            }
        }

        // Runs regardless of the target selection above. Only loot fields trigger the pick-up and
        // the camera shake.
        if (SelectLootField())
        {
            DependenciesContainer.Instance.ScreenShake.ShakeCamera();
        }
    }

    /// <summary>
    /// Rays use Input.mousePosition, which Unity maps from the first touch on mobile.
    /// </summary>
    private bool SelectTargetField()
    {
        // Create a ray for a raycast to store touched objects.
        targetField = fieldGroup.GetField(mainCamera.ScreenPointToRay(Input.mousePosition));

        return true;
    }

    private bool SelectLootField()
    {
        // Create a ray for a raycast to store touched objects.
        Field newField = this.FieldGroup.GetField(mainCamera.ScreenPointToRay(Input.mousePosition));

        // A miss or a field without loot returns false here, so no pick-up and no shake happen.
        if (!CheckIfLootField(newField)) return false;

        if (CheckIfLootField(newField))
        {
            newField.LootPickUpStage();
        }

        return true;
    }

    private bool CheckIfLootField(Field newField)
    {
        // The field is null-checked before FieldWithLoot is read.
        if (newField && newField.FieldWithLoot)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private bool HasTouched()
    {
        //Warning: zero contact may caused by "Cancel" phase
        return Input.touchCount > 0;
    }

    #region UNetVersion

    private void UNetVersion()
    {

    }

    #endregion

    // We do not need the serializing code for just move statements.
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // Returning false tells UNet nothing was written, so this behaviour syncs no state.
        return false;
    }

    /// <summary>
    /// Nothing is read, matching the empty OnSerialize.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {

    }
}
