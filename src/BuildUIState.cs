/*
 * UI state for building. On entry it blocks movement, shows the selected entry of Menus plus the
 * Troop canvas, turns on the first camera and fires stateEnter. On leave it hides Troop and resets
 * the menu choice. The other handlers act only once IsActive is set, which UIState does a frame
 * after entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BuildUIState : UIState
{
    public override UIStates StateName { get { return UIStates.Build; } }
    
    /// <summary>
    /// Index into Menus of the menu on show; LeaveState sets it back to 0, so each entry starts on
    /// the first menu.
    /// </summary>
    private int currentMenu = 0;

    [SerializeField] private object ob;

    [SerializeField]private UnityEngine.GameObject[] cams;


    [SerializeField]
    List<Canvases> Menus = new List<Canvases>()
    {
        Canvases.BuildMenu,
        Canvases.InspectMenu
    };

    [SerializeField] UnityEvent stateEnter;

    

    public override void EnterState(UIStates oldState)
    {
        base.EnterState(oldState);
        input.BlockMovement(true);
        // Both menus are hidden first, so only Menus[currentMenu] is left visible.
        SetCanvas(Canvases.BuildMenu, false);
        SetCanvas(Canvases.InspectMenu, false);
        SetCanvas(Menus[currentMenu], true);
        SetCanvas(Canvases.Troop, true);
        SetCam(0);

        stateEnter.Invoke();
    }

    public override void LeaveState(UIStates newState)
    {
        base.LeaveState(newState);
        SetCanvas(Canvases.Troop, false); //ditta är extra canvasen som inte är med i state
        currentMenu = 0;
    }

    public void DisableBuildCanvas()
    {
        if (!IsActive)
            return;
        StateMachine.ChangeState(UIStates.Main);
    }

    public void SwitchMenu()
    {
        SetCanvas(Menus[currentMenu], false);
        currentMenu++;
        // Wraps the index: with two menus it goes 0, 1, 0.
        currentMenu %= Menus.Count;
        SetCanvas(Menus[currentMenu], true);
    }

    public void BuildUnit(bool active)
    {
        if (!IsActive)
            return;
        
        SetCanvas(Canvases.Building, active);
    }

    public void RemoveUnit(bool active) {
        if (!IsActive)
            return;

        SetCanvas(Canvases.Remove, active);
    }

    public void SetCam(int index) {
        for (int i = 0; i < cams.Length; i++) {
            cams[i].SetActive(false);        
        }
        // The index wraps by modulo, so 3 with two cameras turns on cams[1]; every other camera
        // stays off.
        cams[index % cams.Length].SetActive(true);
    }
}
