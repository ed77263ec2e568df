/*
 * Base whose UpdateStat does nothing until a subclass overrides it.
 */
using UnityEngine;

public class StatUpdater : MonoBehaviour
{
    public virtual void UpdateStat() { }

}
