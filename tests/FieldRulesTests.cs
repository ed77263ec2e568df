/*
 * Checks hex geometry that needs no match: direction arithmetic, conversion between offset
 * coordinates, hex coordinates and world positions, step distances, and edge types from two
 * elevations. The constructor and Dispose both reset the engine host, so each test runs between
 * resets.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The hex rules the field rests on: directions, coordinates and edges.</summary>
public class FieldRulesTests : IDisposable
{
    public FieldRulesTests() => EngineHost.Reset();

    public void Dispose() => EngineHost.Reset();

    [Fact]
    public void DirectionsTurnAroundTheHexAndOppositesLieThreeApart()
    {
        // Opposite directions lie three steps apart. Next and Previous move one step around the
        // hex, and Next2 and Previous2 move two steps.
        Assert.Equal(FieldDirection.SW, FieldDirection.NE.Opposite());
        Assert.Equal(FieldDirection.E, FieldDirection.W.Opposite());
        Assert.Equal(FieldDirection.NE, FieldDirection.NW.Next());
        Assert.Equal(FieldDirection.NW, FieldDirection.NE.Previous());
        Assert.Equal(FieldDirection.E, FieldDirection.NW.Next2());
        Assert.Equal(FieldDirection.W, FieldDirection.NE.Previous2());
    }

    [Fact]
    public void APositionRoundsToTheHexItLiesInAndDistancesCountSteps()
    {
        var metrics = FieldMetrics.Instance;
        // Offset cell (3, 4): the row is even, so its centre is 3 hexes across and 4 rows of 1.5 outer radii up.
        var centre = new Vector3(3 * 2 * metrics.InnerRadius, 0f, 4 * 1.5f * metrics.OuterRadius);
        var cell = FieldCoordinates.FromOffsetCoordinates(3, 4);
        // Offset (3, 4) becomes X = 3 − 4 / 2 = 1, with Z = 4 unchanged.
        Assert.Equal((1, 4), (cell.X, cell.Z));
        // A point 0.9 inner radii right of the centre stays in the same cell, while 1.1 inner
        // radii crosses the edge into X 2.
        Assert.Equal(cell, FieldCoordinates.FromPosition(centre + new Vector3(0.9f * metrics.InnerRadius, 0f, 0f)));
        Assert.Equal(new FieldCoordinates(2, 4), FieldCoordinates.FromPosition(centre + new Vector3(1.1f * metrics.InnerRadius, 0f, 0f)));
        Assert.Equal(new FieldCoordinates(1, 5), FieldCoordinates.FromPosition(centre + new Vector3(0.4f * metrics.InnerRadius, 0f, 0.95f * metrics.OuterRadius)));
        // The differences are 2 on X, −4 on Z and 2 on the third hex axis; the largest, 4, is the
        // step count.
        Assert.Equal(4, new FieldCoordinates(0, 0).DistanceTo(new FieldCoordinates(2, -4)));
    }

    [Fact]
    public void EdgesAreFlatSlopedOrCliffsByTheirStep()
    {
        // Equal elevations give a flat edge, a step of 1 gives a slope, and a step of 2 gives a
        // cliff.
        Assert.Equal(FieldEdgeType.Flat, FieldMetrics.Instance.GetEdgeType(2, 2));
        Assert.Equal(FieldEdgeType.Slope, FieldMetrics.Instance.GetEdgeType(2, 3));
        Assert.Equal(FieldEdgeType.Cliff, FieldMetrics.Instance.GetEdgeType(4, 2));
    }
}
