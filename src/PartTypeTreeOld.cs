/*
 * Indexes unit parts by part type, then by tier, and for Head and Tail also by unit type, and
 * lists them with a selection state for each part. Queries walk the tiers in order and share one
 * mutable StateObject. Parts start as PossibleLeft, the part whose name matches becomes
 * SelectedUnitPart and later ones PossibleRight, and every part in a tier at or above the player's
 * tier is marked ToHighTier. Leaves keep parts in insertion order, so list order follows the order
 * of AddUnitPart calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartTypeTreeOld
{
    /// <summary>
    /// There is one slot per UnitPartType name, indexed by casting the enum, which assumes its
    /// values run from 0 without gaps.
    /// </summary>
    private UnitPartTree[] partTypeTree = new UnitPartTree[System.Enum.GetNames(typeof(UnitPartType)).Length];

    public PartTypeTreeOld(int nrOfTiers)
    {
        for (int i = 0; i < partTypeTree.Length; i++)
        {
            // Head and Tail parts get an extra level split by UnitType, while every other part
            // type goes straight to tiers.
            if (i == (int)UnitPartType.Tail || i == (int)UnitPartType.Head)
                partTypeTree[i] = new PartNameTree(nrOfTiers);
            else
                partTypeTree[i] = new PartTierTree(nrOfTiers);
        }
    }

    public void AddUnitPart(UnitPart unitPart)
    {
        partTypeTree[(int)unitPart.GetUnitPartType].AddUnitPart(unitPart);
    }

    public List<PosibleUnitPart> PosibleUnitParts(UnitPartType type, UnitType unitName, int playerTier, string unitPartName)
    {
        // Each query gets a fresh state, so marks from a previous query never carry over.
        StateObject state = new StateObject(PossibleUnitPartStates.PossibleLeft);
        return partTypeTree[(int)type].PosibleUnitParts(unitName, playerTier, unitPartName, state);
    }

    public List<PosibleUnitPart> ShopUnitPartsList(UnitPartType type, int playerTier)
    {
        StateObject state = new StateObject(PossibleUnitPartStates.PossibleLeft);
        return partTypeTree[(int)type].ShopUnitPartsList(playerTier, state);
    }

    public UnitPart StartUnitParts(UnitPartType type, UnitType unitName)
    {
        return partTypeTree[(int)type].StartUnitParts(unitName);
    }

    private class PartNameTree : UnitPartTree
    {
        private PartTierTree[] partNameTree = new PartTierTree[System.Enum.GetNames(typeof(UnitType)).Length];

        public PartNameTree(int nrOfTiers)
        {
            for (int i = 0; i < partNameTree.Length; i++)
            {
                partNameTree[i] = new PartTierTree(nrOfTiers);
            }
        }

        public override void AddUnitPart(UnitPart unitPart)
        {
            partNameTree[(byte)unitPart.GetUnitName].AddUnitPart(unitPart);
        }

        public override List<PosibleUnitPart> PosibleUnitParts(UnitType unitName, int playerTier, string unitPartName, StateObject stateObject)
        {
            return partNameTree[(int)unitName].PosibleUnitParts(unitName, playerTier, unitPartName, stateObject);
        }

        public override List<PosibleUnitPart> ShopUnitPartsList(int playerTier, StateObject stateObject)
        {
            List<PosibleUnitPart> result = new List<PosibleUnitPart>();
            foreach (var unitTypeTree in partNameTree)
            {
                // The state is reset for each unit type, because the previous unit type's tiers
                // leave it at ToHighTier.
                stateObject.State = PossibleUnitPartStates.PossibleLeft;
                result.AddRange(unitTypeTree.ShopUnitPartsList(playerTier, stateObject));
            }
            return result;
        }
        public override UnitPart StartUnitParts(UnitType unitName)
        {
            return partNameTree[(int)unitName].StartUnitParts(unitName);
        }
    }

    private class PartTierTree : UnitPartTree
    {
        private UnitPartTree[] partTierTree;

        public PartTierTree(int nrOfTiers)
        {
            partTierTree = new UnitPartTree[nrOfTiers];

            for (int i = 0; i < nrOfTiers; i++)
            {
                partTierTree[i] = new UnitPartTree();
            }
        }

        public override void AddUnitPart(UnitPart unitPart)
        {
            // Tiers are 1-based: tier 1 goes to index 0, so GetTier must lie between 1 and
            // nrOfTiers.
            partTierTree[unitPart.GetTier - 1].AddUnitPart(unitPart);
        }

        public override List<PosibleUnitPart> PosibleUnitParts(UnitType unitName, int playerTier, string unitPartName, StateObject stateObject)
        {
            List<PosibleUnitPart> result = new List<PosibleUnitPart>();
            // Indices below playerTier hold the reachable tiers. With 4 tiers and playerTier 2,
            // indices 0 and 1 keep the Left, Selected and Right marks, and indices 2 and 3 are
            // marked ToHighTier. playerTier must not exceed the tier count.
            for (int i = 0; i < playerTier; i++)
            {
                result.AddRange(partTierTree[i].PosibleUnitParts(unitName, playerTier, unitPartName, stateObject));
            }

            // This overrides whatever mark the reachable tiers left, so no part in a higher tier
            // can be selected.
            stateObject.State = PossibleUnitPartStates.ToHighTier;
            for (int i = playerTier; i < partTierTree.Length; i++)
            {
                result.AddRange(partTierTree[i].PosibleUnitParts(unitName, playerTier, unitPartName, stateObject));
            }

            return result;
        }

        /// <summary>
        /// Uses the same tier split as PosibleUnitParts but does no name matching, so reachable
        /// parts keep whatever state the caller set.
        /// </summary>
        public override List<PosibleUnitPart> ShopUnitPartsList(int playerTier, StateObject stateObject)
        {
            List<PosibleUnitPart> result = new List<PosibleUnitPart>();
            for (int i = 0; i < playerTier; i++)
            {
                result.AddRange(partTierTree[i].ShopUnitPartsList(playerTier, stateObject));
            }
            stateObject.State = PossibleUnitPartStates.ToHighTier;
            for (int i = playerTier; i < partTierTree.Length; i++)
            {
                result.AddRange(partTierTree[i].ShopUnitPartsList(playerTier, stateObject));
            }
            return result;
        }

        public override UnitPart StartUnitParts(UnitType unitName)
        {
            // Starting parts are searched in tier 1 only.
            return partTierTree[0].StartUnitParts(unitName);
        }
    }
    private class UnitPartTree
    {
        private List<UnitPart> unitparts;

        public UnitPartTree()
        {
            unitparts = new List<UnitPart>();
        }

        public virtual void AddUnitPart(UnitPart unitPart)
        {
            unitparts.Add(unitPart);
        }
        public virtual List<PosibleUnitPart> PosibleUnitParts(UnitType unitName, int playerTier, string unitPartName, StateObject stateObject)
        {
            List<PosibleUnitPart> result = new List<PosibleUnitPart>();
            foreach (UnitPart up in unitparts)
            {
                // Parts without a prefab are left out of every list.
                if (up.GetUnitPartPrefab != null)
                {
                    // Only the first matching name found while the state is still PossibleLeft is
                    // selected. For example, parts A, B, C with name B give A PossibleLeft, B
                    // SelectedUnitPart and C PossibleRight, and a second B after that stays
                    // PossibleRight.
                    if (stateObject.State == PossibleUnitPartStates.PossibleLeft && unitPartName == up.GetPartName)
                    {
                        stateObject.State = PossibleUnitPartStates.SelectedUnitPart;
                        result.Add(new PosibleUnitPart(stateObject.State, up));
                        stateObject.State = PossibleUnitPartStates.PossibleRight;
                    }
                    else
                    {
                        result.Add(new PosibleUnitPart(stateObject.State, up));
                    }
                }
            }
            return result;
        }
        public virtual List<PosibleUnitPart> ShopUnitPartsList(int playerTier, StateObject stateObject)
        {
            List<PosibleUnitPart> result = new List<PosibleUnitPart>();
            foreach (UnitPart up in unitparts)
            {
                if (up.GetUnitPartPrefab != null)
                {
                    result.Add(new PosibleUnitPart(stateObject.State, up));
                }
            }
            return result;
        }

        public virtual UnitPart StartUnitParts(UnitType unitName)
        {
            foreach (UnitPart up in unitparts)
            {
                // Returns the first Blueprint part whose unit type matches via
                // UnitTypeExtentions.Compar. If there is none, a new default UnitPart is returned
                // instead of null.
                if (UnitTypeExtentions.Compar(up.GetUnitName, unitName) && up.GetAvailabilityState == UnitPartAvailabilityState.Blueprint)
                {
                    return up;
                }
            }
            return new UnitPart();
        }
    }

    /// <summary>
    /// A reference box, so state changes made in one leaf are seen by the tiers and leaves visited
    /// after it.
    /// </summary>
    private class StateObject
    {
        private PossibleUnitPartStates state;

        public StateObject(PossibleUnitPartStates _state)
        {
            state = _state;
        }

        public PossibleUnitPartStates State
        {
            get
            {
                return state;
            }

            set
            {
                state = value;
            }
        }
    }
}
