/*
 * Shakes the main camera by moving its local x and y randomly by up to intensity for duration
 * seconds, then puts the camera back. The device vibrates each frame when the vibrate setting is
 * on.
 */
using System.Collections;
using UnityEngine;

public class ScreenShake : MonoBehaviour
{
    [SerializeField] private Camera targetCamera;
    private bool vibrationEnabled;
    private float duration = 0.4f, intensity = 0.8f;

    public void ShakeCamera()
    {
        // Replaces the serialized camera with Camera.main on every call.
        targetCamera = Camera.main;

        StartCoroutine(Shake(duration, intensity));
    }

    private IEnumerator Shake(float duration, float magnitude)
    {
        Vector3 originalPos = targetCamera.transform.localPosition;

        float timer = 0;

        while (timer < duration)
        {
            if (DependenciesContainer.Instance.Settings.Vibrate)
            {
                Handheld.Vibrate();
            }
            float x = Random.Range(-1f, 1f) * magnitude;
            float y = Random.Range(-1f, 1f) * magnitude;

            targetCamera.transform.localPosition = new Vector3(originalPos.x + x, originalPos.y + y, originalPos.z);

            timer += Time.deltaTime;

            yield return null;
        }
        // Restores the position captured when the shake started.
        targetCamera.transform.localPosition = originalPos;
    }
}
