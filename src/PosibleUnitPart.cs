/*
 * Read-only pairing of a unit part with one of its possible states; both values are set only
 * through the constructor.
 */
using UnityEngine;

public struct PosibleUnitPart
{
    private PossibleUnitPartStates posibleUnitPartStates;
    private UnitPart unitPart;

    public PosibleUnitPart(PossibleUnitPartStates _posibleUnitPartStates, UnitPart _unitPart)
    {
        posibleUnitPartStates = _posibleUnitPartStates;
        unitPart = _unitPart;
    }

    public PossibleUnitPartStates PosibleUnitPartStates {
        get
        {
            return posibleUnitPartStates;
        }
    }

    public UnitPart UnitPart {
        get
        {
            return unitPart;
        }
    }
}
