/*
 * Animates a harvester's treads by scrolling the main texture of this object's material while
 * moving is set; StopMoving lets the scrolling coroutine end on its next frame.
 */
using System.Collections;
using UnityEngine;

class HarvesterThreadsMovement : MonoBehaviour
{
    private bool moving;
    private Material caterpillarMaterial;
    private const float caterpillarMoveSpeed = 0.005f;
    private Vector2 textureMovement;

    void Awake()
    {
        // Renderer.material gives this renderer its own material copy, so the scroll does not
        // affect other objects sharing it.
        caterpillarMaterial = GetComponent<Renderer>().material;
        textureMovement = new Vector2(caterpillarMoveSpeed, 0);
    }

    public void StartMoving()
    {
        bool wasMoving = moving;
        moving = true;

        // Skips starting a second scroller when one is already running.
        if (!wasMoving)
            StartCoroutine(MoveWheels());
    }

    public void StopMoving()
    {
        moving = false;
    }

    private IEnumerator MoveWheels()
    {
        while (moving)
        {
            // The offset grows per frame, not per second: at 60 frames per second it moves 0.3 a
            // second.
            caterpillarMaterial.SetTextureOffset("_MainTex", caterpillarMaterial.GetTextureOffset("_MainTex") + textureMovement);
            yield return null;
        }
    }
}
