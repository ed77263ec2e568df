using System.Linq;
using UnityEngine;

/// <summary>
/// An asset of which the game has exactly one. Instance finds it without an inspector reference, so
/// static code can reach it; it is the same object that the containers reference.
/// </summary>
/// <typeparam name="T">The asset type</typeparam>
public abstract class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.FindObjectsOfTypeAll<T>().FirstOrDefault() ?? Resources.Load<T>(typeof(T).Name);
            }
            return instance;
        }
    }
}
