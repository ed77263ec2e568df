using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * Singleton class that can listen for creation of armies.
 * Great for subscribing to things that aren't singletons, with that you can await for OnArmySpawn to
 * access the army.
 
Ex: ArmyInit.Instance.OnArmySpawn += DoStuffWithCurrentArmy;
 */

public class ArmyInit : MonoBehaviour
{
    private static ArmyInit _instance;
    public static ArmyInit Instance
    {
        // The first access creates a new object with this component when none exists.
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("Army Init Singleton");
                _instance = go.AddComponent<ArmyInit>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        // A duplicate component removes itself; only the instance that starts the wait fires
        // OnArmySpawn.
        if (_instance)
        {
            Destroy(this);
            return;
        }

        // _instance is not assigned here; the Instance getter assigns it after AddComponent, once
        // Awake has run.
        StartCoroutine(WaitForArmy());
    }
    public event System.Action<Army> OnArmySpawn;

    IEnumerator WaitForArmy() 
    {
        // Waits until both the container and its Army exist, using Unity's null checks on
        // destroyed objects.
        yield return new WaitUntil(() => DependenciesContainerMainGame.Instance && DependenciesContainerMainGame.Instance.Army);

        // Raised once; handlers added after this point never receive the army.
        OnArmySpawn?.Invoke(DependenciesContainerMainGame.Instance.Army);
    }
}
