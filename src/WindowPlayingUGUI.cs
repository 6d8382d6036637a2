/*
 * Drives the in-round heads-up display. Start shows or hides the touch controls, mirrors the
 * layout for left-handed play, and fills the hole, par and course labels from the source the
 * current game mode uses. Update then refreshes the stroke count, the score against par, the power
 * gauge and, in Versus, the active player on every frame while the game is playing. The par read
 * once in Start is cached in currentPar, and each score in Update is measured against it. The
 * pause and view buttons call the navigation manager and the level controller.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class WindowPlayingUGUI : NavigationElement {
	public static readonly string Tag = "WindowPlaying";
	public LevelController level;
	public GameObject[] touchControls;
	public Button buttonPause;
	public Button buttonViewMode;
	public Button buttonShoot;
	public Text labelHole;
	public Text labelPar;
	public Text labelStroke;
	public Text labelScore;
	public Text labelCourse;
	public Text labelPlayer;
	public Image spritePlayer;
	public GameObject playerPanel;
	public RectTransform rectPowerGauge;
	public RectTransform rectButtonPause;
	public RectTransform rectButtonViewMode;
	public RectTransform rectButtonShoot;
	public RectTransform rectBottomLeft;
	public RectTransform rectBottomRight;
	/// <summary>
	/// Fetched from rectPowerGauge in Awake, so that object must carry a PowerGaugeUGUI before
	/// Update sets the power.
	/// </summary>
	private PowerGaugeUGUI uiPowerGauge;
	/// <summary>
	/// Index of the player last drawn in the Versus panel; Update compares it with
	/// GameManager.player to know when to redraw.
	/// </summary>
	private int currentPlayer;
	/// <summary>
	/// Par of the current hole, set once in Start; it stays 0 for a game mode the switch does not
	/// handle.
	/// </summary>
	private int currentPar;

	private void Awake() {
		uiPowerGauge = rectPowerGauge.GetComponent<PowerGaugeUGUI>();
	}


	private void Start() {
		// Touch controls are active only on devices that report touch support.
		foreach (GameObject touchControl in touchControls) {
			if (Input.touchSupported) {
				touchControl.SetActive(true);
			}
			else {
				touchControl.SetActive(false);
			}
		}
        
		if (Input.touchSupported) {
			// Left-handed play mirrors the layout: the bottom groups swap corner anchors (x anchor
			// 1 becomes 0) and their offsets flip sign, so the right-hand group sits 70 units in
			// from the left edge instead.
			bool leftHanded = GameManager.controlLeftHanded;
            
			rectBottomRight.anchorMin = new Vector2(leftHanded ? 0 : 1, 0);
			rectBottomRight.anchorMax = new Vector2(leftHanded ? 0 : 1, 0);
			rectBottomRight.anchoredPosition = new Vector2(leftHanded ? 70 : -70, 30);
            
			rectBottomLeft.anchorMin = new Vector2(leftHanded ? 1 : 0, 0);
			rectBottomLeft.anchorMax = new Vector2(leftHanded ? 1 : 0, 0);
			rectBottomLeft.anchoredPosition = new Vector2(leftHanded ? -70 : 70, 30);
            
			rectPowerGauge.anchoredPosition = new Vector2(leftHanded ? 192 : -192, -3.5f);
			// A negative x scale mirrors the gauge graphic so it fills from the other side.
			rectPowerGauge.localScale = new Vector3(leftHanded ? -1 : 1, 1, 1);
            
			rectButtonViewMode.anchoredPosition = new Vector2(leftHanded ? -128 : 128, -3.5f);
			rectButtonPause.anchoredPosition = new Vector2(leftHanded ? 3.5f : -3.5f, -3.5f);
			rectButtonShoot.anchoredPosition = new Vector2(leftHanded ? -3.5f : 3.5f, -3.5f);
		}
		else {
			// Without touch only the gauge is moved; the other rects keep their scene positions.
			rectPowerGauge.anchoredPosition = new Vector2(-60.5f, -3.5f);
		}
        
		Course course = GameManager.GetCurrentCourse();
		string holeName = string.Empty;
		string courseName = string.Empty;
        
		switch (GameManager.gameMode) {
		case GameMode.Tournament:
		case GameMode.Practice:
		case GameMode.Versus:
		case GameMode.Replay:
			currentPar = course.GetCurrentPar();
			holeName = course.GetCurrentHoleName();
			// The level's own hole name is appended after " - " only when it is non-empty, so the
			// label reads the localized prefix, the upper-cased course name and then, optionally,
			// that suffix.
			string levelHoleName = level.GetHoleName();
				
			if (levelHoleName != string.Empty) {
				levelHoleName = " - " + levelHoleName;
			}
				
			courseName = string.Format("{0} {1}{2}", LocalizationManager.instance.Get("PlayingCourse"), course.name.ToUpper(), levelHoleName);
			break;
		case GameMode.Editor:
			currentPar = GameManager.editorData.Par;
			holeName = "-";
			courseName = GameManager.editorData.DisplayName;
			break;
		case GameMode.Premium:
			PremiumHole premiumHole = GameManager.premiumHoles[GameManager.premiumHole];
			currentPar = premiumHole.par;
			// premiumHole is a zero-based index, so index 0 is shown as hole 1.
			holeName = (GameManager.premiumHole + 1).ToString();
			courseName = string.Format("{0} {1}", LocalizationManager.instance.Get("GameModesPremium"), premiumHole.name);
			break;
		default:
			break;
		}
        
		labelHole.text = holeName;
		labelPar.text = currentPar.ToString();
		labelCourse.text = courseName;
        
		// The player panel is active only in Versus mode and is filled straight away.
		playerPanel.SetActive(GameManager.gameMode == GameMode.Versus);
        
		if (GameManager.gameMode == GameMode.Versus) {
			UpdatePlayer();
		}
	}

    private void Update() {
        // Outside the Playing state nothing is refreshed, so the labels keep their last values
        // while paused or finished.
        if (GameManager.gameState != GameState.Playing)
            return;

        int currentStroke = GameManager.GetCurrentPlayer().GetCurrentStroke();
        labelStroke.text = currentStroke.ToString();


        // For example, stroke 5 on par 4 gives "+1" in red and stroke 3 gives "-1" in green; the
        // plus is added by hand because ToString only signs negatives.
        int score = currentStroke - currentPar;
        labelScore.text = string.Format("{0}{1}", score > 0 ? "+" : string.Empty, score);

        if (score == 0) {
            labelScore.color = Color.white;
        } else if (score < 0) {
            labelScore.color = Color.green;
        } else {
            labelScore.color = Color.red;
        }

        uiPowerGauge.SetPower(level.GetCurrentBall().GetPowerPercentage());

        // Redraws only when the turn has passed to another player since the last UpdatePlayer.
        if (GameManager.gameMode == GameMode.Versus && currentPlayer != GameManager.player) {
            UpdatePlayer();
        }

        if (Input.touchSupported) {
            // Each branch checks the current interactable state first, so the properties are
            // written only on a change. Bird's-eye view disables shooting, while first-person view
            // disables both buttons while the ball is rolling out or being shot and re-enables
            // them once it is not.
            if (GameManager.viewMode == ViewMode.BirdsEye && buttonShoot.interactable) {
                buttonShoot.interactable = false;
            } else if (GameManager.viewMode == ViewMode.FirstPerson) {
                bool ballRollingOutOrShooting = level.IsBallRollingOutOrShooting();

                if (ballRollingOutOrShooting && (buttonViewMode.interactable || buttonShoot.interactable)) {
                    buttonViewMode.interactable = false;
                    buttonShoot.interactable = false;
                } else if (!ballRollingOutOrShooting) {
                    if (!buttonViewMode.interactable || !buttonShoot.interactable) {
                        buttonViewMode.interactable = true;
                        buttonShoot.interactable = true;
                    }
                }                
            }
        }
    }

    public override void OnNavigatedTo(params object[] args) {
        AndroidGoogleAnalytics.Instance.SendView("Playing");

        // Arriving here while the state is Paused resumes the level; any other state is left as it
        // is.
        if (GameManager.gameState == GameState.Paused) {
            level.Resume();
        }
    }

    private void UpdatePlayer() {
        Player player = GameManager.GetCurrentPlayer();
        labelPlayer.text = player.Name;
        spritePlayer.color = player.Color;
        // Caching the index stops Update from redrawing until the turn changes again.
        currentPlayer = GameManager.player;
    }

    public void OnPauseClick() {
        SoundManager.PlayCappedSFX(SoundManager.Load("Swipe"), "cappedIdClick", float.MaxValue, float.MaxValue, Vector3.zero);
        // This only navigates to the pause window and does not change the game state itself.
        navigationManager.Navigate(WindowPausedUGUI.Tag);
    }
    
	public void OnViewModeClick() {
		SoundManager.PlayCappedSFX(SoundManager.Load("Click1"), "cappedIdClick", float.MaxValue, float.MaxValue, Vector3.zero);
        level.SwitchViewMode();
    }
}
