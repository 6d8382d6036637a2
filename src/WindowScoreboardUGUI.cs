/*
 * Shows the end-of-hole scoreboard and advances game progress in the same pass. OnNavigatedTo
 * shows ads, counts the completed level and snapshots the current course, hole and premium hole.
 * It then decides whether Next and Replay are usable, sizes the board to the player count and
 * fills per-hole pars, per-player strokes and totals. Finally it moves GameManager's indices
 * forward, or back to the start, and saves that progress for Tournament and Versus. Next and the
 * Jump button load the advanced level, while Restart restores the snapshot before reloading.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Linq;

public class WindowScoreboardUGUI : NavigationElement {
	public static readonly string Tag = "WindowScoreboard";
	public GameObject windowShared;
	public Button buttonNext;
	public Button buttonReplay;
	public Text labelScoreTitle;
	public Text[] labelPars;
	public Text[] labelPlayers;
	public Text[] labelScores;
	public Text[] labelStrokes;
	public GameObject[] playerPanels;
	public RectTransform spriteBackground;
	public RectTransform panelButtons;
	/// <summary>
	/// Snapshot of GameManager's indices taken before OnNavigatedTo advances them; OnRestartClick
	/// uses it to reload the same level.
	/// </summary>
	private int currentCourse;
	private int currentHole;
	private int currentPremiumHole;
	/// <summary>
	/// Indexed by score against par plus 4: -4 maps to index 0, 0 to "Par" at index 4 and +3 to
	/// index 7.
	/// </summary>
	private readonly string[] scoreTitles = new string[] { "Condor", "Albatross", "Eagle", "Birdie", "Par", "Bogey", "Double bogey", "Triple bogey" };

	public override void OnNavigatedTo(params object[] args) {
		// Tested against GameManager.levelsCompleted as read here, before the stored count is
		// raised by one below, so values 0, 3, 6 and so on show an interstitial.
		if (GameManager.levelsCompleted % 3 == 0) {
			AdMobManager.ShowInterstitialAd();
		}
		AdMobManager.ShowBannerAd(TextAnchor.LowerCenter, GADBannerSize.BANNER);

		AndroidGoogleAnalytics.Instance.SendView("Scoreboard");
			
		StorageManager.SetLevelsCompleted(GameManager.levelsCompleted + 1);
		StorageManager.Save();

		Course currentCourse = GameManager.GetCurrentCourse();
		// Taken before any index is changed further down, which Restart depends on.
		this.currentCourse = GameManager.course;
		this.currentHole = GameManager.hole;
		this.currentPremiumHole = GameManager.premiumHole;

		bool showNextCourseButton = GameManager.HasNextCourse() && GameManager.gameMode != GameMode.Editor;
		// The course modes have a next hole when the course has another hole, and Premium does
		// when another premium hole follows and is either unlocked or covered by the premium-holes
		// purchase. Because && binds tighter than ||, the Premium conditions form one clause.
		bool showNextHoleButton = (GameManager.gameMode == GameMode.Tournament || GameManager.gameMode == GameMode.Practice ||
			GameManager.gameMode == GameMode.Replay || GameManager.gameMode == GameMode.Versus) && currentCourse.HasNextHole() ||
			GameManager.gameMode == GameMode.Premium && GameManager.premiumHole <
			GameManager.premiumHoles.Length - 1 && (GameManager.premiumHoles[GameManager.premiumHole + 1].unlocked || GameManager.productPremiumHolesPurchased);
        
		// Premium advances only by hole, while the other modes accept either a next course or a
		// next hole.
		buttonNext.interactable = (GameManager.gameMode == GameMode.Premium ? showNextHoleButton : showNextCourseButton || showNextHoleButton);
		buttonReplay.interactable = GameManager.gameMode == GameMode.Tournament || GameManager.gameMode == GameMode.Practice;

		// Set the background based on player number
		spriteBackground.anchoredPosition = new Vector2(spriteBackground.anchoredPosition.x, 47.75f - 12.75f * GameManager.numberOfPlayers);
		// For example, with 2 players the background y becomes 47.75 - 25.5 = 22.25, its height 97
		// + 68 = 165, and the button panel y 127.5 - 51 = 76.5.
		spriteBackground.sizeDelta = new Vector2(spriteBackground.sizeDelta.x, 97 + 34 * GameManager.numberOfPlayers);
		panelButtons.anchoredPosition = new Vector2(panelButtons.anchoredPosition.x, 127.5f - 25.5f * GameManager.numberOfPlayers);

		for (int i = 0; i < playerPanels.Length; ++i) {
			// Only the first numberOfPlayers panels stay active.
			playerPanels[i].SetActive(i < GameManager.numberOfPlayers);
		}

		// The number of hole columns comes from the par labels, and labelStrokes holds one run of
		// that many labels per player.
		int holes = labelPars.Length;
		for (int i = 0; i < holes; ++i) {

			// Get par
			int par = 0;
			// Editor and Premium are single-hole modes, so every column gets the same par, though
			// only column 0 is shown for them.
			if (GameManager.gameMode == GameMode.Editor) {
				par = GameManager.editorData.Par;
			} else if (GameManager.gameMode == GameMode.Premium) {
				par = GameManager.premiumHoles[GameManager.premiumHole].par;
			} else {
				par = currentCourse.pars[i];
			}

			// Show/hide holes
			bool showHole = ((GameManager.gameMode == GameMode.Practice && i == GameManager.hole) ||
				((GameManager.gameMode == GameMode.Tournament || GameManager.gameMode == GameMode.Versus) &&
				i < currentCourse.pars.Length) ||
				GameManager.gameMode == GameMode.Editor && i == 0 || 
				(GameManager.gameMode == GameMode.Premium && i == 0));
			// Practice shows only the current hole, Tournament and Versus show every hole the
			// course has, and Editor and Premium show only column 0. Replay matches no clause, so
			// every column reads "-".
			if (showHole) {
				labelPars[i].text = par.ToString();
			} else {
				labelPars[i].text = "-";
			}

			// Show/hide strokes for all the players
			for (int j = 0; j < GameManager.numberOfPlayers; ++j) {
				// Row-major lookup: with 9 holes, player 1's label for hole 2 is at 1 * 9 + 2 =
				// 11.
				Text label = labelStrokes[j * holes + i];
				if (showHole) {
					// Single-hole modes read the stroke entry at GameManager.hole rather than the
					// column index, and a count of zero is left blank.
					int strokes = GameManager.players[j].Strokes[GameManager.gameMode == GameMode.Editor || GameManager.gameMode == GameMode.Premium ? GameManager.hole : i];
					label.text = strokes > 0 ? strokes.ToString() : string.Empty;

					int holeScore = strokes - par;
					if (holeScore == 0) {
						label.color = Color.white;
					} else if (holeScore < 0) {
						label.color = Color.green;
					} else {
						label.color = Color.red;
					}
				} else {
					label.text = "-";
					label.color = Color.white;
				}
			}
		}

		for (int i = 0; i < GameManager.numberOfPlayers; ++i) {
			Player player = GameManager.players[i];
			// Versus shows player names, while other modes label the row with a localized hits
			// caption.
			labelPlayers[i].text = GameManager.gameMode == GameMode.Versus ? player.Name : LocalizationManager.instance.Get("ScoreboardHits");

			int score = 0;
			switch (GameManager.gameMode) {
			case GameMode.Tournament:
			case GameMode.Versus:
			case GameMode.Replay:
				// Running total through the current hole. For example, at hole index 2 with
				// strokes 4, 3, 5 and pars 4, 4, 4, both sums are 12 and the score is 0.
				score = player.Strokes.Take(GameManager.hole + 1).Sum() - currentCourse.pars.Take(GameManager.hole + 1).Sum();
				break;
			case GameMode.Practice:
				score = player.GetCurrentStroke() - currentCourse.GetCurrentPar();
				break;
			case GameMode.Editor:
				score = player.GetCurrentStroke() - GameManager.editorData.Par;
				break;
			case GameMode.Premium:
				score = player.GetCurrentStroke() - GameManager.premiumHoles[GameManager.premiumHole].par;
				break;
			default:
				break;
			}

			string scoreColor;
			if (score == 0) {
				scoreColor = "#ffffffff";
			} else if (score < 0) {
				scoreColor = "#00ff00ff";
			} else {
				scoreColor = "#ff0000ff";
			}
            
			// Even par shows "E", positive scores get a "+" and negative ones keep their own
			// minus.
			string scoreText = string.Format("{0}{1}", (score > 0 ? "+" : string.Empty), score == 0 ? "E" : score.ToString());
            
			int strokes;
			// Single-hole modes show the current stroke count, and course modes show the total.
			if (GameManager.gameMode == GameMode.Editor || GameManager.gameMode == GameMode.Practice || GameManager.gameMode == GameMode.Premium) {
				strokes = player.GetCurrentStroke();
			} else {
				strokes = player.GetTotalStrokes();
			}
            
			// Unity rich text: 12 strokes at even par renders as 12(<color=#ffffffff>E</color>),
			// with the E in white.
			labelScores[i].text = string.Format("{0}(<color={1}>{2}</color>)", strokes, scoreColor, scoreText);

			if (GameManager.gameMode == GameMode.Versus) {
				UISprite[] sprites = playerPanels[i].GetComponentsInChildren<UISprite>();

				foreach (UISprite sprite in sprites) {
					Color bg = player.Color;
					// Each sprite takes the player's colour at a quarter of its brightness but
					// keeps its own alpha.
					sprite.color = new Color(bg.r / 4, bg.g / 4, bg.b / 4, sprite.color.a);
				}
			}
		}

		// The shared panel stays visible while the scoreboard is up and is hidden again in
		// OnNavigatedFrom.
		windowShared.SetActive(true);

		if (GameManager.gameMode != GameMode.Versus) {
			// The title reflects only the current hole; for example, 3 strokes on par 4 gives -1,
			// index 3, "Birdie (-1)".
			int currentScore = 0;
			switch (GameManager.gameMode) {
			case GameMode.Tournament:
			case GameMode.Practice:
			case GameMode.Versus:
			case GameMode.Replay:
				currentScore = GameManager.GetCurrentPlayer().GetCurrentStroke() - currentCourse.GetCurrentPar();
				break;
			case GameMode.Editor:
				currentScore = GameManager.GetCurrentPlayer().GetCurrentStroke() - GameManager.editorData.Par;
				break;
			case GameMode.Premium:
				currentScore = GameManager.GetCurrentPlayer().GetCurrentStroke() - GameManager.premiumHoles[GameManager.premiumHole].par;
				break;
			default:
				break;
			}

			string scoreText = string.Format("{0}{1}", (currentScore > 0 ? "+" : string.Empty), currentScore == 0 ? "E" : currentScore.ToString());

			// Scores outside -4 to +3 have no title, so only the signed score is shown.
			if (currentScore >= -4 && currentScore <= 3) {
				string scoreTitle = scoreTitles[currentScore + 4];
				labelScoreTitle.text = string.Format("{0} ({1})", scoreTitle, scoreText);
			} else { 
				labelScoreTitle.text = string.Format("{0}", scoreText);
			}

			labelScoreTitle.GetComponent<Animator>().enabled = true;
		} else {
			// Versus hides the title entirely.
			labelScoreTitle.gameObject.SetActive(false);
		}

		// Progress advances only after the board is filled, so the labels still describe the
		// finished hole. Premium clears strokes for each new hole, while the course modes keep
		// them across holes so the totals accumulate.
		if (showNextHoleButton) {
			if (GameManager.gameMode == GameMode.Premium) {
				for (int i = 0; i < GameManager.numberOfPlayers; ++i) {
					GameManager.players[i].ResetStrokes();
				}
				GameManager.premiumHole++;
			} else {
				GameManager.hole++;
			}
		} else if (showNextCourseButton) {
			// A new course clears strokes in Tournament, Versus and Practice and starts again at
			// hole 0; Replay advances the course but keeps its strokes.
			if (GameManager.gameMode == GameMode.Tournament || GameManager.gameMode == GameMode.Versus ||
                GameManager.gameMode == GameMode.Practice) {
				for (int i = 0; i < GameManager.numberOfPlayers; ++i) {
					GameManager.players[i].ResetStrokes();
				}
			}
			GameManager.course++;
			GameManager.hole = 0;
		} else if (GameManager.gameMode == GameMode.Tournament || GameManager.gameMode == GameMode.Versus ||
                GameManager.gameMode == GameMode.Practice) {
			// With nothing left, these modes return to the first hole of the first course with
			// cleared strokes, while Premium, Editor and Replay keep their indices.
			for (int i = 0; i < GameManager.numberOfPlayers; ++i) {
				GameManager.players[i].ResetStrokes();
			}
			GameManager.course = 0;
			GameManager.hole = 0;
		}
		GameManager.player = 0;

		if (GameManager.gameMode == GameMode.Tournament || GameManager.gameMode == GameMode.Versus) {
			// Update player stats that are now on the progress level
			GameManager.player = 0;
			// Saving after the indices have moved stores the position of the next level to play.
			StorageManager.SavePlayersState();
			StorageManager.SetCourse(GameManager.course);
			StorageManager.SetHole(GameManager.hole);
			StorageManager.Save();
		}

		// Ask to rate at regular intervals and only once
		if (!GameManager.rated && GameManager.levelsCompleted > 0 && GameManager.levelsCompleted % 10 == 0) {
			// The dialog opens half a second later through a coroutine.
			StartCoroutine(ShowDelayedRating(0.5f));
		}
	}

	public override void OnNavigatedFrom() {
		AdMobManager.HideBannerAd();
		// Undoes the ad banner and shared panel shown in OnNavigatedTo.
		windowShared.SetActive(false);
	}

    private void Update() {
        // The Jump input button acts as a shortcut for Next, but only while Next is usable, and it
        // plays no click sound.
        if (buttonNext.interactable && Input.GetButtonDown("Jump")) {
            GameManager.LoadLevel(GameManager.gameMode == GameMode.Premium);
        }
    }

    public void OnNextClick() {
		SoundManager.PlayCappedSFX (SoundManager.Load ("Click1"), "cappedIdClick", float.MaxValue, float.MaxValue, Vector3.zero);
		// LoadLevel gets true only in Premium mode; the indices it loads were already advanced in
		// OnNavigatedTo.
		GameManager.LoadLevel(GameManager.gameMode == GameMode.Premium);
    }

    public void OnMenuClick() {
		SoundManager.PlayCappedSFX (SoundManager.Load ("Click1"), "cappedIdClick", float.MaxValue, float.MaxValue, Vector3.zero);
        GameManager.LoadMenu();
    }

    public void OnRestartClick() {
		SoundManager.PlayCappedSFX (SoundManager.Load ("Click1"), "cappedIdClick", float.MaxValue, float.MaxValue, Vector3.zero);

        // Restores the snapshot to undo the advance. Only Practice restores the hole and only
        // Premium the premium hole, so the other modes restore just the course.
        GameManager.course = currentCourse;

        if (GameManager.gameMode == GameMode.Practice) {
            GameManager.hole = currentHole;
        } else if (GameManager.gameMode == GameMode.Premium) {
			GameManager.premiumHole = currentPremiumHole;
        }

        GameManager.LoadLevel(true);
    }

	public void OnSaveReplayClick() {
		SoundManager.PlayCappedSFX(SoundManager.Load("Click1"), "cappedIdClick", float.MaxValue, float.MaxValue, Vector3.zero);
		// Each save gets a new GUID-based file name under "ReplayData".
		string fileName = string.Format("Replay_{0}.json", GameHelper.EncodeGuid(System.Guid.NewGuid()));
		string json = FileManager.SerializeReplayData(GameManager.replayData);
		FileManager.SaveToFile("ReplayData", fileName, json);
	}

	private IEnumerator ShowDelayedRating(float delay) {
		yield return new WaitForSeconds(delay);
		navigationManager.ShowDialog(WindowRateAndReviewUGUI.Tag);
	}
}
