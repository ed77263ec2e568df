/*
 * Computes local positions for squad units in rows centred on the origin. The constructor reads
 * the limit and spacing from DependenciesContainer.Instance, which must exist by then, and
 * tabulates rows per squad size for SetSquadUnitDestenations.
 */
using UnityEngine;

public class SquadFormation
{
    [SerializeField] private ArmyFormation currentFormation = ArmyFormation.Square;

    private float distanceUnits;
    private int maxNrOfUnitsInSquad;
    private int[] nrOfRows;

    public SquadFormation()
    {
        maxNrOfUnitsInSquad = DependenciesContainer.Instance.UnitPartScriptebleObject.MaxUnitsInSquad;
       
        distanceUnits = DependenciesContainer.Instance.UnitPartScriptebleObject.DistanceBetweenUnits;
     
        nrOfRows = new int[maxNrOfUnitsInSquad];
        int numberOfRows = 1;
        int rowchanger = 1;

        for (int index = 0; index < maxNrOfUnitsInSquad; index++)
        {
            // Row r holds 2r-1 units, so the row count grows at sizes 2, 5 and 10: sizes 1, 2-4,
            // 5-9 and 10-16 give 1, 2, 3 and 4 rows.
            if (index == rowchanger + ((numberOfRows - 1) * 2))
            {
                numberOfRows++;
                rowchanger = index + 1;
            }
            nrOfRows[index] = numberOfRows;
        }
    }

    public ArmyFormation CurrentFormation
    {
        get
        {
            return currentFormation;
        }

        set
        {
            currentFormation = value;
        }
    }

    public Vector3[] SetSquadUnitDestenations(int squadsize)
    {
        Vector3[] destenations = new Vector3[squadsize];

        if (squadsize > maxNrOfUnitsInSquad)
        {
            Debug.LogError("the squadFormation max size is set too low");
            // An oversized squad gets an array of zero vectors. squadsize must be at least 1 for
            // the table lookup below.
            return destenations;
        }

        int nrOfRowsInSquad = nrOfRows[squadsize - 1];

        int index = 0;
        destenations[index++] = new Vector3(0, 0, (nrOfRowsInSquad - 1) / 2f * distanceUnits);

        int unitsLeft = squadsize - 1;
        for (int row = 1; ((row < nrOfRows[squadsize - 1]) && (squadsize > 1)) && row < maxNrOfUnitsInSquad; row++)
        {
            // Integer division spreads the remaining units over the remaining rows. For size 5 (3
            // rows), row 1 gets 4/2 = 2 units at z = 0 and row 2 gets 2/1 = 2 units at z =
            // -distance.
            float unitsInRow = Mathf.FloorToInt(unitsLeft / (nrOfRowsInSquad - row));

            // Odd rows keep column order, and even rows mirror it along x.
            int directionChange = row % 2 == 1 ? 1 : -1;

            for (int column = 0; column < unitsInRow; column++)
            {
                destenations[index++] = new Vector3((column - (unitsInRow - 1) / 2) * directionChange * distanceUnits, 0, ((nrOfRowsInSquad - 1) / 2f - row) * distanceUnits);
                unitsLeft--;
            }
        }

        return destenations;
    }
}
