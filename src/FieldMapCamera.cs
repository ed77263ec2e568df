/*
 * Drives a rig of three nested transforms (a yaw root, a pitching swivel and a sliding stick
 * holding the camera) over a hex field map from touch input. Each Update, unless a focus move is
 * running, HandleInput reads rotation first, then zoom only when no rotation is active, then a
 * one-finger pan. These change the root's position and yaw, or the shared zoom value in [0,1].
 * Zoom either changes continuously or steps between configured levels through a coroutine guarded
 * by isZooming, which switches LOD around each step. Focus coroutines move the rig to a target and
 * block input until they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FieldMapCamera : MonoBehaviour {

	/// <summary>
	/// Set in Awake; static members such as Locked and ValidatePosition go through it, so they need
	/// an instance that has already awoken.
	/// </summary>
	public static FieldMapCamera instance;

	[Header("Zoom Level Options")]
	[SerializeField] private bool useZoomLevels;
	[SerializeField] private float[] zoomLevels;
	[Header("Zoom Options")]
	[SerializeField] private float stickMinZoom = -250f;
	[SerializeField] private float stickMaxZoom = -45f;
	[SerializeField] private float swivelMinZoom = 90f;
	[SerializeField] private float swivelMaxZoom = 45f;
	[SerializeField, Range(-0.01f, 0.01f), Space(3f)] private float zoomMultiplierMobile = 0.01f;
	[SerializeField, Range(-0.1f, 0.1f)] private float zoomMultiplierEditor = 0.1f;
	[SerializeField] private float zoomSpeed = 1f;

	private int maxLODLevel = 1;

	[SerializeField, Space(6f)] private float autoZoomSpeed = 0.5f;
	[SerializeField] private float minimalZoomDelta = 4f;
	[SerializeField] private int StartZoomLevel = 1;

	[Header("Movement Options")]
	[SerializeField] private float moveSpeedMinZoom = 400f;
	[SerializeField] private float moveSpeedMaxZoom = 100f;
	[SerializeField, Range(0f, 1f)] private float speedMultiplier = 0.1f;
	[SerializeField] private bool clampPosition = true;

	[Header("Rotation Options")]
	[SerializeField] private float rotationSpeed = 180f;

	[Header("Input")]
	[SerializeField] LineRotationInput rotationInput;
	[SerializeField] TouchInput zoomInput;

	[Header("Other")]
	[SerializeField] private FieldGroup fieldGroup;
	[SerializeField] private float borderRadius;

	[Header("Focus Options")]
	[SerializeField] private float focusSpeed = 0.1f;

	public static bool Locked {
		// Disabling the component stops Update, so no input is read, while coroutines already
		// running go on.
		set { instance.enabled = !value; }
	}

	public event Action<float> OnZoomChange;
	public event Action<int> OnZoomLevelChange;

	public Camera Camera {
		get { return camera; }
	}

	private const string zoomInputName = "Zoom";
	private const string horizontalInputName = "Horizontal";
	private const string verticalInputName = "Vertical";
	private const string rotationInputName = "Rotation";
	private const string focusInputName = "Focus";

	private float zoom = 1f;
	public float Zoom {
		get { return zoom; }
		private set
		{
			zoom = value;
			if (OnZoomChange != null)
			{
				OnZoomChange(value);
			}
		}
	}
	
	private int currentZoomLevel;
	public int ZoomLevel {
		get { return currentZoomLevel; }
		private set
		{
			currentZoomLevel = value;
			if (OnZoomLevelChange != null)
			{
				OnZoomLevelChange(value);
			}
		}
	}
	public int CurrentZoomLevel { get; private set; }

	private bool isZooming;

	/// <summary>
	/// Taken in Awake from the first-child chain: child 0 of the root, its child 0, and that one's
	/// child 0, so the hierarchy must have this shape.
	/// </summary>
	private Transform swivel, stick, mainCamera;

	private FieldMetrics fieldMetrics;

	private float rotationAngle;

	private Army army;

	private bool focusing = false;

	[SerializeField] private Camera camera;
	[SerializeField] private Transform healthBarRotation;

	private void Awake()
	{
		instance = this;
		fieldMetrics = SingletonScriptableObject<FieldMetrics>.Instance;
		swivel = transform.GetChild(0);
		stick = swivel.GetChild(0);
		mainCamera = stick.GetChild(0);
		StartCoroutine(ChangeZoomLevel(zoomLevels[StartZoomLevel]));
		Zoom = zoomLevels[currentZoomLevel];
		// A zero delta leaves the zoom value as is but places the stick and swivel to match it.
		AdjustZoom(0f);
	}

	void Start()
	{
		army = DependenciesContainerMainGame.Instance.Army;
		DependenciesContainerMainGame.Instance.ArmyChanged += OnArmyChanged;

		if (LoadScreenActivator.Instance)
		{
			LoadScreenActivator.Instance.StopLoading();
		}

		fieldGroup.OnFieldsLoaded += OnFieldsLoaded;
	}

	void Update()
	{
		if (!focusing)
		{
			HandleInput();
		}
		// Runs every frame, also while focusing, so the health-bar pivot keeps facing the camera.
		healthBarRotation.LookAt(this.mainCamera);
	}

	/// <summary>
	/// Deactivating the object clears isZooming; the coroutine it stops would otherwise leave it set
	/// and block every later level change. Disabling the component alone lets a change run on.
	/// </summary>
	void OnDisable()
    {
		if (!gameObject.activeInHierarchy)
		{
			isZooming = false;
		}
    }

    #region Touch Input Handler
    private void HandleInput()
	{
		float zoomDelta, rotationDelta;
		Vector3 panDelta;

		rotationDelta = rotationInput.GetInputDelta();

		// Zoom is dropped on any frame with rotation, and for the rest of a gesture once its
		// accumulated rotation reaches 30 degrees.
		if (rotationDelta != 0f || rotationInput.TotalRotation >= 30f)
		    zoomDelta = 0f;
		else
			zoomDelta = zoomInput.GetInputDelta();
		
		if (zoomDelta != 0f)
		{
			if (useZoomLevels)
			{
				// Small deltas are ignored. A larger one starts a coroutine that quits at once if
				// a level change is already running, so only one level step runs at a time.
				if (Mathf.Abs(zoomDelta) >= minimalZoomDelta) {
					StartCoroutine(ChangeZoomLevel(zoomDelta));
				}
			}
			else
			{
				AdjustZoom(zoomDelta * zoomSpeed);
			}
		}
		
		if (rotationDelta != 0f)
		{
			AdjustRotation(rotationDelta);
		}

		// Only a single finger that moved this frame pans; its screen delta is negated and scaled,
		// e.g. deltaPosition (10, -5) with speedMultiplier 0.1 gives (-1, 0, 0.5).
		panDelta = Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved ? new Vector3(Input.GetTouch(0).deltaPosition.x * -speedMultiplier, 0.0f, Input.GetTouch(0).deltaPosition.y * -speedMultiplier) : Vector3.zero;

		if (panDelta != Vector3.zero)
		{
			AdjustPosition(panDelta);
		}

		if (Input.GetButtonDown(focusInputName))
		{
			MoveToPlayer();
		}
	}

    #endregion Touch Input Handler

    private IEnumerator ChangeZoomLevel(float delta)
    {
		if (isZooming || delta == 0f)
		{
			yield break;
		}

		// A negative delta targets the previous level and a positive one the next; an out-of-range
		// target ends the coroutine before isZooming is set.
		int toZoomLevel = delta < 0f ? currentZoomLevel - 1 : currentZoomLevel + 1;
		if (toZoomLevel < 0 || toZoomLevel >= zoomLevels.Length)
		{
			yield break;
		}
		
		isZooming = true;

		// LOD is switched before the animation when moving to a lower level at or above
		// maxLODLevel, and after it when moving to a higher one.
		if (toZoomLevel < currentZoomLevel && toZoomLevel >= maxLODLevel)
		{	
			DependenciesContainer.Instance.LODController.SwitchLOD(toZoomLevel);
		}
		
		// A negative delta raises the zoom value and a positive one lowers it.
		float movement = delta < 0f ? autoZoomSpeed : autoZoomSpeed * -1f;

		while(Zoom != zoomLevels[toZoomLevel]) {

			// When the next frame's step would pass the target, the exact remaining difference is
			// applied and the loop ends, so Zoom lands on the level value instead of overshooting.
			if ((movement > 0f && Zoom + (movement * Time.deltaTime) > zoomLevels[toZoomLevel]) || (movement < 0f && Zoom + (movement * Time.deltaTime) < zoomLevels[toZoomLevel])) {
				AdjustZoom(zoomLevels[toZoomLevel] - Zoom);
				break;
			}

			AdjustZoom(movement * Time.deltaTime);

			yield return null;
		}

		if (toZoomLevel > currentZoomLevel)
		{
			DependenciesContainer.Instance.LODController.SwitchLOD(toZoomLevel);
		}

		ZoomLevel = toZoomLevel;
		isZooming = false;
    }

	private void AdjustZoom(float delta)
	{
		// Zoom is clamped to [0,1] and drives both lerps; with the defaults, zoom 0.5 gives stick
		// z -147.5 and swivel pitch 67.5 degrees.
		Zoom = Mathf.Clamp01(zoom + delta);

		float distance = Mathf.Lerp(stickMinZoom, stickMaxZoom, zoom);
		stick.localPosition = new Vector3(0f, 0f, distance);

		float angle = Mathf.Lerp(swivelMinZoom, swivelMaxZoom, zoom);
		swivel.localRotation = Quaternion.Euler(angle, 0f, 0f);
	}

	private void AdjustPosition(Vector3 panDelta)
	{
		// The pan is turned by the rig's yaw so it follows the view. Normalizing keeps only the
		// direction, and the larger input axis sets the amount.
		Vector3 direction = transform.localRotation * new Vector3(panDelta.x, 0.0f, panDelta.z).normalized;
		float panAmount = Mathf.Max(Mathf.Abs(panDelta.x), Mathf.Abs(panDelta.z));

		// Lower zoom values move faster; e.g. zoom 0.5 with the defaults gives 250 units per
		// second per unit of pan.
		float speed = Mathf.Lerp(moveSpeedMinZoom, moveSpeedMaxZoom, Zoom) * panAmount * Time.deltaTime;

		Vector3 position = transform.localPosition;
		position += direction * speed;

		// A zero pan still passes through the clamp, which is how ValidatePosition pulls the rig
		// back inside the bounds.
		transform.localPosition = ClampPosition(position);
	}

	private IEnumerator FinishMove()
	{
		yield return null;
	}

	private Vector3 ClampPosition(Vector3 position)
	{
		if (!clampPosition) {
			return position;
		}

		// Bounds follow a hex grid: columns are 2*InnerRadius apart with a half-cell offset, and
		// rows are 1.5*OuterRadius apart. E.g. 10 columns with InnerRadius 1 give xMax 19, and a
		// borderRadius of 2 then allows x from 2 to 17; y is untouched.
		float xMax = (fieldMetrics.FieldCountX - 0.5f) * (2f * fieldMetrics.InnerRadius);
		position.x = Mathf.Clamp(position.x, borderRadius, xMax - borderRadius);

		float zMax = (fieldMetrics.FieldCountZ - 1) * (1.5f * fieldMetrics.OuterRadius);
		position.z = Mathf.Clamp(position.z, borderRadius, zMax - borderRadius);

		return position;
	}

	private void AdjustRotation(float delta)
	{
		// The angle is kept in [0,360); e.g. 350 plus a step of 20 becomes 10.
		rotationAngle += delta * rotationSpeed * Time.deltaTime;
		if (rotationAngle < 0f) {
			rotationAngle += 360f;
		}
		else if (rotationAngle >= 360f) {
			rotationAngle -= 360f;
		}
		transform.localRotation = Quaternion.Euler(0f, rotationAngle, 0f);
	}

	public static void ValidatePosition()
	{
		instance.AdjustPosition(Vector3.zero);
	}

	public void MoveToPlayer()
	{
		// Does nothing if neither source knows an army or if a focus move is already running.
		if ((DependenciesContainerMainGame.Instance.Army == null && army == null) || focusing)
		{
			return;
		}

		if (army == null) {
			army = DependenciesContainerMainGame.Instance.Army;
		}

		Vector3 position = ClampPosition(army.transform.position);
		// The target keeps the rig's current height, so only the ground position changes.
		position.y = transform.position.y;

		StartCoroutine(Focus(position));
	}

	public void MoveTo(Vector3 targetPosition, Action reachedHandler = null)
	{
		targetPosition = ClampPosition(targetPosition);
		targetPosition.y = transform.position.y;

		StartCoroutine(Focus(targetPosition, reachedHandler));
	}

	IEnumerator Focus(Vector3 targetPosition, Action reachedHandler = null)
	{
		// Makes Update skip HandleInput until the move ends.
		focusing = true;
		WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

		Vector3 sourcePosition = transform.position;

		float step = 0f;
		// Moves linearly from the start position; step grows by focusSpeed per second, so the
		// default of 0.1 takes about ten seconds.
		while (step < 1f)
		{
			transform.position = Vector3.Lerp(sourcePosition, targetPosition, step);

			step += focusSpeed * Time.deltaTime;

			yield return waitForEndOfFrame;
		}

		// Snaps to the exact target when step ended past 1.
		if (step > 1f) {
			transform.position = targetPosition;
		}

		focusing = false;
		// Called after focusing is cleared, so the handler may start another move.
		if (reachedHandler != null)
		{
			reachedHandler();
		}
	}

	private void OnArmyChanged(Army army)
	{
		this.army = army;
		LoadScreenActivator.Instance.StopLoading();
	}

	private void OnFieldsLoaded()
	{
		// Centers the rig on the grid; e.g. 10 columns with InnerRadius 1 give x 9.5.
		transform.position = new Vector3((fieldMetrics.FieldCountX * 2 * fieldMetrics.InnerRadius - fieldMetrics.InnerRadius) / 2, 0, (fieldMetrics.FieldCountZ * 2 * fieldMetrics.OuterRadius - fieldMetrics.OuterRadius) / 2);
	}
}
