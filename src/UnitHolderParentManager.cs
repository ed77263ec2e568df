using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps a ring of unit holders parented to three pillars as the platform rotates; midholder is the
/// index of the holder on the middle pillar, and its neighbours wrap around the ring. Right turns
/// are reparented when the turn starts; left turns are reparented one frame after it ends. Each
/// reparent resets the local transforms of every holder, including any holders beyond the three
/// that were moved.
/// </summary>
public class UnitHolderParentManager : MonoBehaviour
{
    [SerializeField]
    private Transform pillarsLeft;
    [SerializeField]
    private Transform pillarMid;
    [SerializeField]
    private Transform pillarRight;
    [SerializeField]
    private Transform[] holders;
    [SerializeField]
    private HangarStateMachine hangarStateMachine;
    [SerializeField]
    private int midholder = 1;

    private void Awake()
    {
        UnitRotationAnimationHandler unitRotationAnimationHandler = GetComponent<UnitRotationAnimationHandler>();

        unitRotationAnimationHandler.OnStartTurn += OnRotate;
        unitRotationAnimationHandler.OnEndTurn += (direction) =>
        {
            StartCoroutine(OnRotateEnd(direction));
        };
    }

    /// <summary>
    /// Handles every direction except LEFT. Example with three holders and midholder 1: holder 0
    /// moves to the middle pillar, holder 1 to the right, holder 2 to the left, and midholder
    /// becomes 0.
    /// </summary>
    private void OnRotate(BotRotations direction)
    {
        if (direction == BotRotations.LEFT)
        {
            return;
        }
        holders[GetIndex(midholder - 1)].parent = pillarMid;
        holders[GetIndex(midholder)].parent = pillarRight;
        holders[GetIndex(midholder + 1)].parent = pillarsLeft;
        midholder = GetIndex(midholder - 1);
        ResetAllHolders();
    }

    /// <summary>
    /// Waits one frame before reparenting. For LEFT, midholder−1 goes right, midholder goes left,
    /// midholder+1 goes to the middle, and midholder moves up by one.
    /// </summary>
    private IEnumerator OnRotateEnd(BotRotations direction)
    {
        yield return null;
        if(direction == BotRotations.RIGHT)
        {
            yield break;
        }
        holders[GetIndex(midholder - 1)].parent = pillarRight;
        holders[GetIndex(midholder)].parent = pillarsLeft;
        holders[GetIndex(midholder + 1)].parent = pillarMid;
        midholder = GetIndex(midholder + 1);
        ResetAllHolders();
    }
    /// <summary>
    /// Mathf.Repeat wraps negative values as well: with three holders, −1 becomes 2 and 3 becomes
    /// 0.
    /// </summary>
    private int GetIndex(int i)
    {
        return (int)Mathf.Repeat(i, holders.Length);
    }

    private void ResetAllHolders()
    {
        for (int i = 0; i < holders.Length; i++)
        {
            ResetTransform.ResetLocal(holders[i]);
        }
    }
    /// <summary>
    /// i is an offset from the middle holder: 0 is the middle, −1 and +1 are its neighbours, with
    /// wraparound.
    /// </summary>
    public Transform GetRelativeFromCenter(int i)
    {
        return holders[GetIndex(midholder + i)];
    }

}
