/*
 * Start builds the hole from editor data or from a hole prefab, begins the replay with its name
 * and par, and places one ball per Versus player (otherwise one ball) at the start point. Each
 * frame, Update turns aim and charge input into a ReplayEvent, which is recorded and then shot; in
 * Replay mode it fires the loaded events on time instead. The balls call back OnBallCollision and
 * OnBallStopped, which fill in the recorded shot, hide balls in the cup and pass the turn through
 * GameManager.player. The field shot is non-null only between a live shot and its ball stopping.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level scene: spawns the hole for the game mode and a ball per player, reads aim and shot input,
/// counts strokes, records (or plays back) the replay, takes turns in Versus and opens the
/// scoreboard once every ball is in the cup.
/// </summary>
public class LevelController : MonoBehaviour
{
	public NavigationManager navigationManager;
	public ButtonPressDetector buttonShoot, buttonAimLeft, buttonAimRight;
	public float aimSpeed = 90f;
	public float chargeTime = 1.5f;
	public float maxForce = 37f;

	private HoleController hole;
	private BallController[] balls;
	private Replay replay = new Replay();
	private ReplayEvent shot;
	/// <summary>
	/// Index of the next loaded event PlayBack fires; it only grows.
	/// </summary>
	private int nextStroke;
	/// <summary>
	/// Time.time at Start; PlayBack measures each event's StartTime from here.
	/// </summary>
	private float playStart;
	/// <summary>
	/// Aim heading in degrees about the vertical: 0 points along +z and 90 along +x, as StartTurn's
	/// Atan2 and GetAimDirection both read it.
	/// </summary>
	private float aimAngle;
	private bool charging;
	private Vector3 holeCenter;
	private Transform cup;
	private Transform cam;

	void Start()
	{
		GameMode mode = GameManager.gameMode;
		Transform start = null;
		if (mode == GameMode.Editor) {
			EditorData data = GameManager.editorData;
			foreach (EditorElementData element in data.Elements) {
				Transform piece = (Instantiate(Resources.Load("ConstructionKit/" + element.Prefab)) as GameObject).transform;
				// Initialize also hides the sockets: they only serve the editor; the ball must not hit them.
				piece.GetComponent<SnapPieceController>().Initialize(element.Id, new Vector3(element.PosX, element.PosY, element.PosZ),
					new Vector3(element.RotX, element.RotY, element.RotZ), new Vector3(element.ScaleX, element.ScaleY, element.ScaleZ));
				Transform startPoint = piece.Find("StartPoint");
				// When several pieces carry a StartPoint, the last one in Elements wins.
				if (startPoint != null) {
					start = startPoint;
				}
			}
			replay.Begin(GameManager.currentEditorFileName, data.DisplayName, data.Par);
		} else {
			string prefabName = mode == GameMode.Premium ? GameManager.premiumHoles[GameManager.premiumHole].id : GameManager.GetCurrentCourse().GetPrefabName();
			hole = (Instantiate(Resources.Load("Holes/" + prefabName)) as GameObject).GetComponent<HoleController>();
			start = hole.startPoint;
			if (mode == GameMode.Premium) {
				PremiumHole premiumHole = GameManager.premiumHoles[GameManager.premiumHole];
				replay.Begin(prefabName, premiumHole.name, premiumHole.par);
			} else {
				replay.Begin(prefabName, hole.displayName, GameManager.GetCurrentCourse().GetCurrentPar());
			}
		}
		// Replay mode took the course branch above, so the hole is the one GameManager.LoadReplay
		// picked from the replay's prefab name.
		if (mode == GameMode.Replay) {
			replay.Load();
		}
		playStart = Time.time;
		cup = GameObject.Find("Cup").transform;
		// Bird's-eye camera target: with start (0,0,0) and cup (0,0,20) this is (0,0,10), and
		// UpdateCamera puts the camera at (0,25,10).
		holeCenter = (start.position + cup.position) / 2f;
		cam = Camera.main.transform;

		balls = new BallController[mode == GameMode.Versus ? GameManager.numberOfPlayers : 1];
		GameObject ballPrefab = Resources.Load("Ball") as GameObject;
		for (int i = 0; i < balls.Length; i++) {
			balls[i] = (Instantiate(ballPrefab) as GameObject).GetComponent<BallController>();
			balls[i].transform.position = start.position;
			balls[i].level = this;
		}
		// Reset so balls[GameManager.player] is in range whatever index the previous scene left.
		GameManager.player = 0;
		StartTurn();

		GameManager.gameState = GameState.Playing;
		// Time.timeScale is global and survives scene loads, so a reload made while paused would
		// otherwise stay frozen.
		Time.timeScale = 1f;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (GameManager.gameState == GameState.Playing) {
				navigationManager.Navigate(WindowPausedUGUI.Tag);
			} else if (GameManager.gameState == GameState.Paused) {
				navigationManager.Navigate(WindowPlayingUGUI.Tag);
			}
		}
		// Below here only runs while Playing, so a paused or finished hole takes no input and its
		// camera stays put.
		if (GameManager.gameState != GameState.Playing) {
			return;
		}
		if (Input.GetKeyDown(KeyCode.V) || Input.GetMouseButtonDown(2)) {
			SwitchViewMode();
		}

		BallController ball = GetCurrentBall();
		// && binds before ||: the reset happens while the ball moves, or in bird's-eye view when
		// no charge is under way.
		if (ball.isMoving || GameManager.viewMode == ViewMode.BirdsEye && !charging) {
			// WindowPlayingUGUI disables the shoot button then, so a press on it is ignored.
			buttonShoot.Reset();
		}
		// Events fire by time alone, whether or not the ball is still moving.
		if (GameManager.gameMode == GameMode.Replay) {
			PlayBack(ball);
		} else if (!ball.isMoving) {
			float turn = Input.GetAxis("Horizontal");
			if (Input.GetKey(KeyCode.LeftArrow) || buttonAimLeft.pressed) {
				turn -= 1f;
			}
			if (Input.GetKey(KeyCode.RightArrow) || buttonAimRight.pressed) {
				turn += 1f;
			}
			// The turn is clamped so an axis and a key together don't double the speed; full turn
			// at sensitivity 0.5 gives 90 × 0.7 = 63 degrees per second.
			aimAngle += Mathf.Clamp(turn, -1f, 1f) * aimSpeed * (0.2f + GameManager.controlSensitivity) * Time.deltaTime;

			if (buttonShoot.pressed || Input.GetButton("Jump")) {
				charging = true;
				// Holding for chargeTime (1.5 s) adds 1 to the power percentage.
				ball.SetPower(ball.GetPowerPercentage() + Time.deltaTime / chargeTime);
			} else if (charging) {
				charging = false;
				// Force is aim × power × maxForce; aiming at 90 degrees with power 0.5 gives
				// (18.5, 0, 0).
				shot = new ReplayEvent() { Position = ball.transform.position, Force = GetAimDirection() * ball.GetPowerPercentage() * maxForce };
				replay.AddReplayEvent(shot);
				// shot is set before Shoot, so collisions of this flight reach it and Shoot passes
				// no recorded collisions.
				Shoot(ball, shot);
			}
		}
		UpdateCamera();
	}

	private void PlayBack(BallController ball)
	{
		List<ReplayEvent> events = replay.ReplayEvents;
		// Half a frame of slack absorbs the rounding between the recorded and the current clock.
		if (nextStroke < events.Count && Time.time - playStart + Time.deltaTime / 2f >= events[nextStroke].StartTime) {
			Shoot(ball, events[nextStroke++]);
		}
	}

	private void Shoot(BallController ball, ReplayEvent replayEvent)
	{
		// Counts strokes in playback as well as in live play.
		GameManager.GetCurrentPlayer().Strokes[GameManager.hole]++;
		// shot is null only in playback, so only then does the ball get the recorded collisions.
		ball.Shoot(replayEvent.Position, replayEvent.Force, shot == null ? replayEvent.CollisionEvents : null);
	}

	public void OnBallCollision(CollisionEvent collisionEvent)
	{
		if (shot != null) {
			shot.AddCollisionEvent(collisionEvent);
		}
	}

	public void OnBallStopped(BallController ball)
	{
		if (shot != null) {
			// Clearing shot stops later contacts from being added to a finished stroke.
			shot.Duration = ball.GetFlightTime();
			shot = null;
		}
		if (ball.inCup) {
			ball.gameObject.SetActive(false);
		}
		// Replay mode ends the replay but doesn't save it again.
		if (System.Array.TrueForAll(balls, b => b.inCup)) {
			replay.End();
			if (GameManager.gameMode != GameMode.Replay) {
				replay.Save();
			}
			GameManager.gameState = GameState.Finished;
			navigationManager.Navigate(WindowScoreboardUGUI.Tag);
			return;
		}
		// The turn passes to the next player whose ball is still out, or stays when no other is.
		for (int i = 1; i <= balls.Length; i++) {
			int player = (GameManager.player + i) % balls.Length;
			if (!balls[player].inCup) {
				GameManager.player = player;
				break;
			}
		}
		StartTurn();
	}

	private void StartTurn()
	{
		// Only the ball in play is shown, so the balls never meet; the aim starts toward the cup.
		for (int i = 0; i < balls.Length; i++) {
			// The current ball is never in the cup here, because that case returned earlier, so a
			// sunk ball stays hidden.
			balls[i].gameObject.SetActive(i == GameManager.player);
		}
		Vector3 toCup = cup.position - GetCurrentBall().transform.position;
		// toCup (1,0,1) gives 45 degrees.
		aimAngle = Mathf.Atan2(toCup.x, toCup.z) * Mathf.Rad2Deg;
		UpdateCamera();
	}

	private Vector3 GetAimDirection()
	{
		return new Vector3(Mathf.Sin(aimAngle * Mathf.Deg2Rad), 0f, Mathf.Cos(aimAngle * Mathf.Deg2Rad));
	}

	private void UpdateCamera()
	{
		if (GameManager.viewMode == ViewMode.FirstPerson) {
			Vector3 ballPosition = GetCurrentBall().transform.position;
			// Three units behind the ball along the aim and 1.5 up, looking at the ball.
			cam.position = ballPosition - GetAimDirection() * 3f + Vector3.up * 1.5f;
			cam.rotation = Quaternion.LookRotation(ballPosition - cam.position);
		} else {
			cam.position = holeCenter + Vector3.up * 25f;
			// Looks straight down, turned by the aim so the shot direction points up on screen.
			cam.rotation = Quaternion.Euler(90f, aimAngle, 0f);
		}
	}

	public void Pause()
	{
		GameManager.gameState = GameState.Paused;
		Time.timeScale = 0f;
		// FindObjectsOfType returns only active objects.
		foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>()) {
			if (behaviour is IPausable) {
				(behaviour as IPausable).Pause();
			}
		}
	}

	public void Resume()
	{
		GameManager.gameState = GameState.Playing;
		Time.timeScale = 1f;
		foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>()) {
			if (behaviour is IPausable) {
				(behaviour as IPausable).Resume();
			}
		}
	}

	public string GetHoleName()
	{
		// Empty in Editor mode, where no HoleController is spawned.
		return hole != null ? hole.displayName : string.Empty;
	}

	public BallController GetCurrentBall()
	{
		return balls[GameManager.player];
	}

	public bool IsBallRollingOutOrShooting()
	{
		return GetCurrentBall().isMoving || charging;
	}

	public void SwitchViewMode()
	{
		GameManager.viewMode = GameManager.viewMode == ViewMode.FirstPerson ? ViewMode.BirdsEye : ViewMode.FirstPerson;
		UpdateCamera();
	}
}
