using System.Collections.Generic;

/// <summary>
/// Lists handed back after use, to be taken again instead of making new ones.
/// </summary>
public static class ListPool<T>
{
    private static readonly Stack<List<T>> stack = new Stack<List<T>>();

    public static List<T> Get()
    {
        return stack.Count > 0 ? stack.Pop() : new List<T>();
    }

    public static void Add(List<T> list)
    {
        list.Clear();
        stack.Push(list);
    }
}
