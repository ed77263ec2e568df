using UnityEngine;
using UnityEngine.EventSystems;

/*
 *  Allow to drag an UIPart by a user.
 *
 *  scalingVector can be used to invert direction to fit our specific condition 
 *    and add scalling to the tab.    
 *
 *  Borders do need to have the same z, otherwise there might be problem while 
 *    dragging.
 *
 *  Borders work with compare the point, so the RectTransform would stop at the
 *    border UIPart position without account any scales.
 **/

public class UIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField, Header("Borders")] RectTransform startBorder;
    [SerializeField] RectTransform endBorder;

    Vector2 diff;

    [SerializeField]
    Vector2 scalingVector = Vector2.one;

    /// <summary>
    /// Both border getters read the transform on each call and throw if the border is unset.
    /// </summary>
    public Vector2 StartBorder
    {
        get { return startBorder.position; }
    }

    public Vector2 EndBorder
    {
        get { return endBorder.position; }
    }
    
    #region BasicMetods
    /// <summary>
    /// Unity calls Reset when the component is added in the editor, so the start border defaults to
    /// this object's own RectTransform.
    /// </summary>
    void Reset()
    {
        startBorder = gameObject.transform is RectTransform ? gameObject.transform as RectTransform : null;
    }
    #endregion
    #region DragHandleMethods

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Offset between the pointer and the panel, kept so the panel does not jump to put its
        // pivot under the finger.
        diff = transform.position - (Vector3)eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 Pos = eventData.position + diff;
        // Outside either border on an axis, the position snaps to the border on that side;
        // positions at or below start go to start. Either border may be unset.
        if (((endBorder != null) && (Pos.x > endBorder.position.x)) || ((startBorder != null) && (Pos.x <= StartBorder.x)))
            Pos.x = (startBorder == null || Pos.x > StartBorder.x) ? endBorder.position.x : StartBorder.x;
        if (((endBorder != null) && (Pos.y > endBorder.position.y)) || ((startBorder != null) && (Pos.y <= StartBorder.y)))
            Pos.y = (startBorder == null || Pos.y > StartBorder.y) ? endBorder.position.y : StartBorder.y;

        // The scaling is applied after clamping, so a negative or non-one scale can place the
        // panel past the borders.
        Pos.Scale(scalingVector);

        transform.position = Pos;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        diff = Vector3.zero;
    }
    #endregion

    public void SetStartborder(RectTransform newborder)
    {
        startBorder = newborder;
    }

    public void SetStartBorder(Vector2 newPosition)
    {
        startBorder.position = newPosition;
    }

    public void SetEndborder(RectTransform newborder)
    {
        endBorder = newborder;
    }

    public void SetEndBorder(Vector2 newPosition)
    {
        endBorder.position = newPosition;
    }
}
