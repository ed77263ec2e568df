/*
 * Rotates the object in Euler-angle steps: once per call, each frame while auto-rotation is on, or
 * eased towards a target orientation. Every Rotate overload ends in the one taking speed and
 * direction, and RotateTowards switches auto-rotation off before it eases in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowRotation : MonoBehaviour
{
	[ SerializeField ] private float rotationSpeed = 5;
	[ SerializeField ] private float autoRotationMultiplier = 30;
	[ SerializeField ] private float rotateTowardsSpeed = 1;
	[ SerializeField ] private float maxAngleBeforeDone = 0.3f;
	[ SerializeField ] private bool startAutorotationAtAwake;

	public bool IsAutoRotating { get; private set; }

	private Vector3 direction = Vector3.one;

	public Vector3 Direction
	{
		get { return direction; }
		set { direction = value; }
	}

	void Awake()
	{
		IsAutoRotating = false;
		SetAutoRotate( startAutorotationAtAwake );
	}

	public void Rotate( bool invertRotation = false )
	{
		Rotate( rotationSpeed, invertRotation );
	}

	public void Rotate( float speed, bool invertRotation = false )
	{
		speed = invertRotation ? -speed : speed;

		Rotate( speed, direction );
	}

	public void Rotate( Vector3 direction )
	{
		Rotate( rotationSpeed, direction );
	}

	public void Rotate( float speed, Vector3 direction )
	{
		// With the default direction (1,1,1) and speed 5, each axis gains about 2.89 degrees.
		transform.eulerAngles += direction.normalized * speed;
	}

	public void SetAutoRotate( bool state )
	{
		// Returning early on an unchanged state stops a second AutoRotate coroutine from starting.
		if( IsAutoRotating == state )
		{
			return;
		}

		IsAutoRotating = state;

		if( state )
		{
			StartCoroutine( AutoRotate() );
		}
	}

	private IEnumerator AutoRotate()
	{
		while( IsAutoRotating )
		{
			// With the default values this adds 5 × 30 = 150 along the direction per second.
			Rotate( rotationSpeed * autoRotationMultiplier * Time.deltaTime );
			yield return null;
		}
	}

	public void RotateTowards( Vector3 point, Action rotationReached = null )
	{
		StartCoroutine( AutoRotateToTowards( point, rotationReached ) );
	}

	public IEnumerator AutoRotateToTowards( Vector3 point, Action rotationReached = null )
	{
		SetAutoRotate( false );

		Quaternion target = Quaternion.Euler( point );

		// Each frame closes a rotateTowardsSpeed × deltaTime share of the remaining gap, so the
		// turn slows near the target. Below maxAngleBeforeDone degrees it snaps to the target and
		// calls back.
		while( Quaternion.Angle( transform.localRotation, target ) > maxAngleBeforeDone )
		{
			transform.localRotation = Quaternion.Lerp( transform.localRotation, target, rotateTowardsSpeed * Time.deltaTime );
			yield return null;
		}

		transform.localRotation = target;

		if( rotationReached != null )
		{
			rotationReached();
		}
	}
}
