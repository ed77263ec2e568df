// Stand-in for UnityEngine.RectTransform, written for this project: a Transform with a size; anchors sit together and the pivot is the centre.
namespace UnityEngine
{
    /// <summary>Adding one to a GameObject (or a component that requires it) takes the place of its plain Transform,
    /// as in Unity. anchoredPosition is localPosition x/y; the rect is sizeDelta wide and high, centred on the pivot.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta { get; set; }

        public Rect rect => new Rect(-0.5f * sizeDelta.x, -0.5f * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
