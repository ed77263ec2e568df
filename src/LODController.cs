using UnityEngine;

/// <summary>
/// Chooses how much model detail the game draws: 0 for close views (build and blueprint), higher
/// levels as the camera moves away.
/// </summary>
public class LODController : MonoBehaviour
{
    /// <summary>
    /// Limits every LOD group to the given level and coarser ones.
    /// </summary>
    public void SwitchLOD(int level)
    {
        QualitySettings.maximumLODLevel = level;
    }
}
