/*
 * Runs one turn animation at a time: TurnDirection starts a turn only while IsPlayingAnimation is
 * clear, and AnimationEnd clears it after raising OnEndTurn.
 */
using UnityEngine;

public class UnitRotationAnimationHandler : AnimatorController
{
    public delegate void TurnAnimationsStateUpdate(BotRotations direction);

    Animator animator;
    public bool IsPlayingAnimation;
    public event TurnAnimationsStateUpdate OnStartTurn;
    public event TurnAnimationsStateUpdate OnEndTurn;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void TurnDirection(bool turnRight)
    {
        // Requests made while a turn plays are dropped, not queued.
        if (IsPlayingAnimation)
        {
            return;
        }

        var direction = (BotRotations)(turnRight ? 1 : -1);
        IsPlayingAnimation = true;
        Rotate(direction);
    }

    private void Rotate(BotRotations direction)
    {
        IsPlayingAnimation = true;
        OnStartTurn?.Invoke(direction);
        // Any direction other than LEFT selects the "Rotate Right" trigger.
        var side = direction == BotRotations.LEFT ? "Left" : "Right";
        SetTrigger(animator, $"Rotate {side}", 0f, false);
    }

    public void AnimationEnd(BotRotations direction)
    {
        OnEndTurn?.Invoke(direction);
        // Cleared after the event, so OnEndTurn handlers still see the turn as playing.
        IsPlayingAnimation = false;
    }
}
