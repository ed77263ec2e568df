/*
 * Base for touch gestures: GetInputDelta returns zero while locked or while any input listed in
 * CantRunWhile reports InProgress, and otherwise asks the subclass for its per-frame delta.
 */
using UnityEngine;

public abstract class TouchInput : MonoBehaviour
{
    [Header("General")] public bool locked;

    [SerializeField] TouchInput[] CantRunWhile;

    public bool InProgress { get; protected set; }
    public bool Locked
    {
        get { return locked; }
        set { locked = value; }
    }

    /// <summary>
    /// Calculates the delta from the input
    /// </summary>
    public float GetInputDelta()
    {
        if (locked)
        {
            return 0;
        }
        foreach (TouchInput touchInput in CantRunWhile)
        {
            if (touchInput.InProgress)
            {
                return 0;
            }
        }
        return CalculateDelta();
    }

    protected abstract float CalculateDelta();

    protected void GetTouches(out Touch left, out Touch right)
    {
        // Orders the first two touches by screen x, with touches[1] counting as left on a tie;
        // needs at least two touches.
        left = Input.touches[0].position.x < Input.touches[1].position.x ? Input.touches[0] : Input.touches[1];
        right = !left.Equals(Input.touches[0]) ? Input.touches[0] : Input.touches[1];
    }
}
