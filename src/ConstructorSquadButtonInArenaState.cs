/*
 * Every hook is empty, so while this state is current the button ignores selection and per-frame
 * updates; only a transition started elsewhere leaves it.
 */
using UnityEngine;

public class ConstructorSquadButtonInArenaState : ConstructorSquadButtonState
{
	public override void DeSelect()
	{
		
	}

	public override void EnterState()
	{
		
	}

	public override void ExitState()
	{
		
	}

	public override void ReSelect()
	{
		
	}

	public override void Select()
	{
		
	}

	public override void UpdateState()
	{
		
	}

	protected override void AwakeState()
	{

	}
}
