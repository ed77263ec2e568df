using UnityEngine;

public class OverlayHandler : MonoBehaviour
{
    public CanvasManager canvasManager;
    /// <summary>
    /// Sorting order for overlays opened here: it starts at 100, goes up one on open and down one
    /// on close. Opening notifications then profile icons gives 101, then 102 for the profile, so
    /// the later one sorts on top.
    /// </summary>
    private int overlaynumber = 100;
    protected InputUIDisabler input;
    private int NotButtonLayer;

    private Army army;
    private MainGameAudioController audioController;


    private void Awake()
    {
        // Both components are expected on this same GameObject.
        input = GetComponent<InputUIDisabler>();
        canvasManager = GetComponent<CanvasManager>();
       
    }

    private void Start()
    {
        // Read in Start, after every scene object's Awake has run.
        audioController = DependenciesContainerMainGame.Instance.AudioController;
    }

    public void Init(Army army) {
        this.army = army;
    }

    public void NotificationsMenu() {
        bool newState = ChangeMenu(Canvases.Notification);
        // The counter changes before the layer is set, so an opened canvas takes the new value; a
        // closed one drops to 0.
        overlaynumber += (newState ? 1 : -1);
        SetCanvasLayer(Canvases.Notification, newState);
        //Add +1 to overlaynumber so that the button is always above notifications
        SetCanvasLayer(Canvases.NotificationsButton, newState ? overlaynumber +1 : NotButtonLayer);
        if(newState)
            input.BlockMovement(true);
        else
            input.BlockMovement(false);
    }

    public void SettingsMenu()
    {
        bool newState = ChangeMenu(Canvases.Settings);

        if (newState)
        {
            input.BlockMovement(true);
            audioController.OpenSettings();
        }
        else
        {
            input.BlockMovement(false);
            audioController.CloseSetting();
        }
        
    }
    /// <summary>
    /// called by the nav bar when the profile icon is clicked
    /// </summary>
    public void ProfileIconSelection()
    {
        bool newState = ChangeMenu(Canvases.ProfileIconSelect);
        overlaynumber += (newState ? 1 : -1);

        SetCanvasLayer(Canvases.ProfileIconSelect, newState);
        
        input.BlockMovement(newState);
    }

    /// <summary>
    /// Boosts the local player's current army; with none placed yet nothing happens.
    /// </summary>
    public void StartBoosting()
    {
        Init(DependenciesContainerMainGame.Instance.Army);
        if (army == null) return;
        FieldMapCamera.instance.enabled = false;
        canvasManager.SetActiveCanvas(Canvases.Boosting, true);
        canvasManager.SetActiveCanvas(Canvases.Building, false);
        PhoneVibrate.Vibrate(10000000000);
        army.Boost(true);
    }

    public void StopBoosting()
    {
        FieldMapCamera.instance.enabled = true;
        canvasManager.SetActiveCanvas(Canvases.Boosting, false);
        PhoneVibrate.Cancel();
        // The army StartBoosting boosted.
        army.Boost(false);
    }
    

    /// <summary>
    /// Set the state of a canvas
    /// </summary>
    /// <param name="canvas"></param>
    /// <returns>new state of the canvas</returns>
    public bool ChangeMenu(Canvases canvas)
    {
        // Toggles, then reads back. An unregistered canvas always reads false, so callers treat it
        // as closed.
        canvasManager.SetActiveCanvas(canvas, !canvasManager.isCanvasActive(canvas));
        return canvasManager.isCanvasActive(canvas);
    }

    /// <summary>
    /// if state is true set canvas layer to overlaynumber else to 0
    /// </summary>
    private void SetCanvasLayer(Canvases canvas, bool state)
    {
        SetCanvasLayer(canvas, state ? overlaynumber : 0);
    }

    private void SetCanvasLayer(Canvases canvas, int layer)
    {
        // Requires a registered Canvas component; GetCanvasComponent returns null otherwise.
        canvasManager.GetCanvasComponent(canvas).sortingOrder = layer;
    }
}
