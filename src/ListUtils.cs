using System.Collections.Generic;

public static class ListUtils
{
    /// <summary>
    /// A new list with the items of the given one as their base type; empty for null.
    /// </summary>
    public static List<TBase> CastListUp<TBase, TDerived>(List<TDerived> list) where TDerived : TBase
    {
        List<TBase> result = new List<TBase>();
        if (list != null)
        {
            foreach (TDerived item in list)
            {
                result.Add(item);
            }
        }
        return result;
    }
}
