/*
 * Plays the Level scene through host commands. A test loads a hole, holds Jump or the shoot button
 * for some frames to charge a shot, steps frames, and reads the window's labels. The tests cover
 * tournament, premium, editor, versus, practice and replay holes, along with the view modes, pause
 * and the scoreboard. Several tests set GameManager's static fields directly before loading. Some
 * read back progress stored in PlayerPrefs.txt or the design events logged for analytics.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The Level scene (P1 to P6), typed into the host.</summary>
public class LevelTests : HostTest
{
	static Vector3 BallAt => Sim.Find("Ball(Clone)").transform.position;
	static string Data(string name) => Path.Combine(Application.persistentDataPath, name);

	// Course01Hole01 (par 2): Jump held 44 frames holes in one; 20 stop midway, 28 more hole from there.
	static string HoleInOne() => Run("hold Jump 44", "frames 300", "show");

	[Fact]
	public void TournamentHoleChargesShootsStopsAndOpensTheScoreboard()
	{
		string charging = Run("call GameManager.LoadLevel true", "click OnPointerDown buttonShoot", "frames 19", "show");
		// Score is strokes minus par. Before the first shot it is 0 - 2 = -2, and after it 1 - 2 =
		// -1.
		Assert.Contains("labelHole: 1\nlabelPar: 2\nlabelStroke: 0\nlabelScore: -2\nlabelCourse: Course MEADOW", charging);
		Assert.Contains("imagePower: fill 0.222", charging);

		Assert.Contains("labelStroke: 1\nlabelScore: -1", Run("click OnPointerUp buttonShoot", "frames 300", "show"));
		Vector3 stopped = BallAt;
		Run("frames 60");
		Assert.Equal(stopped, BallAt);

		// A second shot from where the ball stopped holes it in 2 on par 2, so the title reads
		// Par.
		Assert.Contains("window: WindowScoreboard\nbuttonNext: enabled\nbuttonReplay: enabled\nlabelScoreTitle: Par", Run("hold Jump 26", "frames 300", "show"));
	}

	[Fact]
	public void AimTurnsAtTheControlSensitivity()
	{
		GameManager.controlSensitivity = 1f;
		// 7 frames at 90 * (0.2 + 1) degrees a second.
		Assert.Contains("rotation: (26.57, 12.6, 0)", Run("call GameManager.LoadLevel true", "click OnPointerDown buttonAimRight", "frames 6", "click OnPointerUp buttonAimRight", "show Main Camera"));
	}

	[Fact]
	public void PremiumAndEditorHolesLoadWithTheirLabels()
	{
		string premium = Run("set GameManager.gameMode Premium", "open WindowPremiumHoles", "click OnStartClick", "show");
		Assert.Contains("labelHole: 1\nlabelPar: 3\nlabelStroke: 0\nlabelScore: -3\nlabelCourse: Premium 001", premium);
		// Premium hole 2 is locked: no Next, no advance.
		Assert.Contains("labelScoreTitle: Eagle (-2)", HoleInOne());
		Assert.Contains("buttonNext: disabled", Run("show"));
		// premiumHole stays 0 because locked hole 2 is never reached.
		Assert.Equal(0, GameManager.premiumHole);

		// A new hole from the editor menu's Play (its par of 6 is the editor's default).
		string editor = Run("click OnMenuClick", "call GameManager.LoadEditor", "open WindowEditorMenu", "click OnPlayClicked", "show");
		Assert.Contains("labelHole: -\nlabelPar: 6\nlabelStroke: 0\nlabelScore: -6\nspritePlayer", editor);
		// Editor holes send no analytics when left.
		Assert.Contains("scene: Menu", Run("click OnPauseClick", "click OnRestartClick", "click OnPauseClick", "click OnMenuClick", "show"));
		// Restart and Menu log nothing here, while in the pause test below the same buttons log
		// one event each.
		Assert.Empty(GA.API.Design.events);
	}

	[Fact]
	public void ViewModeSwitchesAndTheShootButtonFollowsItUnderMirroredTouch()
	{
		Run("set Input.touchSupported true", "set GameManager.controlLeftHanded true", "call GameManager.LoadLevel true");
		// Left-handed touch mirrors the power gauge with an x scale of -1 and anchors the
		// bottom-right group at the bottom-left corner.
		Assert.Contains("scale: (-1, 1, 1)\nanchor: (0.5, 0.5, 0)\nanchored: (192, -3.5, 0)", Run("show rectPowerGauge"));
		Assert.Contains("anchor: (0, 0, 0)\nanchored: (70, 30, 0)", Run("show rectBottomRight"));

		Assert.Contains("position: (0, 25.25, 0)", Run("click OnViewModeClick", "show Main Camera"));
		// No shooting in bird's-eye view: the button is disabled and a press on it does nothing.
		string birdsEye = Run("click OnPointerDown buttonShoot", "frames 20", "click OnPointerUp buttonShoot", "show");
		Assert.Contains("buttonViewMode: enabled\nbuttonShoot: disabled", birdsEye);
		Assert.Contains("labelStroke: 0", birdsEye);

		Run("key V");
		Assert.Equal(ViewMode.FirstPerson, GameManager.viewMode);
		// While the ball rolls both buttons are disabled; both come back once it stops.
		Assert.Contains("buttonViewMode: disabled\nbuttonShoot: disabled", Run("hold Jump 10", "show"));
		Assert.Contains("buttonViewMode: enabled\nbuttonShoot: enabled", Run("frames 200", "show"));
		Run("key Mouse2");
		Assert.Equal(ViewMode.BirdsEye, GameManager.viewMode);
	}

	[Fact]
	public void PauseFreezesBallAndFlagAndItsButtonsSendTheirEvents()
	{
		string paused = Run("call GameManager.LoadLevel true", "hold Jump 20", "key Escape", "show");
		InteractiveCloth flag = Sim.Find("Flag").GetComponent<InteractiveCloth>();
		Vector3 at = BallAt;
		Run("frames 60");
		Assert.Contains("window: WindowPaused\ntextTip: Tip: ", paused);
		// While paused the ball stays put and the flag's cloth is switched off. Both resume once
		// Escape closes the pause window.
		Assert.Equal((at, false), (BallAt, flag.enabled));

		Assert.Contains("window: WindowPlaying", Run("key Escape", "frames 5", "show"));
		Assert.NotEqual(at, BallAt);
		Assert.True(flag.enabled);

		Assert.Contains("labelStroke: 0", Run("click OnPauseClick", "click OnResumeClick", "click OnPauseClick", "click OnRestartClick", "show"));
		Assert.Contains("scene: Menu", Run("click OnPauseClick", "click OnMenuClick", "show"));
		// Leaving by Restart or by Menu logs the hole as interrupted, one design event each, in
		// the order clicked.
		Assert.Equal(new[] { "Holes:Course01Hole01:Interrupted:Restart", "Holes:Course01Hole01:Interrupted:Menu" }, GA.API.Design.events);
	}

	[Fact]
	public void VersusPlayersTakeTurnsWithTheirOwnBalls()
	{
		Run("set GameManager.gameMode Versus", "set GameManager.numberOfPlayers 2", "call GameManager.LoadLevel true");
		Assert.Contains("labelPlayer: Player 1", Run("show"));
		// Player 1's 20-frame shot stops midway, and the turn passes to player 2, whose marker is
		// blue.
		Assert.Contains("labelPlayer: Player 2", Run("hold Jump 20", "frames 300", "show"));
		Assert.Equal(Color.blue, Sim.Find("spritePlayer").GetComponent<UnityEngine.UI.Image>().color);
		// Player 2 holes in one from the start; player 1 goes on from where its ball stopped.
		Assert.Contains("labelStroke: 1\nlabelScore: -1\nlabelCourse: Course MEADOW\nlabelPlayer: Player 1", HoleInOne());

		string board = Run("hold Jump 28", "frames 300", "show");
		Assert.Contains("labelPlayers0: Player 1\nlabelPlayers1: Player 2", board);
		// Player 1 finishes in 2 on par 2, which is even and shown as a white E. Player 2's single
		// stroke is -1, shown in green.
		Assert.Contains("labelScores0: 2(<color=#ffffffff>E</color>)\nlabelScores1: 1(<color=#00ff00ff>-1</color>)", board);
		// Strokes are laid out nine to a player, so slot 9 is player 2's first hole. The stored
		// key counts players from 0, so Player1 is player 2.
		Assert.Contains("labelStrokes0: 2\nlabelStrokes9: 1\n", board);
		Assert.DoesNotContain("labelScoreTitle", board);
		Assert.Contains("Player1Strokes0\t1", File.ReadAllText(Data("PlayerPrefs.txt")));
	}

	[Fact]
	public void ScoreboardShowsTheHoleSavesProgressAndReplayAndAsksForARating()
	{
		// The 10th hole: the rate dialog opens over the scoreboard.
		Assert.Contains("window: WindowRateAndReview", Run("set GameManager.levelsCompleted 9", "call GameManager.LoadLevel true", "hold Jump 44", "frames 300", "show"));
		string board = Run("click OnNeverClick", "show");
		Assert.Contains("buttonNext: enabled\nbuttonReplay: enabled\nlabelScoreTitle: Birdie (-1)\nlabelPars0: 2\nlabelPars1: 3\n", board);
		Assert.Contains("labelPlayers0: Hits\nlabelScores0: 1(<color=#00ff00ff>-1</color>)\nlabelStrokes0: 1\n", board);

		// The next hole is stored, with the strokes, and read back on a new start.
		GameManager.hole = 5;
		GameManager.players[0].ResetStrokes();
		StorageManager.Load();
		Assert.Equal((1, 1, true), (GameManager.hole, GameManager.players[0].Strokes[0], GameManager.rated));
		Assert.Contains("labelHole: 2\nlabelPar: 3", Run("click OnNextClick", "show"));
		// Rated: no more prompts, even at 20 holes.
		Assert.Contains("window: WindowScoreboard", Run("set GameManager.levelsCompleted 19", "hold Jump 44", "frames 330", "show"));
	}

	[Fact]
	public void PremiumScoreboardShowsThisHolesStrokesAndAPackOwnerGoesOn()
	{
		// A returning player's tournament progress is past hole 1.
		GameManager.hole = 1;
		GameManager.players[0].Strokes[0] = 3;
		string board = Run("set GameManager.gameMode Premium", "open WindowPremiumHoles", "click OnStartClick", "hold Jump 15", "frames 300", "hold Jump 28", "frames 300", "show");
		// The stored tournament score of 3 on hole 1 doesn't show. The board has this premium
		// hole's 2 strokes on par 3.
		Assert.Contains("labelScores0: 2(<color=#00ff00ff>-1</color>)\nlabelStrokes0: 2\n", board);
		Assert.Contains("error: buttonReplay is disabled", Run("click OnSaveReplayClick"));

		IAPManager.CompletePurchase("DurablePremiumHoles");
		string owned = Run("click OnRestartClick", "hold Jump 44", "frames 300", "show");
		string next = Run("click OnNextClick", "show");
		// The purchase is revoked before the asserts, so it is undone even if one of them fails.
		IAPManager.RevokePurchase("DurablePremiumHoles");
		Assert.Contains("buttonNext: enabled", owned);
		Assert.Contains("labelCourse: Premium 002", next);
	}

	[Fact]
	public void TheLastHoleAdvancesTheCourseAndTheLastCourseStartsOver()
	{
		GameManager.hole = 8;
		// Holes 1 to 8 are filled in at par so the course total is known. Hole index 8 is the
		// ninth and last hole.
		for (int i = 0; i < 8; i++) GameManager.players[0].Strokes[i] = GameManager.courses[0].pars[i];
		string board = Run("call GameManager.LoadLevel true", "hold Jump 44", "frames 300", "show");
		Assert.Contains("labelScores0: 25(<color=#00ff00ff>-1</color>)\nlabelStrokes0: 2\n", board);
		// Finishing the last hole moves on to the next course at its first hole with strokes
		// cleared, and the new course is stored.
		Assert.Equal((1, 0, 0), (GameManager.course, GameManager.hole, GameManager.players[0].GetTotalStrokes()));
		Assert.Contains("Course\t1", File.ReadAllText(Data("PlayerPrefs.txt")));

		Run("set GameManager.course 9", "set GameManager.hole 8", "call GameManager.LoadLevel true", "hold Jump 44", "frames 300");
		// Course index 9 wraps back to course 0.
		Assert.Equal((0, 0), (GameManager.course, GameManager.hole));
	}

	[Fact]
	public void PracticeShowsOnlyItsHoleAndRestartPlaysItAgain()
	{
		string board = Run("set GameManager.gameMode Practice", "set GameManager.hole 3", "call GameManager.LoadLevel true", "hold Jump 44", "frames 300", "show");
		// Practice fills in only its own hole: index 3 shows par 4, and its neighbours show -.
		Assert.Contains("labelPars2: -\nlabelPars3: 4\nlabelPars4: -", board);
		Assert.Contains("labelStrokes3: 1\n", board);
		// Restart plays the same hole again, shown as hole 4.
		Assert.Contains("labelHole: 4\nlabelPar: 4\nlabelStroke: 0", Run("click OnRestartClick", "show"));
	}

	[Fact]
	public void ASavedReplayPlaysItsStrokesAndCollisionsBackToTheCup()
	{
		// Aimed left, the first stroke runs into the left wall and along it; the second holes from there.
		Run("call GameManager.LoadLevel true", "hold LeftArrow 13", "hold Jump 46", "frames 600", "hold Jump 10", "frames 300", "click OnSaveReplayClick");
		string file = Directory.GetFiles(Data("ReplayData"), "Replay_*.json").Single();
		CollisionData wall = FileManager.DeserializeReplayData(File.ReadAllText(file)).Strokes[0].Collisions.Single();
		// The wall contact's x, compared to two decimals.
		Assert.Equal(-1.9f, wall.PosX, 2);
		// Played back, the ball takes the recorded contact's state: here stopped dead at the wall.
		File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "\"VelZ\":[^,]+", "\"VelZ\":0"));

		Assert.Contains("labelHole: 1\nlabelPar: 2\nlabelStroke: 0", Run("click OnMenuClick", "open WindowFileBrowser false", "click OnPlayClicked", "show"));
		Assert.Equal(("Level", GameMode.Replay), (Sim.currentScene, GameManager.gameMode));
		Assert.Contains("labelStroke: 1", Run("frames 600", "show"));
		// The ball ends at the contact's z to one decimal, stopped at the wall.
		Assert.Equal(wall.PosZ, BallAt.z, 1);
		// The second recorded stroke still holes it: 2 on par 2, which is even.
		Assert.Contains("labelScores0: 2(<color=#ffffffff>E</color>)", Run("frames 300", "show"));
	}
}
