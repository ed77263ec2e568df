/// <summary>
/// The continents of the overworld; the value indexes RegionSelector's region ids and rotations.
/// </summary>
public enum RegionName
{
}
