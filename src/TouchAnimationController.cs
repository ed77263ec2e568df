/*
 * Scrolls a row of objects horizontally by a drag amount, clamped between 0 and a width derived
 * from the child count of the first movable object. Each move rebuilds the objects' local x from
 * starting positions cached in Awake and scrolls the renderers' texture offsets. OnSideHit fires
 * once when an end is reached, and OnMove fires on every move that stays inside the range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class TouchAnimationController : MonoBehaviour
{
    [SerializeField] float widthPerObject;
    [SerializeField] float barWidth;
    [SerializeField] float currentPosition;
    float width;
    [SerializeField] float movablespeed;
    [SerializeField] List<GameObject> movableObjectsI;
    /// <summary>
    /// Pairs each object with its local position at Awake, the base that every move adds
    /// currentPosition to.
    /// </summary>
    List<KeyValuePair<GameObject, Vector3>> movableObjects;
    [SerializeField] MeshRenderer[] meshRenderers;
    [SerializeField] bool useThisObject;

    public bool Moving { get; set; }
    public bool SideHit { get; private set; }

    public event Action<float> OnSideHit;
    public event Action<float> OnMove;

    public float Movablespeed { get => movablespeed; set => movablespeed = value; }

    void Awake()
    {
        movableObjects = new List<KeyValuePair<GameObject, Vector3>>();

        foreach (var movableObject in movableObjectsI)
        {
            movableObjects.Add(GetPair(movableObject));
        }
    }

    public void Move(float move)
    {
        // A positive move decreases the position.
        float newPosition = currentPosition - move * movablespeed;

        // For example, widthPerObject 2, five children and barWidth 6 give |10 - 6| = 4, so
        // currentPosition stays within 0 to 4.
        width = Mathf.Max(Mathf.Abs(widthPerObject * movableObjectsI[0].transform.childCount - barWidth), 0);

        currentPosition = Mathf.Clamp(newPosition, 0, width);

        // Positions are rebuilt from the cached starting positions rather than added to. This
        // keeps repeated calls from drifting; at an end the row stands at that end.
        foreach (var item in movableObjects)
        {
            var startingPosition = item.Value;

            item.Key.transform.localPosition = new Vector3(
                startingPosition.x + this.currentPosition,
                startingPosition.y,
                startingPosition.z);
        }

        // Pushing past an end, for example from position 4 with width 4 to a newPosition of 5,
        // counts as a side hit. OnSideHit fires only on the first such call, until a move lands
        // inside the range again.
        if (currentPosition == width && newPosition >= width ||
            currentPosition == 0 && newPosition <= 0)
        {
            if (OnSideHit != null)
            {
                if (!SideHit)
                {
                    OnSideHit.Invoke(move);
                }
            }

            SideHit = true;
            return;
        }

        SideHit = false;

        // The texture offset moves by the raw move, not scaled by movablespeed, and only while not
        // at an end.
        AddToOffset(move, 0);

        OnMove?.Invoke(move);
    }

    void AddToOffset(float x, float y)
    {
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            // Reading .material gives each renderer its own material instance, so the offsets are
            // changed per renderer.
            Vector2 offset = meshRenderers[i].material.mainTextureOffset;
            offset += new Vector2(x, y);
            meshRenderers[i].material.mainTextureOffset = offset;
        }
    }

    KeyValuePair<GameObject, Vector3> GetPair(GameObject movableObject)
    {
        if (useThisObject)
        {
            // With useThisObject set, every entry pairs this component's own object, whatever is
            // in the list.
            return new KeyValuePair<GameObject, Vector3>(gameObject, transform.localPosition);
        }

        return new KeyValuePair<GameObject, Vector3>(movableObject, movableObject.transform.localPosition);
    }
}
