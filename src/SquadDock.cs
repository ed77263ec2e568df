/*
 * Owns the dock of squad buttons and the single selected button. Init prepares the animator
 * hashes, then lays out the buttons in one array indexed by slot. Army buttons come first, at the
 * slots named by their data models, followed by the constructor and the harvester. Clicks and
 * SelectSquad both go through SelectButton, which either reselects the current button or deselects
 * it before selecting the new one. The selected squad itself is kept in ArmyStructure.
 */
using UnityEngine;

public class SquadDock : MonoBehaviour
{
    [SerializeField] private SquadDockAnimParams squadDockAnimParams;
    /// <summary>
    /// Icon alpha for inactive buttons, read through StandbyIconAlpha.
    /// </summary>
    [SerializeField] private float standbyIconAlpha = 0.2f;

    private SquadButton[] squadButtons;

    private SquadButton heroButton;
    private ArmySquadButton[] armyButtons;
    private ConstructorSquadButton constructorButton;
    private HarvesterSquadButton harvesterButton;
    private int constructorIndex;
    private int harvesterIndex;
    private int heroButtonIndex;

    private PlayerInput2 playerInput;
    private SquadButton selectedButton;
    private ArmyStructure armyStructure;


    public SquadDockAnimParams SquadDockAnimParams => squadDockAnimParams;

    public int SelectedSlot => selectedButton.SlotIndex;

    public Squat SelectedSquad
    {
        get => armyStructure.CurrentSquad;
        set => armyStructure.CurrentSquad = value;
    }

    public PlayerInput2 PlayerInput => playerInput;

    public ArmyStructure ArmyStructure => armyStructure;


    public void Init(PlayerInput2 playerInput, ArmyStructure armyStructure, SquatCollection squatCollection)
    {
        this.playerInput = playerInput;
        this.armyStructure = armyStructure;
        // The hashes must exist before any button sets animator flags.
        squadDockAnimParams.Init();
        InitButtons(armyStructure, squatCollection);
    }

    private void InitButtons(ArmyStructure armyStructure, SquatCollection squatCollection)
    {
        armyButtons = GetComponentsInChildren<ArmySquadButton>();
        constructorButton = GetComponentInChildren<ConstructorSquadButton>();
        harvesterButton = GetComponentInChildren<HarvesterSquadButton>();

        // Two slots follow the armies. With 5 army buttons, the length is 7, the constructor sits
        // at 5 and the harvester at 6.
        var length = armyButtons.Length + 2;
        constructorIndex = armyButtons.Length;
        harvesterIndex = armyButtons.Length + 1;

        squadButtons = new SquadButton[length];

        for (int i = 0; i < squatCollection.ArmyDataModels.Length; i++)
        {
            // Combat models go to the army button at their own slot, whose index must be below the
            // army button count. Hero models go to heroButtonIndex.
            if (squatCollection.ArmyDataModels[i] != null && squatCollection.ArmyDataModels[i].unitType.IsCombatUnit())
            {
                armyButtons[squatCollection.ArmyDataModels[i].slot].Init(this, squatCollection.ArmyDataModels[i].slot, squatCollection.ArmyDataModels[i]);
                squadButtons[squatCollection.ArmyDataModels[i].slot] = armyButtons[squatCollection.ArmyDataModels[i].slot];
            }
            else if (squatCollection.ArmyDataModels[i] != null && squatCollection.ArmyDataModels[i].unitType == UnitType.Hero)
            {
                squadButtons[heroButtonIndex] = armyButtons[heroButtonIndex];
                armyButtons[heroButtonIndex].Init(this, heroButtonIndex, squatCollection.ArmyDataModels[i]);
            }
        }

        // Buttons that no model claimed get a null model, which makes them inactive, so every army
        // slot in the array is filled.
        for (int i = 0; i < armyButtons.Length; i++)
        {
            if (!armyButtons[i].IsInited)
            {
                armyButtons[i].Init(this, i, null);
                squadButtons[i] = armyButtons[i];
            }
        }

        squadButtons[constructorIndex] = constructorButton;
        squadButtons[harvesterIndex] = harvesterButton;

        constructorButton.Init(this, constructorIndex, squatCollection.Constructor);
        harvesterButton.Init(this, harvesterIndex, squatCollection.Harvester);

        // Starts with the constructor as the selected button without calling its Select.
        selectedButton = constructorButton;
    }
    public void Click(SquadButton clickedButton)
    {
        SelectButton(clickedButton);
    }

    public void SelectButton(SquadButton clickedButton)
    {
        // Clicking the selected button again reselects it instead of toggling it off.
        if (clickedButton == selectedButton)
        {
            selectedButton.ReSelect();
            return;
        }

        // The old button is deselected before the new one is selected, so a focused army drops
        // focus first.
        selectedButton.DeSelect();
        selectedButton = clickedButton;
        selectedButton.Select();
    }

    public float StandbyIconAlpha => standbyIconAlpha;

    public void SelectSquad(int index)
    {
        // The index follows the layout from Init; an index outside the array throws.
        SelectButton(squadButtons[index]);
    }
}
