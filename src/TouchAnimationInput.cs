/*
 * Turns pointer drags into calls to TouchAnimationController.Move, scaled by speed. When a drag
 * ends, it keeps the row sliding with the last drag step, shrinking that step each frame. It
 * raises StartDrag, EndDrag and EndSlide around these phases.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchAnimationInput : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler 
{
    [SerializeField] float speed;
    [SerializeField] TouchAnimationController controller;
    [SerializeField] GameObject childObject;
    ComponentRetriever retriever;
    float lastMove;
    Coroutine endMove;

    [Range(1, 3)]
    [SerializeField] float slideEffect = 1.5f;

    public event Action StartDrag;
    public event Action EndDrag;
    public event Action EndSlide;


    public float Speed { get => speed; set => speed = value; }
    public float SlideEffect { get => slideEffect; set => slideEffect = value; }

    void Awake()
    {
        retriever = new ComponentRetriever();

        controller = retriever.RetrieveComponent(controller, childObject);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A new drag stops any slide still running from the previous one.
        if(endMove != null)
        {
            StopCoroutine(endMove);
        }

        StartDrag?.Invoke();
    }

    public void OnDrag(PointerEventData eventData)
    {
        float move = eventData.delta.x * speed;

        // Frames with no horizontal delta are skipped, so lastMove keeps the last nonzero step.
        if (Mathf.Abs(move) == 0)
        {
            return;
        }

        controller.Moving = true;
        controller.Move(move);
        lastMove = move;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        EndDrag?.Invoke();

        endMove = StartCoroutine(EndMove(lastMove));
        // The slide has already received the value, so resetting it here only affects the next
        // drag.
        lastMove = 0;
        controller.Moving = false;
    }

    IEnumerator EndMove(float move)
    {
        // Each frame divides the step by slideEffect before moving. With a last step of 1 and
        // slideEffect 1.5, the steps run 0.667, 0.444 and so on, 23 moves in all, until the step
        // falls below 0.0001. A last step of 0 fires EndSlide at once.
        while (Mathf.Abs(move) > 0.0001f)
        {
            move = move / slideEffect;

            controller.Move(move);

            yield return null;
        }

        EndSlide?.Invoke();
    }
}
