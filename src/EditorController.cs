/*
 * Runs the mini-golf hole editor: it builds or reloads a set of snap pieces, turns touch gestures
 * and mouse wheel input into camera moves or edits of one selected piece, and saves the pieces and
 * their socket links into GameManager.editorData. Gesture handlers act only while the editor
 * window is current, and each one branches on the active EditorTool. Selecting a piece or a tool
 * snapshots its transform. On touch-up, that snapshot decides whether the piece moved enough to
 * drop its socket connections. snapPieceControllers is the shared list that spawning, deleting,
 * socket highlighting and saving all work from, so it must exist before any of them run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SnapAndPlug;
using UnityEngine;

public class EditorController : MonoBehaviour
{
	public NavigationManager navigationManager;
	public AutoMobileShaderSwitch shaderSwitcher;

	public GameObject windowShared;

	public EditorToolIndicator editorToolIndicator;

	public string[] prefabStarts;
	public string[] prefabGrounds;
	public string[] prefabTurns;
	public string[] prefabSlopes;
	public string[] prefabHoles;
	public string[] prefabObjects;

	/// <summary>
	/// Degrees turned per rotate step, for both the mouse wheel and the twist gesture.
	/// </summary>
	public float rotateAngle = 15f;
	public float scaleIncrement = 0.1f;
	/// <summary>
	/// Accumulated pinch distance needed for each scale step; it is also the first threshold after
	/// a touch-up reset.
	/// </summary>
	public float pinchIncrement = 100f;
	public float rayDistance = 100f;

	public float minScale = 0.5f;
	public float maxScale = 2f;

	public float minZoom = 2f;
	public float maxZoom = 90f;
	public float minCamPitch = 5f;
	public float maxCamPitch = 45f;

	public float minHeight;
	public float maxHeight = 50f;

	public float camSensitivity = 0.1f;
	public float mouseScrollSensitivity = 5f;

	public int holePar = 5;

	public string holeName = string.Empty;

	readonly string cappedIdSelectObject = "cappedIdSelectObject";
	readonly string cappedIdNavigateBack = "cappedIdNavigateBack";

	/// <summary>
	/// These hold the selected piece's root transform, the active tool and the first socket tapped
	/// with the Connect tool.
	/// </summary>
	Camera camWorld;
	Transform camTransform;
	Transform selectedObject;

	EditorTool selectedEditorTool;

	SnapSocket selectedSocket;
	EditorObjectSurface selectedObjectSurface;
	EditorObjectCategory selectedObjectCategory;

	List<SnapPieceController> snapPieceControllers;
	SnapPieceController snapPieceStart;
	SnapPieceController snapPieceHole;

	private int layerMaskWater;
	private int layerMaskObjects;
	private int layerStaticObj;
	private int layerDynamicObj;
	private int layerSnapSocket;

	/// <summary>
	/// Half the screen diagonal in pixels. Pinch zoom divides the finger spread by it, so a spread
	/// of half the diagonal moves the camera one unit per event.
	/// </summary>
	private float fingerDistance;
	/// <summary>
	/// Running totals and next thresholds for stepped pinch scaling and twist rotation; On_TouchUp
	/// resets them.
	/// </summary>
	private float currentPinchIn;
	private float nextScaleDown;
	private float currentPinchOut;
	private float nextScaleUp;

	private float currentTwistAngle;
	private float nextRotateRight;
	private float nextRotateLeft;

	/// <summary>
	/// Transform snapshot taken by SaveObjectState. On_TouchUp compares against it to detect a real
	/// edit.
	/// </summary>
	private Vector3 prevPos;
	private Vector3 prevScale;
	private float prevRot;

	void Awake()
	{
		camWorld = Camera.main;
		camTransform = camWorld.transform;
	}

	void Start()
	{
		AdMobManager.LoadInterstitialAd();

		Input.simulateMouseWithTouches = false;
		Input.multiTouchEnabled = true;
		Time.timeScale = 1f;

		// Fresh editor: a start piece at z = -8 turned 180° and a hole piece at z = 8 facing
		// forward, each with a new GUID. Otherwise the saved hole is rebuilt from
		// GameManager.editorData. Both paths create snapPieceControllers, which SelectEditorTool
		// below needs.
		SelectEditorObjectCategory (EditorObjectCategory.Ground);
		SelectEditorObjectSurface (EditorObjectSurface.Grass);

		if (string.IsNullOrEmpty (GameManager.currentEditorFileName)) {

			snapPieceControllers = new List<SnapPieceController>();

			SnapPieceController snapPieceController1 = SpawnEditorObject ("StartGrassArc");
			snapPieceController1.Initialize (GetNewId (), new Vector3 (0f, 0f, -8f), new Vector3 (0f, 180f, 0f), Vector3.one);

			SnapPieceController snapPieceController2 = SpawnEditorObject ("HoleGrassArc");
			snapPieceController2.Initialize (GetNewId (), new Vector3 (0f, 0f, 8f), Vector3.zero, Vector3.one);

		} else {

			SpawnHole (GameManager.editorData);

		}

		// Example: a 1920×1080 screen gives sqrt(1920² + 1080²) / 2 ≈ 1101 pixels.
		fingerDistance = Mathf.Sqrt (Screen.width * Screen.width + Screen.height * Screen.height) / 2;

		SelectEditorTool (EditorTool.Camera);

		// Runs after spawning, so it covers every renderer in the scene, including the new pieces.
		Renderer[] snapPieceRenderers = FindObjectsOfType<Renderer> ();
		shaderSwitcher.SwitchToMobile (snapPieceRenderers);

		// Raycasts use the Water mask as the ground plane. The object mask feeds the spawn overlap
		// test. The layer indices are compared against tapped objects.
		layerMaskWater = LayerMask.GetMask ("Water");
		layerMaskObjects = LayerMask.GetMask ("StaticObj", "DynamicObj");
		layerStaticObj = LayerMask.NameToLayer("StaticObj");
		layerDynamicObj = LayerMask.NameToLayer("DynamicObj");
		layerSnapSocket = LayerMask.NameToLayer ("SnapSocket");

		GameManager.gameState = GameState.Playing;

	}

	void OnEnable()
	{
		EasyTouch.On_Drag += On_Drag;
		EasyTouch.On_SimpleTap += On_SimpleTap;
		EasyTouch.On_PinchIn += On_PinchIn;
		EasyTouch.On_PinchOut += On_PinchOut;
		EasyTouch.On_Twist += On_Twist;
		EasyTouch.On_Swipe += On_Swipe;
		EasyTouch.On_TouchUp += On_TouchUp;
	}

	void OnDisable()
	{
		EasyTouch.On_Drag -= On_Drag;
		EasyTouch.On_SimpleTap -= On_SimpleTap;
		EasyTouch.On_PinchIn -= On_PinchIn;
		EasyTouch.On_PinchOut -= On_PinchOut;
		EasyTouch.On_Twist -= On_Twist;
		EasyTouch.On_Swipe -= On_Swipe;
		EasyTouch.On_TouchUp -= On_TouchUp;
	}

	/// <summary>
	/// Removing a handler that is not attached has no effect, so repeating the unsubscribes after
	/// OnDisable does nothing harmful.
	/// </summary>
	void OnDestroy()
	{
		EasyTouch.On_Drag -= On_Drag;
		EasyTouch.On_SimpleTap -= On_SimpleTap;
		EasyTouch.On_PinchIn -= On_PinchIn;
		EasyTouch.On_PinchOut -= On_PinchOut;
		EasyTouch.On_Twist -= On_Twist;
		EasyTouch.On_Swipe -= On_Swipe;
		EasyTouch.On_TouchUp -= On_TouchUp;
	}

	void Update()
	{
		// check for Android back button input
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.P)) {

			// While playing, the key toggles between the editor window and the editor menu. While
			// paused, it always returns to the editor.
			if (GameManager.gameState == GameState.Playing) {
				if (navigationManager.GetCurrentWindow ().name == WindowEditor.Tag) {
					navigationManager.Navigate (WindowEditorMenu.Tag);
				} else {
					navigationManager.Navigate (WindowEditor.Tag);
				}
				SoundManager.PlayCappedSFX (SoundManager.Load(navigationManager.sfxNameNavigateBack), cappedIdNavigateBack);
			} else if (GameManager.gameState == GameState.Paused) {
				navigationManager.Navigate (WindowEditor.Tag);
				SoundManager.PlayCappedSFX (SoundManager.Load(navigationManager.sfxNameNavigateBack), cappedIdNavigateBack);
			}
		}

		On_MouseScroll();
	}

	void On_MouseScroll()
	{
		// Without a mouse, or outside the editor window, the wheel is ignored.
		if (ShouldDisableTouchGestures () || !Input.mousePresent) {
			return;
		}

		float scrollData = Input.GetAxis ("Mouse ScrollWheel");

		if (selectedEditorTool == EditorTool.Camera) {

			// Zoom moves the camera along its forward axis by scroll × sensitivity. The move only
			// happens if the new position stays strictly between minZoom and maxZoom from the
			// point where the view ray meets water.
			Ray ray = new Ray (camTransform.position, camTransform.forward);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit, rayDistance, layerMaskWater)) {
				float distance = scrollData * mouseScrollSensitivity;
				float hitDistance = Vector3.Distance (hit.point, camTransform.position + camTransform.forward * distance);
				if (hitDistance < maxZoom && hitDistance > minZoom) {
					camTransform.position += camTransform.forward * distance;
				}
			}

		}
		else if (selectedEditorTool == EditorTool.Elevate && selectedObject != null) {

			// One wheel unit raises or lowers the piece one world unit, clamped to [minHeight,
			// maxHeight].
			float heightIncrement = scrollData;

			selectedObject.position = new Vector3 (
				selectedObject.position.x,
				Mathf.Clamp (selectedObject.position.y + heightIncrement, minHeight, maxHeight),
				selectedObject.position.z
			);

		}
		else if (selectedEditorTool == EditorTool.Rotate && selectedObject != null) {

			// Each wheel notch turns the piece by one rotateAngle step about its up axis;
			// scrolling up turns it the negative way.
			if (scrollData > 0 || scrollData < 0) {
				selectedObject.Rotate (selectedObject.up, scrollData > 0 ? -rotateAngle : rotateAngle);
			}

		}
		else if (selectedEditorTool == EditorTool.Resize && selectedObject != null) {

			// Only the x scale is checked against the limits. Each notch changes all three axes by
			// scaleIncrement.
			if (scrollData > 0 && selectedObject.localScale.x < maxScale) {

				selectedObject.localScale += new Vector3 (scaleIncrement, scaleIncrement, scaleIncrement);

			} else if (scrollData < 0 && selectedObject.localScale.x > minScale) {

				selectedObject.localScale -= new Vector3 (scaleIncrement, scaleIncrement, scaleIncrement);
			}
		}
	}

	void On_Drag(Gesture gesture)
	{
		if (ShouldDisableTouchGestures ()) {
			return;
		}

		if (selectedEditorTool == EditorTool.Move && selectedObject != null) {

			// The piece follows the finger's hit point on the water, with its current height added
			// on top.
			Ray ray = camWorld.ScreenPointToRay (new Vector3 (gesture.position.x, gesture.position.y, 0));
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit, rayDistance, layerMaskWater)) {
				selectedObject.position = hit.point + new Vector3(0f, selectedObject.position.y, 0f);
			}

		} else if (selectedEditorTool == EditorTool.Elevate && selectedObject != null) {

			// Dragging 50 pixels upward raises the piece by 2 units, clamped to [minHeight,
			// maxHeight].
			float heightIncrement = gesture.swipeVector.y / 25f;

			selectedObject.position = new Vector3 (
				selectedObject.position.x,
				Mathf.Clamp (selectedObject.position.y + heightIncrement, minHeight, maxHeight),
				selectedObject.position.z
			);

		}
	}

	void On_Swipe(Gesture gesture) {
		
		if (ShouldDisableTouchGestures ()) {
			return;
		}

		if (selectedEditorTool == EditorTool.Camera && gesture.touchCount == 1) {

			// Rotates the swipe vector 45° in the ground plane, then scales it by camSensitivity.
			// Example: a swipe of (10, 0) with sensitivity 0.1 pans by about (0.71, 0, 0.71).
			float angle = 45.0f * Mathf.Deg2Rad;
			float cos = Mathf.Cos (angle);	
			float sin =  Mathf.Sin (angle);
	    
			Vector3 offset = new Vector3(
				gesture.swipeVector.x * cos - gesture.swipeVector.y * sin,
				0,
				gesture.swipeVector.x * sin + gesture.swipeVector.y * cos
			) * camSensitivity;

			// The pan is kept only if the camera stays within maxZoom of the world origin.
			float distance = Vector3.Distance (Vector3.zero, camTransform.position + offset);
			if (distance < maxZoom) {
				camTransform.position += offset;
			}

		}
	}

	void On_SimpleTap(Gesture gesture)
	{
		if (ShouldDisableTouchGestures ()) {
			return;
		}

		if (gesture.pickObject != null) {

			// With any piece-editing tool, tapping a static or dynamic object selects the piece
			// that owns it; tapping the same piece again clears the selection.
			if (selectedEditorTool != EditorTool.Camera && selectedEditorTool != EditorTool.Connect) {

				if (gesture.pickObject.layer == layerStaticObj || gesture.pickObject.layer == layerDynamicObj) {
					
					Transform pickedPieceTransform = null;

					Transform pickedTransform = gesture.pickObject.transform;
					bool found = false;
					try {
						// The search starts at the tapped object's parent and climbs until an
						// ancestor has a SnapPieceController. If none does, the walk runs past the
						// root, the exception ends it, and pickedPieceTransform stays null, which
						// leaves nothing selected.
						do {
							pickedTransform = pickedTransform.parent;
							SnapPieceController controller = pickedTransform.GetComponent<SnapPieceController> ();
							if (controller != null) {
								pickedPieceTransform = pickedTransform;
								found = true;
							}
						} while (!found);
					} catch (Exception) {
					}

					if (selectedObject != pickedPieceTransform) {
						selectedObject = pickedPieceTransform;
					} else {
						selectedObject = null;
					}

					editorToolIndicator.SetSelectedObject (selectedObject);
					editorToolIndicator.SetEditorTool (selectedEditorTool);

					// Snapshots the new selection so the next touch-up can tell whether this tool
					// changed it.
					SaveObjectState ();

					SoundManager.PlayCappedSFX (SoundManager.Load("Select"), cappedIdSelectObject);

				}

			}

			// Connect flow: the first socket tapped is remembered, tapping it again forgets it,
			// and tapping a different socket links the two through the first socket's piece. After
			// each tap, every piece's socket display is refreshed.
			if (selectedEditorTool == EditorTool.Connect && gesture.pickObject.layer == layerSnapSocket) {

				SnapSocket pickedSocket = gesture.pickObject.GetComponent<SnapSocket> ();

				if (selectedSocket == null) {

					selectedSocket = pickedSocket;

				} else if (selectedSocket == pickedSocket) {

					selectedSocket = null;

				} else {

					SnapPieceController controller = selectedSocket.roomCurrent.GetComponent<SnapPieceController> ();
					controller.ConnectSocket(selectedSocket, pickedSocket);

					selectedSocket = null;

				}

				UpdateSnapPieceControllers ();

				SoundManager.PlayCappedSFX (SoundManager.Load("Select"), cappedIdSelectObject);

			}

		}
	}

	void On_PinchIn(Gesture gesture)
	{
		if (ShouldDisableTouchGestures ()) {
			return;
		}

		if (selectedEditorTool == EditorTool.Resize && selectedObject != null && selectedObject.localScale.x > minScale) {

			// Pinch distance accumulates, and each time the total reaches the threshold the piece
			// shrinks one step. Example: with pinchIncrement 100, deltas 40 and 70 reach 110 ≥
			// 100, so the scale drops by 0.1 and the next step needs 200.
			currentPinchIn += gesture.deltaPinch;
			if (currentPinchIn >= nextScaleDown) {
				nextScaleDown += pinchIncrement;
				selectedObject.localScale -= new Vector3 (scaleIncrement, scaleIncrement, scaleIncrement);
			}

		} else if (selectedEditorTool == EditorTool.Camera) {

			Ray ray = new Ray (camTransform.position, camTransform.forward);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit, rayDistance, layerMaskWater)) {
				// Pinching in moves the camera forward, but not closer than minZoom to the water
				// point in view.
				float distance = gesture.twoFingerDistance / fingerDistance;
				float hitDistance = Vector3.Distance (hit.point, camTransform.position + camTransform.forward * distance);
				if (hitDistance > minZoom) {
					camTransform.position += camTransform.forward * distance;
				}
			}
		}
	}

	void On_PinchOut(Gesture gesture)
	{
		if (ShouldDisableTouchGestures ()) {
			return;
		}

		if (selectedEditorTool == EditorTool.Resize && selectedObject != null && selectedObject.localScale.x < maxScale) {

			currentPinchOut += gesture.deltaPinch;
			if (currentPinchOut >= nextScaleUp) {
				nextScaleUp += pinchIncrement;
				selectedObject.localScale += new Vector3 (scaleIncrement, scaleIncrement, scaleIncrement);
			}

		} else if (selectedEditorTool == EditorTool.Camera) {

			Ray ray = new Ray (camTransform.position, camTransform.forward);
			RaycastHit hit;
			if (Physics.Raycast (ray, out hit, rayDistance, layerMaskWater)) {
				float distance = gesture.twoFingerDistance / fingerDistance;
				// Pinching out moves the camera backward, but not farther than maxZoom from the
				// water point in view.
				float hitDistance = Vector3.Distance (hit.point, camTransform.position - camTransform.forward * distance);
				if (hitDistance < maxZoom) {
					camTransform.position -= camTransform.forward * distance;
				}
			}
		}
	}

	void On_TouchUp(Gesture gesture)
	{
		if (ShouldDisableTouchGestures ()) {
			return;
		}

		if (selectedObject != null) {

			if (selectedEditorTool == EditorTool.Resize) {

				// Resets the step thresholds so the next gesture starts counting from zero.
				currentPinchIn = 0f;
				nextScaleDown = pinchIncrement;

				currentPinchOut = 0f;
				nextScaleUp = pinchIncrement;

			}

			if (selectedEditorTool == EditorTool.Rotate) {

				currentTwistAngle = 0f;
				nextRotateRight = rotateAngle;
				nextRotateLeft = -rotateAngle;

			}

			// The piece's socket links are dropped only if the active tool actually changed its
			// matching property (x/z position, height, yaw or scale) since the last snapshot. A
			// tap with no change keeps the links.
			if ((selectedEditorTool == EditorTool.Move && (!Mathf.Approximately (selectedObject.position.x, prevPos.x) || !Mathf.Approximately (selectedObject.position.z, prevPos.z))) ||
				(selectedEditorTool == EditorTool.Elevate && !Mathf.Approximately (selectedObject.position.y, prevPos.y)) ||
			    (selectedEditorTool == EditorTool.Rotate && !Mathf.Approximately (selectedObject.eulerAngles.y, prevRot)) ||
			    (selectedEditorTool == EditorTool.Resize && (!Mathf.Approximately (selectedObject.localScale.x, prevScale.x) || 
								    !Mathf.Approximately (selectedObject.localScale.y, prevScale.y) ||
								    !Mathf.Approximately (selectedObject.localScale.z, prevScale.z)))) {

				SnapPieceController controller = selectedObject.GetComponent<SnapPieceController> ();
				controller.DisconnectSockets ();

			}

		}
	}

	void On_Twist(Gesture gesture) {
		
		if (ShouldDisableTouchGestures ()) {
			return;
		}

		if (selectedEditorTool == EditorTool.Rotate && selectedObject != null) {

			// Twist angle is summed with its sign flipped. Example: with a 15° step, thresholds
			// start at +15 and -15. A total of 16 turns the piece +15° and shifts both thresholds
			// up to 30 and 0, so twisting back to 0 turns it -15°.
			currentTwistAngle -= gesture.twistAngle;
			if (currentTwistAngle >= nextRotateRight) {
				nextRotateRight += rotateAngle;
				nextRotateLeft += rotateAngle;
				selectedObject.Rotate (selectedObject.up, rotateAngle);
			} else if (currentTwistAngle <= nextRotateLeft) {
				nextRotateRight -= rotateAngle;
				nextRotateLeft -= rotateAngle;
				selectedObject.Rotate (selectedObject.up, -rotateAngle);
			}
		}
	}

	private bool ShouldDisableTouchGestures() {
		return navigationManager.GetCurrentWindow ().name != WindowEditor.Tag;
	}

	private void UpdateSnapPieceControllers()
	{
		// With a socket selected, the socket's own piece marks it as selected and every other
		// piece updates its sockets against it. With no socket selected, all pieces refresh
		// plainly. Any tool other than Connect hides all sockets.
		bool isSelectedSocket = selectedSocket != null;
		SnapPiece selectedSnapPiece = isSelectedSocket ? selectedSocket.roomCurrent : null;
		foreach (SnapPieceController controller in snapPieceControllers) {
			if (selectedEditorTool == EditorTool.Connect) {
				if (isSelectedSocket) {
					if (controller.GetSnapPiece () != selectedSnapPiece) {
						controller.UpdateSockets (selectedSocket);
					} else {
						controller.SelectSocket (selectedSocket);
					}
				} else {
					controller.UpdateSockets ();
				}
			} else {
				controller.DisableSockets ();
			}
		}
	}

	private void SaveObjectState()
	{
		if (selectedObject != null) {
			// The snapshot is only taken while a tool that edits pieces is active; with the Camera
			// tool the previous values stay.
			if (selectedEditorTool == EditorTool.Move || selectedEditorTool == EditorTool.Elevate ||
				selectedEditorTool == EditorTool.Rotate || selectedEditorTool == EditorTool.Resize ||
				selectedEditorTool == EditorTool.Connect) {
				prevPos = selectedObject.position;
				prevRot = selectedObject.eulerAngles.y;
				prevScale = selectedObject.localScale;
			}
		}
	}

	public void SelectEditorTool(EditorTool editorTool)
	{
		selectedEditorTool = editorTool;
		editorToolIndicator.SetEditorTool (selectedEditorTool);

		UpdateSnapPieceControllers ();

		SaveObjectState ();
	}

	public void SelectEditorObjectCategory(EditorObjectCategory objectCategory)
	{
		selectedObjectCategory = objectCategory;
	}

	public void SelectEditorObjectSurface(EditorObjectSurface objectSurface)
	{
		selectedObjectSurface = objectSurface;
	}

	public Transform GetSelectedObject()
	{
		return selectedObject;
	}

	public EditorTool GetSelectedEditorTool()
	{
		return selectedEditorTool;
	}

	public EditorObjectCategory GetSelectedEditorObjectCategory()
	{
		return selectedObjectCategory;
	}

	public EditorObjectSurface GetSelectedEditorObjectSurface()
	{
		return selectedObjectSurface;
	}

	public bool HasStartObject()
	{
		return snapPieceStart != null;
	}

	public bool HasHoleObject()
	{
		return snapPieceHole != null;
	}

	public bool HasSelectedObject()
	{
		return selectedObject != null;
	}

	public string GetNewId()
	{
		return System.Guid.NewGuid ().ToString ();
	}

	public Vector3 GetEmptySpawnPosition()
	{		
		// Starts at the water point the camera looks at. While any object lies within 2 units, it
		// steps 2 to 3 units in x and in z, each with a random sign, and tries again. If the
		// camera does not look at water, the world origin is returned.
		Ray ray = new Ray (camTransform.position, camTransform.forward);
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit, rayDistance, layerMaskWater)) {
			Vector3 point = hit.point;
			bool found = false;
			do {
				Collider[] overlappers = Physics.OverlapSphere (point, 2f, layerMaskObjects);
				if (overlappers != null && overlappers.Length > 0) {
					float random1 = UnityEngine.Random.Range (0f, 1f);
					float random2 = UnityEngine.Random.Range (0f, 1f);
					point = point + new Vector3 (random1 >= 0.5f ? UnityEngine.Random.Range (2f, 3f) : UnityEngine.Random.Range (-2f, -3f), 0f, random2 >= 0.5f ? UnityEngine.Random.Range (2f, 3f) : UnityEngine.Random.Range (-2f, -3f));
				} else {
					found = true;
				}
			} while (!found);
			return point;
		}
		return Vector3.zero;
	}

	public SnapPieceController SpawnEditorObject(string prefabName)
	{
		// Loads the prefab by name from ConstructionKit in Resources and names the instance after
		// it; saving later writes that name as the element's Prefab. Names starting with Start or
		// Hole also register the piece as the course's start or hole, replacing any earlier one.
		GameObject resource = Resources.Load (string.Format ("ConstructionKit/{0}", prefabName)) as GameObject;
		GameObject obj = Instantiate (resource) as GameObject;
		SnapPieceController snapPieceController = obj.GetComponent<SnapPieceController> ();
		obj.name = prefabName;
		Renderer[] snapPieceRenderers = obj.GetComponentsInChildren<Renderer>();
		shaderSwitcher.SwitchToMobile (snapPieceRenderers);
		snapPieceControllers.Add (snapPieceController);
		if (prefabName.StartsWith ("Start")) {
			snapPieceStart = snapPieceController;
		} else if (prefabName.StartsWith("Hole")) {
			snapPieceHole = snapPieceController;
		}
		return snapPieceController;
	}

	public void DeleteSelectedObject()
	{
		// Requires a selected piece. The piece is removed from the shared list, and its start or
		// hole slot is cleared if its name contains those words.
		SnapPieceController snapPieceController = selectedObject.GetComponent<SnapPieceController> ();
		snapPieceControllers.Remove (snapPieceController);

		if (selectedObject.name.Contains ("Start")) {
			snapPieceStart = null;
		} else if (selectedObject.name.Contains ("Hole")) {
			snapPieceHole = null;
		}

		Destroy (selectedObject.gameObject);
		selectedObject = null;

		editorToolIndicator.SetSelectedObject (selectedObject);
		editorToolIndicator.SetEditorTool (selectedEditorTool);
	}

	public void SaveEditorData()
	{
		try
		{
			// Builds a new EditorData from the live pieces and stores it in
			// GameManager.editorData; SerializeEditorData writes it to disk afterwards.
			EditorData editorData = new EditorData();
			editorData.EditorVersion = GameManager.editorVersion;
			editorData.DisplayName = holeName;
			editorData.Description = string.Format("Created by Mini Golf Club Editor v{0}", GameManager.editorVersion);
			// Par is stored as holePar plus 1, and SpawnHole subtracts the 1 again.
			editorData.Par = holePar + 1;
			editorData.Elements = new List<EditorElementData>();
			editorData.Connections = new List<EditorConnectionData>();

			foreach (SnapPieceController controller in snapPieceControllers)
			{
				Transform controllerTransform = controller.GetTransform();
				Vector3 pos = controllerTransform.position;
				Vector3 rot = controllerTransform.eulerAngles;
				Vector3 scale = controllerTransform.localScale;

				editorData.Elements.Add(new EditorElementData()
					{
						Id = controller.id,
						Prefab = controller.name,
						PosX = pos.x,
						PosY = pos.y,
						PosZ = pos.z,
						RotX = rot.x,
						RotY = rot.y,
						RotZ = rot.z,
						ScaleX = scale.x,
						ScaleY = scale.y,
						ScaleZ = scale.z,
					});

				// Every connected socket adds a record. A link between two listed pieces is
				// therefore saved twice, once from each side, and SpawnHole ignores the second
				// copy because both sockets are already connected by then.
				List<SnapSocket> sockets = controller.GetSnapPiece().sockets;
				for (int i = 0; i < sockets.Count; i++) {
					SnapSocket socket = sockets [i];
					if (socket.isConnected) {
						SnapSocket socketConnected = socket.socketConnectedTo;
						SnapPieceController controllerConnected = socketConnected.roomCurrent.GetComponent<SnapPieceController> ();
						editorData.Connections.Add(new EditorConnectionData()
						{
							Element1Id = controller.id,
							Socket1Name = socket.name,
							Element2Id = controllerConnected.id,
							Socket2Name = socketConnected.name,
						});
					}
				}
			}

			GameManager.editorData = editorData;

			// A file name is created only once, so later saves overwrite the same file.
			if (string.IsNullOrEmpty (GameManager.currentEditorFileName)) {
				GameManager.currentEditorFileName = string.Format ("Hole_{0}.json", GameHelper.EncodeGuid (System.Guid.NewGuid ()));
			}
		} catch (Exception) {
		}
	}

	public void SerializeEditorData()
	{
		try
		{
			string dataString = FileManager.SerializeEditorData (GameManager.editorData);
			FileManager.SaveToFile ("EditorData", GameManager.currentEditorFileName, dataString);
		} catch (Exception e) {
			// A failed write (a full disk, no rights) is reported; the play-test goes on from memory.
			Debug.LogException (e);
		}
	}

	public void SpawnHole(EditorData editorData)
	{
		try
		{
			snapPieceControllers = new List<SnapPieceController>();
			// Maps element Ids to their spawned controllers so connections can be resolved. A
			// duplicate Id makes Add throw, which ends loading there and leaves holePar and
			// holeName unchanged.
			Dictionary<string, SnapPieceController> controllerLookup = new Dictionary<string, SnapPieceController> ();
			foreach (EditorElementData element in editorData.Elements) {
				SnapPieceController controller = SpawnEditorObject (element.Prefab);
				controller.Initialize (
					element.Id, 
					new Vector3(element.PosX, element.PosY, element.PosZ), 
					new Vector3(element.RotX, element.RotY, element.RotZ), 
					new Vector3(element.ScaleX, element.ScaleY, element.ScaleZ));
				controllerLookup.Add (element.Id, controller);
			}
			foreach (EditorConnectionData connection in editorData.Connections) {
				// Connections that name a missing element are skipped. Single throws unless
				// exactly one socket has the saved name.
				if (controllerLookup.ContainsKey(connection.Element1Id) && controllerLookup.ContainsKey(connection.Element2Id)) {
					SnapPieceController controller1 = controllerLookup[connection.Element1Id];
					SnapSocket socket1 = controller1.GetSnapPiece().sockets.Single (s => s.name == connection.Socket1Name);
					SnapPieceController controller2 = controllerLookup[connection.Element2Id];
					SnapSocket socket2 = controller2.GetSnapPiece().sockets.Single (s => s.name == connection.Socket2Name);
					if (!socket1.isConnected && !socket2.isConnected) {
						socket1.ConnectByMovingToJoinDoorway (socket2, 0, true);
					}
				}
			}
			holePar = editorData.Par - 1;
			holeName = editorData.DisplayName;
		} catch (Exception) {
		}
	}

	public int GetObjectCount()
	{
		return snapPieceControllers != null ? snapPieceControllers.Count : 0;
	}
}
