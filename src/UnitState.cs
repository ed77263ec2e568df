/*
 * Contract for a unit state: code to run on entering, on leaving and on each update.
 */
using UnityEngine;

public abstract class UnitState : MonoBehaviour
{
	public abstract void EnterState();
	public abstract void ExitState();
	public abstract void UpdateState();
}
