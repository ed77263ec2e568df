/// <summary>
/// Where a harvester heads: to a resource pool, or back to its constructor with its load.
/// </summary>
public enum HarvesterTarget
{
    Resources,
    ReturnResources
}
