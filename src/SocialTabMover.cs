/*
 * Snaps a dragged social tab to one of two borders read from UIDrag. On release it measures
 * horizontal drag speed. Fast drags slide the panel toward the border in the drag direction, while
 * slow ones slide it to the nearer border. A new drag stops any slide in progress and resets
 * speedDuration to the value captured in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/*
 *  Moves UIPart with smooth animation.
 *  Note that drag script that require will allow the animation to manage the position, so there
 *    might be some issues when dragging during one of the animation state.
 **/

public class SocialTabMover : PanelMover, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    #region SerializedField
    
        [SerializeField] private float minSpeed;
    #endregion

    #region PrivateField
    
        private UIDrag uiDrag;
        private Vector2 startPoint;
        private Vector2 endPoint;
        RectTransform thisUIPart;

        Coroutine currentRoutine;

        Vector2 startDragPosition;
        float dragTime;
        int frames;

        float originSpeed;
    #endregion

    #region BasicMethods
    private void Start()
    {
        uiDrag = GetComponent<UIDrag>();
        startPoint = uiDrag.StartBorder;
        endPoint = uiDrag.EndBorder;
        thisUIPart = gameObject.GetComponent<RectTransform>();
        // Kept so each new drag can undo the speed override a fast flick sets.
        originSpeed = speedDuration;
    }
    #endregion
    #region DragHandleMethods
    public void OnBeginDrag(PointerEventData eventData)
    {
        startDragPosition = eventData.position;
        frames = 0;
        dragTime = 0;
        speedDuration = originSpeed;
        if (currentRoutine != null)
            StopCoroutine(currentRoutine);
    }

    public void OnDrag(PointerEventData eventData)
    {
        dragTime += Time.deltaTime;
        frames++;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        float xDistance = eventData.position.x - startDragPosition.x;
        // Horizontal distance per second, where dragTime sums deltaTime only over OnDrag calls.
        float currentSpeed = Mathf.Abs(xDistance) / dragTime;
        if (currentSpeed < minSpeed)
        {
            MoveToClosest();
            return;
        }
        // Flicks above 800 make the flick speed the new speedDuration, so the slide keeps pace
        // with the gesture.
        if (currentSpeed > 800f)
        {
            speedDuration = currentSpeed;
        }

        // A leftward drag (negative x) goes to startPoint; any other goes to endPoint.
        currentRoutine = StartCoroutine(Open(thisUIPart, xDistance < 0 ? startPoint : endPoint));
    }


    private void MoveToClosest()
    {
        // The nearer border is chosen by full 2D distance, not only along x.
        Vector2 panelPosition = transform.position;
        Vector2 distStart = panelPosition - startPoint;
        Vector2 distEnd = panelPosition - endPoint;
        currentRoutine = StartCoroutine(Open(thisUIPart, distStart.magnitude < distEnd.magnitude ? startPoint : endPoint));
    }
   #endregion
}
