using UnityEngine;

/// <summary>
/// Switches the level of detail of the models: objects named LOD0, LOD1, ... are shown only at their level.
/// </summary>
public class LODController : MonoBehaviour
{
    public int Level { get; private set; }

    public void SwitchLOD(int level)
    {
        Level = level;
        foreach (Renderer renderer in FindObjectsOfType<Renderer>())
        {
            string name = renderer.gameObject.name;
            if (name.StartsWith("LOD"))
            {
                renderer.enabled = name == "LOD" + level;
            }
        }
    }
}
