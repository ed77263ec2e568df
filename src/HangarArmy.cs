/*
 * Builds and manages one army's units in the hangar. CreateArmy makes a new object on the given
 * slot and spawns unitCount units from the data model, and each added unit also triggers a
 * recalculation of the hangar music for army size. ApplyFormation hands each unit a destination
 * from the squad formation, then a coroutine waits for every unit to arrive before setting
 * InPosition and firing the optional callback. Start tints the army with the player's faction
 * colour once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HangarArmy : MonoBehaviour
{
    private ArmyDataModel armyDataModel;
    private List<HangarUnit> units;
    /// <summary>
    /// False from the start of each ApplyFormation until its wait coroutine sees every unit in
    /// place.
    /// </summary>
    public bool InPosition { get; private set; } = false;
    private SquadFormation squadFormation;

    private void Awake()
    {
        squadFormation = new SquadFormation();
        units = new List<HangarUnit>();
    }

    public List<HangarUnit> Units { get => units; }
    public ArmyDataModel ArmyDataModel { get => armyDataModel; set => armyDataModel = value; }

    private void Start()
    {
        transform.localScale = Vector3.one;
        SetColor(DependenciesContainer.Instance.User.PlayerDataModel.faction);
    }
    
    public static HangarArmy CreateArmy(ArmyDataModel dataModel, Transform initialTransform, Transform position, int index)
    {
        // AddComponent runs Awake at once, so the units list and formation exist before
        // FromArmyDataModel below uses them.
        HangarArmy armyConainer = new GameObject().AddComponent<HangarArmy>();
        armyConainer.name = "ArmyHangar";

        armyConainer.armyDataModel = dataModel;
        // The army is parented to the slot, then snapped to the slot's world position and rotation
        // so it sits exactly on it.
        armyConainer.transform.parent = position;
        armyConainer.transform.position = position.position;
        armyConainer.transform.rotation = position.rotation;

        armyConainer.FromArmyDataModel();
        return armyConainer;
    }

    private void FromArmyDataModel()
    {
        for (int i = 0; i < armyDataModel.unitCount; i++)
        {
            AddUnit(armyDataModel);
        }
        ApplyFormation();
    }

    public void AddUnit(ArmyDataModel dataModel)
    {
        HangarUnit unit = HangarUnit.CreateFromDataModel(dataModel);
        unit.transform.SetParent(transform);
        units.Add(unit);

        DependenciesContainerHangar.Instance.HangarAudioController.RecalculateArmySizeMusicParameter();
    }

    public void AddAditionalUnit(Action OnFormationReached = null)
    {
        AddUnit(armyDataModel);
        ApplyFormation(OnFormationReached);
    }
    public void AddAditionalUnits(int count, Action OnFormationReached = null)
    {
        for (int i = 0; i < count; i++)
        {
            AddUnit(armyDataModel);
        }
        ApplyFormation(OnFormationReached);
    }

    public void ApplyFormation(Action OnFormationReached = null)
    {
        InPosition = false;

        // Destinations are indexed against units, so the formation must return no more positions
        // than there are units.
        Vector3[] destinationPositions = squadFormation.SetSquadUnitDestenations(units.Count);

        for (int i = 0; i < destinationPositions.Length; i++)
        {
            units[i].DestinationPosition = destinationPositions[i];
        }

        StartCoroutine(WaitForPositionReached(OnFormationReached));
    }

    private IEnumerator WaitForPositionReached(Action OnPositionReached)
    {
        // Units are checked one at a time, but waiting on one does not stop the others from
        // walking, so the loop ends as soon as the slowest unit arrives.
        for (int i = 0; i < units.Count; i++)
        {
            if (!units[i].InPosition)
            {
                yield return new WaitUntil(() => units[i].InPosition);
            }
        }
        InPosition = true;
        OnPositionReached?.Invoke();
    }

    private void SetColor(Faction faction)
    {
        FactionsData factionsData = DependenciesContainer.Instance.FactionsData;
        SetColor(factionsData.GetFactionData(faction).PrimaryColor);
    }
    private void SetColor(Color color)
    {
        // Inactive children are included. A property block overrides _Color per renderer without
        // touching the shared material, and units added after Start are not tinted.
        Component[] renderers = GetComponentsInChildren(typeof(Renderer), true);

        foreach (Renderer renderer in renderers)
        {
            // Renderers on objects whose name contains LOD0 keep their own colour.
            if (renderer.gameObject.name.Contains("LOD0"))
                continue;

            MaterialPropertyBlock materialPropertyBlock = new MaterialPropertyBlock();
            renderer.GetPropertyBlock(materialPropertyBlock);
            materialPropertyBlock.SetColor("_Color", color);
            renderer.SetPropertyBlock(materialPropertyBlock);
        }
    }
    private Renderer[] GetAllUnitRendereds()
    {
        return GetComponentsInChildren<MeshRenderer>();
    }
}
