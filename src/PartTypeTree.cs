/*
 * Indexes unit part data models in a three-level lookup: by part type, then unit type, then tier,
 * with a plain list of parts at each tier. AddUnitPart routes each part down the levels by its
 * PartType, UnitType and Tier. Queries walk the same levels and concatenate the lists the leaves
 * return. PosibleUnitParts gathers what one unit type may equip up to a tier, plus parts filed
 * under UnitType.ALL, while ShopUnitPartsList gathers every unit type's parts. Constructors build
 * every branch and tier bucket up front, before any part is added.
 */
using System.Collections.Generic;
using System;

public class PartTypeTree {
    /// <summary>
    /// One slot per UnitPartType name; indexing by the enum's cast value assumes its values run
    /// from 0 to count minus 1.
    /// </summary>
    private UnitPartTree[] partTypeTree = new PartTypeTree.UnitPartTree[Enum.GetNames(typeof(UnitPartType)).Length];

    /// <summary>
    /// nrOfTiers fixes how many tier buckets every unit-type branch gets, so a part whose Tier lies
    /// outside 1..nrOfTiers cannot be added later.
    /// </summary>
    public PartTypeTree(int nrOfTiers) {
        for (int i = 0; i < this.partTypeTree.Length; i++) {
            this.partTypeTree[i] = new PartNameTree(nrOfTiers);
        }
    }

    public void AddUnitPart(UnitPartDataModel unitPart) {
        this.partTypeTree[(int) unitPart.PartType].AddUnitPart(unitPart);
    }

    /// <summary>
    /// Each query gets a fresh StateObject starting at PossibleLeft, handed down through every
    /// level of the walk.
    /// </summary>
    public List<UnitPartDataModel> PosibleUnitParts(UnitPartType type, UnitType unitName, int playerTier, string unitPartName) {
        StateObject state = new StateObject(PossibleUnitPartStates.PossibleLeft);
        return partTypeTree[(int) type].PosibleUnitParts(unitName, playerTier, unitPartName, state);
    }

    public List<UnitPartDataModel> ShopUnitPartsList(UnitPartType type, int playerTier) {
        StateObject state = new StateObject(PossibleUnitPartStates.PossibleLeft);
        return partTypeTree[(int) type].ShopUnitPartsList(playerTier, state);
    }

    class PartNameTree : UnitPartTree {
        /// <summary>
        /// Same sizing rule as the outer array, here over UnitType, which includes the ALL entry
        /// that shared parts are filed under.
        /// </summary>
        private PartTierTree[] partNameTree = new PartTierTree[Enum.GetNames(typeof(UnitType)).Length];

        public PartNameTree(int nrOfTiers) {
            for (int i = 0; i < this.partNameTree.Length; i++) {
                this.partNameTree[i] = new PartTierTree(nrOfTiers);
            }
        }

        public override void AddUnitPart(UnitPartDataModel unitPart) {
            this.partNameTree[(byte) unitPart.UnitType].AddUnitPart(unitPart);
        }

        public override List<UnitPartDataModel> PosibleUnitParts(UnitType unitName, int playerTier, string unitPartName, StateObject stateObject) {
            List<UnitPartDataModel> posibleUnitParts = new List<UnitPartDataModel>();
            posibleUnitParts.AddRange(this.partNameTree[(byte) unitName].PosibleUnitParts(unitName, playerTier, unitPartName, stateObject));
            // Parts filed under UnitType.ALL are appended after the unit's own parts; for ALL itself
            // they are its own parts.
            if ((unitName.IsCombatUnit() || unitName != UnitType.CombatUnit) && unitName != UnitType.ALL) {
                posibleUnitParts.AddRange(this.partNameTree[(byte) UnitType.ALL].PosibleUnitParts(unitName, playerTier, unitPartName, stateObject));
            }
            return posibleUnitParts;
        }

        /// <summary>
        /// Unlike PosibleUnitParts, the shop list takes every unit type's branch, ALL included, in
        /// enum order.
        /// </summary>
        public override List<UnitPartDataModel> ShopUnitPartsList(int playerTier, StateObject stateObject) {
            List<UnitPartDataModel> shopUnitPartsList = new List<UnitPartDataModel>();
            foreach (PartTierTree partCategory in partNameTree) {
                shopUnitPartsList.AddRange(partCategory.ShopUnitPartsList(playerTier, stateObject));
            }
            return shopUnitPartsList;
        }
    }

    class PartTierTree : UnitPartTree {
        /// <summary>
        /// Index i holds the parts of tier i + 1.
        /// </summary>
        private UnitPartTree[] partTierTree;

        public PartTierTree(int nrOfTiers) {
            this.partTierTree = new UnitPartTree[nrOfTiers];
            for (int i = 0; i < nrOfTiers; i++) {
                this.partTierTree[i] = new UnitPartTree();
            }
        }

        public override void AddUnitPart(UnitPartDataModel unitPart) {
            // Tiers are 1-based: Tier 1 goes to index 0, and a Tier of 0 or above nrOfTiers throws
            // IndexOutOfRangeException.
            this.partTierTree[unitPart.Tier - 1].AddUnitPart(unitPart);
        }

        public override List<UnitPartDataModel> PosibleUnitParts(UnitType unitName, int playerTier, string unitPartName, StateObject stateObject) {
            List<UnitPartDataModel> posibleUnitParts = new List<UnitPartDataModel>();
            // Takes buckets 0 to playerTier - 1, so playerTier 2 returns tiers 1 and 2 in that
            // order; 0 returns an empty list, and a playerTier above nrOfTiers throws.
            for (int i = 0; i < playerTier; i++) {
                posibleUnitParts.AddRange(this.partTierTree[i].PosibleUnitParts(unitName, playerTier, unitPartName, stateObject));
            }
            return posibleUnitParts;
        }

        public override List<UnitPartDataModel> ShopUnitPartsList(int playerTier, StateObject stateObject) {
            List<UnitPartDataModel> shopUnitPartsList = new List<UnitPartDataModel>();
            // Bounded by the playerTier argument here, while the leaf below filters by the
            // player's stored tier, so a part appears only if it passes both.
            for (int i = 0; i < playerTier; i++) {
                shopUnitPartsList.AddRange(this.partTierTree[i].ShopUnitPartsList(playerTier, stateObject));
            }
            return shopUnitPartsList;
        }
    }

    /// <summary>
    /// Leaf bucket of the tree; the two subclasses override all three methods to fan out over child
    /// trees instead of using this list.
    /// </summary>
    class UnitPartTree {
        private List<UnitPartDataModel> unitparts = new List<UnitPartDataModel>();

        public UnitPartTree() {
        }

        public virtual void AddUnitPart(UnitPartDataModel unitPart) {
            this.unitparts.Add(unitPart);
        }

        public virtual List<UnitPartDataModel> PosibleUnitParts(UnitType unitName, int playerTier, string unitPartName, StateObject stateObject) {
            List<UnitPartDataModel> posibleUnitParts = new List<UnitPartDataModel>();
            foreach (UnitPartDataModel unitPart in this.unitparts) {
                // A part qualifies when it is a tier-basic part or has been bought, and only if
                // its prefab exists and has at least one child transform.
                if (unitPart.Availablility == UnitPartAvailabilityState.TierBasic || unitPart.Purchased) {
                    if (unitPart.Prefab != null && unitPart.Prefab.transform.childCount > 0) {
                        posibleUnitParts.Add(unitPart);
                    }
                }
            }
            return posibleUnitParts;
        }

        public virtual List<UnitPartDataModel> ShopUnitPartsList(int playerTier, StateObject stateObject) {
            List<UnitPartDataModel> shopUnitPartsList = new List<UnitPartDataModel>();
            foreach (UnitPartDataModel unitPart in this.unitparts) {
                // Keeps the tiers up to the one on the current player's data model, read through
                // DependenciesContainer, not the playerTier argument.
                if (unitPart.Tier <= DependenciesContainer.Instance.User.PlayerDataModel.tier) {
                    if (unitPart.Prefab != null && unitPart.Prefab.transform.childCount > 0) {
                        shopUnitPartsList.Add(unitPart);
                    }
                }
            }
            return shopUnitPartsList;
        }
    }

    private class StateObject {
        private PossibleUnitPartStates state;
        public StateObject(PossibleUnitPartStates _state) {
            this.state = _state;
        }
        public PossibleUnitPartStates State { get { return state; } set { state = value; } }
    }
}
