/*
 * Cube coordinates for the hex grid. Only X and Z are stored, and Y is derived so that X + Y + Z
 * is always 0.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public struct FieldCoordinates
{
    [SerializeField]
    private int x;

    [SerializeField] 
    private int z;

    public FieldCoordinates(int x, int z)
    {
        this.x = x;
        this.z = z;
    }

    public int X => x;

    public int Z => z;

    public int Y => -X - Z;

    /// <summary>
    /// Shifts X by half the row, using integer division; for example, offset (3, 5) becomes (1, 5).
    /// </summary>
    public static FieldCoordinates FromOffsetCoordinates(int x, int z)
    {
        return new FieldCoordinates(x - z / 2, z);
    }
    
    /// <summary>
    /// Scales the position into fractional cube axes and rounds each one. If the rounded sum is not
    /// 0, the axis with the largest rounding error is rebuilt from the other two; Y is never
    /// stored, so when Y has the largest error nothing is rebuilt.
    /// </summary>
    public static FieldCoordinates FromPosition(Vector3 position)
    {
        float x = position.x / (SingletonScriptableObject<FieldMetrics>.Instance.InnerRadius * 2f);
        float y = -x;

        float offset = position.z / (SingletonScriptableObject<FieldMetrics>.Instance.OuterRadius * 3f);
        x -= offset;
        y -= offset;

        int iX = Mathf.RoundToInt(x);
        int iY = Mathf.RoundToInt(y);
        int iZ = Mathf.RoundToInt(-x -y);

        if (iX + iY + iZ != 0)
        {
            var dX = Mathf.Abs(x - iX);
            var dY = Mathf.Abs(y - iY);
            var dZ = Mathf.Abs(-x - y- iZ);

            if (dX > dY && dX > dZ)
            {
                iX = -iY - iZ;
            } else if (dZ > dY)
            {
                iZ = -iX - iY;
            }
        }

        return new FieldCoordinates(iX, iZ);
    }

    public override string ToString()
    {
        return "(" + X.ToString() + ", " + Y.ToString() + ", " + Z.ToString() + ")";
    }
    
    public string ToStringOnSeparateLines()
    {
        return X.ToString() + "\n" + Y.ToString() + "\n" + Z.ToString();
    }

    /// <summary>
    /// Half the summed axis differences; for example, (0, 0) to (2, -1) gives (2 + 1 + 1) / 2 = 2.
    /// </summary>
    public int DistanceTo(FieldCoordinates other)
    {
        return ((this.x < other.x ? other.x - this.x : this.x - other.x)
                + (this.Y < other.Y ? other.Y - this.Y : this.Y - other.Y)
                + (this.z < other.z ? other.z - this.z : this.z - other.z)) / 2;
    }

    public void Save(BinaryWriter writer)
    {
        writer.Write(x);
        writer.Write(z);
    }

    public static FieldCoordinates Load(BinaryReader reader)
    {
        FieldCoordinates coordinates;
        coordinates.x = reader.ReadInt32();
        coordinates.z = reader.ReadInt32();
        return coordinates;
    }
}
