/*
 * Turns swipes from the required swipe recognizer component into the Up or Down UnityEvents. Awake
 * routes every gesture state update into a SwipeInturpeter, which only reports a swipe once it has
 * ended. OnSwipe then fires the event that matches the end direction, and all other directions are
 * ignored.
 */
using DigitalRubyShared;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(SwipeGestureRecognizerComponentScript))]
public class HandleHandler : MonoBehaviour
{
    [SerializeField]
    UnityEvent Up;
    [SerializeField]
    UnityEvent Down;

    SwipeInturpeter inturpeter = new SwipeInturpeter();
    private void Awake()
    {
        var swipeRecognizer = GetComponent<SwipeGestureRecognizerComponentScript>();
        swipeRecognizer.GestureStateUpdated.AddListener((gestureInfo) =>
        {
            inturpeter.Inturpet(gestureInfo as SwipeGestureRecognizer);
        });
        inturpeter.OnInturpeted += OnSwipe;
    }

    private void OnSwipe(SwipeGestureRecognizerDirection dir)
    {
        if (dir == SwipeGestureRecognizerDirection.Down)
        {
            Down.Invoke();
        }

        if (dir == SwipeGestureRecognizerDirection.Up)
        {
            Up.Invoke();
        }
    }

}
