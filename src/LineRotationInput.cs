using UnityEngine;

/// <summary>
/// Yields a rotation delta in degrees from the line between two fingers; fingers are assigned left
/// and right once per gesture so the line's direction stays the same.
/// </summary>
public class LineRotationInput : TouchInput
{
    [SerializeField, Header("Rotation")] private float rotationThreshold;
    [SerializeField] private float progressThreshhold;
    [SerializeField] private float maxMovementPerDegree;
    [SerializeField] private float maxProgressMovementPerDegree;

    /// <summary>
    /// 500 lies outside Atan2's -180..180 degree range, so it marks "no previous angle".
    /// </summary>
    private const float notSet = 500;

    float prevAngle = notSet,
          prevNegativeAngle = notSet;

    bool resetTouch = true;
    int left = 0, right = 0;
    float totalRotation = 0;

    public float TotalRotation
    {
        get { return totalRotation; }
    }

    protected override float CalculateDelta()
    {
        // Any touch count other than two ends the gesture and clears all state for the next one.
        if (Input.touchCount != 2)
        {
            InProgress = false;
            totalRotation = 0;
            prevAngle = prevNegativeAngle = notSet;
            resetTouch = true;
            return 0;
        }

        Touch t1, t2;
        if (resetTouch)
        {
            left = Input.GetTouch(0).position.x < Input.GetTouch(1).position.x ? 0 : 1;
            right = 1 - left;

            resetTouch = false;
        }

        t1 = Input.GetTouch(left);
        t2 = Input.GetTouch(right);

        float angleDelta = 0;

        //Gets angle change in degrees between previous touch angle positions for both fingers
        float startAngle = GetLineAngle(t1.position, t2.position);
        float startNegativeAngle = GetLineAngle(t1.position, t2.position, false);

        angleDelta = startNegativeAngle - GetLineAngle(t1.position - t1.deltaPosition, t2.position - t2.deltaPosition, false);

        // This offsets the situation where the angle change is too big, rotation direction is negative and crosses 180 and -180 threshold
        if (angleDelta > 200 && prevNegativeAngle != notSet)
        {
            angleDelta = -(180 - Mathf.Abs(startNegativeAngle) + 180 -
                              Mathf.Abs(prevNegativeAngle));
        }
        // This offsets the situation where the angle change is too big, rotation direction is positive and crosses 180 and -180 threshold
        if (angleDelta < -200 && prevNegativeAngle != notSet)
        {
            angleDelta = 180 - Mathf.Abs(startNegativeAngle) + 180 -
                              Mathf.Abs(prevNegativeAngle);
        }
        // When fingers are moved too fast, so the rotation does not follow the fingers properly
        if (angleDelta > -200 && angleDelta < 200)
        {
            totalRotation += Mathf.Abs(angleDelta);
        }

        // Finger travel per degree turned; a high value means the fingers mostly slid or pinched
        // rather than rotated. A zero angleDelta divides to infinity, which fails the checks
        // below.
        float lineMovement = (t1.deltaPosition.magnitude + t2.deltaPosition.magnitude) / Mathf.Abs(angleDelta);

        if (totalRotation > progressThreshhold || lineMovement < maxProgressMovementPerDegree)
        {
            InProgress = true;
        }
        else if (lineMovement > maxProgressMovementPerDegree)
        {
            InProgress = false;
        }

        // at the beginning of a rotation the angle changes does not follow the finger movement
        if (totalRotation < rotationThreshold || lineMovement > maxMovementPerDegree)
        {
            return 0;
        }

        // The first accepted frame only records the angles, so the first returned delta compares
        // against a real baseline.
        if (prevNegativeAngle == notSet || prevAngle == notSet)
        {
            prevNegativeAngle = startNegativeAngle;
            prevAngle = startAngle;

            return 0;
        }

        prevNegativeAngle = startNegativeAngle;
        prevAngle = startAngle;

        return angleDelta;
    }

    private float GetLineAngle(Vector2 v1, Vector2 v2, bool abs = true)
    {
        float a = Mathf.Atan2(v2.y - v1.y, v2.x - v1.x) * 180 / Mathf.PI;
        return abs ? Mathf.Abs(a) : a;
    }
}
