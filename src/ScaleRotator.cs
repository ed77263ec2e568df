/*
 * Animates the object each frame with up to three independent effects, each behind its own flag:
 * scaling toward a target size, spinning about Y or Z, and bobbing around its start position.
 */
using System;
using Stores;
using UnityEngine;

public partial class ScaleRotator : MonoBehaviour 
{
	[SerializeField] private bool scaling;
	[SerializeField] private float minSizeSpeed;
	[SerializeField] private float maxSizeSpeed;
	[SerializeField] float sizeSpeed;

	[SerializeField] private bool rotating;
	[SerializeField] private float minRotationSpeed;
	[SerializeField] private float maxRotationSpeed;
    [SerializeField] float rotationSpeed;

	[SerializeField] private bool floating;
	[SerializeField] float amplitude = 0.5f;
	[SerializeField] private float minAmplitude = 0.5f;
	[SerializeField] private float maxAmplitude = 0.7f;
	[SerializeField] float frequency = 1f;
	[SerializeField] private float minFrequency = 0.5f;
	[SerializeField] private float maxFrequency = 1f;
	[SerializeField] float begingroundoffset;

	[SerializeField] private bool rotateAroundY;

	[SerializeField] private bool useRandomValues;
	Vector3 posOffset = new Vector3();
	Vector3 tempPos = new Vector3();

	/// <summary>
	/// The bob centre is taken once here and raised by begingroundoffset. With useRandomValues, the
	/// inspector speeds, amplitude and frequency are replaced by draws from their min and max
	/// ranges.
	/// </summary>
	void Start()
	{
		posOffset = transform.localPosition;
		posOffset.y += begingroundoffset;

		if (useRandomValues)
		{
			frequency = UnityEngine.Random.Range(minFrequency, maxFrequency);
			amplitude = UnityEngine.Random.Range(minAmplitude, maxAmplitude);
			sizeSpeed = UnityEngine.Random.Range(minSizeSpeed, maxSizeSpeed);
			rotationSpeed = UnityEngine.Random.Range(minRotationSpeed, maxRotationSpeed);
		}

		if (scaling)
		{
			transform.localScale = beginSize;
		}
	}

	void Update () 
	{
		if (scaling)
		{
			// Lerp closes a sizeSpeed × deltaTime share of the remaining gap each frame, so the
			// scale eases toward endSize.
			transform.localScale = Vector3.Lerp(transform.localScale, endSize, sizeSpeed * Time.deltaTime);
		}

		if (rotating)
		{
			if (rotateAroundY)
			{
				transform.Rotate(0f, rotationSpeed, 0f); 
			}
			else
			{
				transform.Rotate(0f, 0f, rotationSpeed); 
			}
		}

		if (floating)
		{
			tempPos = posOffset;
			// The period is 2 / frequency seconds, so frequency 1 and amplitude 0.5 give a ±0.5
			// swing every two seconds.
			tempPos.y += Mathf.Sin(Time.fixedTime * Mathf.PI * frequency) * amplitude;
			transform.localPosition = tempPos;
		}
	}
}
