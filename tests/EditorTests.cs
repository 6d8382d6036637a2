/*
 * Drives the hole editor with the text commands that Run sends to the host, and checks the text
 * that show commands return. Most tests begin with New, which creates a hole holding StartGrassArc
 * at z -8 and HoleGrassArc at z 8. They then pick one tool at a time and tap, drag, scroll, pinch
 * or twist. State carries from one Run call to the next within a test, so later assertions depend
 * on the selection, tool and pieces that earlier commands left behind.
 */
using System.IO;
using System.Linq;
using Xunit;

public class EditorTests : HostTest
{
	/// <summary>
	/// All commands go into a single Run call, so the returned text covers the whole batch,
	/// including any show among the extra commands.
	/// </summary>
	static string New(params string[] more) => Run(new[] { "open WindowFileBrowser true", "click OnNewClicked" }.Concat(more).ToArray());
	static string Show(string what) => Run("show " + what);
	static string[] Repeat(string c, int n) => Enumerable.Repeat(c, n).ToArray();
	/// <summary>
	/// Single throws unless the folder holds exactly one file, so a test that uses this also checks
	/// that one save wrote one file. The byte-order mark is stripped before any comparison.
	/// </summary>
	static string Saved(string folder) => File.ReadAllText(Directory.GetFiles(Path.Combine(UnityEngine.Application.persistentDataPath, folder)).Single()).TrimStart('\uFEFF');
	/// <summary>
	/// Under the Connect tool, this taps the start piece's back socket and then the cup piece's
	/// back socket to join the two pieces. The socket test below shows that the first piece tapped
	/// is the one that moves.
	/// </summary>
	static readonly string[] Join = { "click OnConnectToolSelected", "tap StartGrassArc/SocketBack", "tap HoleGrassArc/SocketBack" };

	[Fact]
	public void NewHoleHasStartAndHoleFacingEachOther()
	{
		New();
		Assert.Contains("position: (0, 0, -8)\nrotation: (0, 180, 0)", Show("StartGrassArc"));
		Assert.Contains("position: (0, 0, 8)\nrotation: (0, 0, 0)", Show("HoleGrassArc"));
	}

	[Fact]
	public void SavedHoleComesBackWithPiecesConnectionNameAndPar()
	{
		New(Join);
		// Key P opens the editor menu. The config page takes the name, Back returns to the menu,
		// Save writes the hole and Menu leaves the editor.
		Run("key P", "click OnConfigClicked", "click OnNameClicked", "type Loop", "click OnBackClicked", "click OnSaveClicked", "click OnMenuClicked");
		Run("open WindowFileBrowser true", "click OnEditClicked", "click OnConnectToolSelected");
		// Reopened with Edit, the start piece is still at the origin where the join moved it. Its
		// joined back socket stays hidden and its free front socket shows.
		Assert.Contains("position: (0, 0, 0)", Show("StartGrassArc"));
		Assert.Contains("SocketBack: inactive", Show("StartGrassArc/SocketBack"));
		Assert.Contains("SocketFront: active", Show("StartGrassArc/SocketFront"));
		string config = Run("key P", "click OnConfigClicked", "show");
		Assert.Contains("labelPar: 05", config);
		Assert.Contains("labelName: Loop", config);
	}

	[Fact]
	public void HoleWithADuplicateIdStopsLoadingBeforeNameAndPar()
	{
		// Both pieces get Id a, so the second element repeats the first one's Id. The $$ raw
		// string keeps single braces as literal JSON and interpolates only inside double braces.
		string Piece(string prefab, int z) => $$"""{"Id":"a","Prefab":"{{prefab}}","PosX":0,"PosY":0,"PosZ":{{z}},"RotX":0,"RotY":0,"RotZ":0,"ScaleX":1,"ScaleY":1,"ScaleZ":1}""";
		FileManager.SaveToFile("EditorData", "Hole_x.json", $$"""{"EditorVersion":"1.0","DisplayName":"Dup","Description":"","Par":3,"Elements":[{{Piece("StartGrassArc", -8)}},{{Piece("HoleGrassArc", 8)}}],"Connections":[]}""");
		Run("open WindowFileBrowser true", "click OnEditClicked");
		Assert.Contains("position: (0, 0, 8)", Show("HoleGrassArc"));
		Assert.Contains("position: (0, 0, -8)", Show("StartGrassArc"));
		string config = Run("key P", "click OnConfigClicked", "show");
		// 05 is the same par label that the saved hole above shows, not the file's par of 3, and
		// the name Dup is missing. Both pieces did appear, so loading stopped after the elements.
		Assert.Contains("labelPar: 05", config);
		Assert.DoesNotContain("Dup", config);
	}

	[Fact]
	public void CameraPansAndZoomsWithinLimits()
	{
		// Scroll 100, pinch out 40000 and swipe 1000 overshoot on purpose, so these expected
		// values are where the limits stop the camera. Each Run continues from the camera state
		// the previous one left.
		Assert.Contains("Cam: (-9.29; -9.29)", New("swipe 10 0", "show"));
		Assert.Contains("position: (-6.79, 10.46, -6.79)", Run("scroll 1", "scroll 100", "scroll 3", "show Main Camera"));
		Assert.Contains("position: (-9.29, 14, -9.29)", Run("pinch in 6531", "pinch out 2332.4", "pinch out 40000", "show Main Camera"));
		Assert.Contains("Cam: (61.42; 61.42)", Run("swipe 1000 0", "swipe 100 0", "show"));
	}

	[Fact]
	public void TapSelectsAndClearsWithMarkerAndDelete()
	{
		string camera = New("tap StartGrassArc", "show");
		Assert.Contains("buttonDelete: disabled", camera);
		string move = Run("click OnMoveToolSelected", "tap StartGrassArc", "show");
		Assert.Contains("Pos: (0.00; -8.00)", move);
		Assert.Contains("buttonDelete: enabled", move);
		Assert.Contains("editorToolMove: active", Show("editorToolMove"));
		Assert.Contains("position: (0, 0.1, 8)", Run("tap HoleGrassArc", "show EditorToolIndicator"));
		Assert.Contains("buttonDelete: disabled", Run("tap HoleGrassArc", "show"));
		Assert.Contains("buttonDelete: disabled", Run("tap HoleGrassArc", "click OnConnectToolSelected", "show"));
		// The piece tapped a third time stays selected through both tool changes, so Delete under
		// Elevate removes it even though Connect had disabled the button.
		Run("click OnElevateToolSelected", "click OnDeleteClicked");
		Assert.Contains("no object HoleGrassArc", Show("HoleGrassArc"));
	}

	[Fact]
	public void MoveFollowsTheFingerAndPartsThePiece()
	{
		New(Join);
		Assert.Contains("Pos: (1.58; -1.78)", Run("click OnMoveToolSelected", "tap StartGrassArc", "drag 50 0", "show"));
		// Releasing the touch after a move parts the joined pieces, so the cup piece's back socket
		// shows again.
		Run("up", "click OnConnectToolSelected");
		Assert.Contains("SocketBack: active", Show("HoleGrassArc/SocketBack"));
	}

	[Fact]
	public void ElevateByDragAndWheelIsClamped()
	{
		New("click OnElevateToolSelected", "tap HoleGrassArc");
		// Dragging up and then three wheel steps reach 5.00. A hundred steps down stop at 0.00 and
		// a huge drag stops at 50.00, which are the two ends of the height range.
		Assert.Contains("Height: 5.00", Run("drag 0 50", "scroll 3", "show"));
		Assert.Contains("Height: 0.00", Run("scroll -100", "show"));
		Assert.Contains("Height: 50.00", Run("drag 0 5000", "show"));
	}

	[Fact]
	public void RotateByTwistAndWheelInSteps()
	{
		New("click OnRotateToolSelected", "tap HoleGrassArc");
		// A twist of -20 lands on 15°. Two wheel steps then take 30° off, which passes below 0 and
		// wraps to 345°.
		Assert.Contains("Rotation: 15°", Run("twist -20", "show"));
		Assert.Contains("Rotation: 345°", Run("scroll 1", "scroll 1", "show"));
	}

	[Fact]
	public void ResizeByPinchAndWheelIsLimited()
	{
		New("click OnResizeToolSelected", "tap HoleGrassArc");
		Assert.Contains("Size: 1.2x", Run("pinch out 50", "pinch out 50", "pinch out 60", "show"));
		Assert.Contains("scale: (1.2, 1.2, 1.2)", Show("EditorToolIndicator"));
		// Twelve steps up end at 2.0x and twenty steps down end at 0.5x, the upper and lower size
		// limits.
		Run(Repeat("scroll 1", 12));
		Assert.Contains("Size: 2.0x", Show(""));
		Run(Repeat("scroll -1", 20));
		Assert.Contains("Size: 0.5x", Show(""));
	}

	[Fact]
	public void TouchUpPartsAPieceOnlyWhenItsToolChangedIt()
	{
		New(Join);
		// A twist back to the angle the piece had when selected is no change.
		Run("click OnRotateToolSelected", "tap StartGrassArc", "twist -20", "twist 20", "up", "click OnConnectToolSelected");
		Assert.Contains("SocketBack: inactive", Show("HoleGrassArc/SocketBack"));
		// The earlier twist ended at the starting angle, so the pieces stayed joined.
		// StartGrassArc is still selected under Elevate, and one wheel step changes its height, so
		// this release parts the pieces.
		Run("click OnElevateToolSelected", "scroll 1", "up", "click OnConnectToolSelected");
		Assert.Contains("SocketBack: active", Show("HoleGrassArc/SocketBack"));
	}

	[Fact]
	public void ConnectShowsSocketsAndJoinsByMovingTheFirstPiece()
	{
		Assert.Contains("SocketBack: inactive", New("show StartGrassArc/SocketBack"));
		Run("click OnConnectToolSelected", "tap StartGrassArc/SocketBack");
		// Picking a socket hides the other socket of the same piece, and a tap on the hidden
		// socket is refused with an error.
		Assert.Contains("SocketFront: inactive", Show("StartGrassArc/SocketFront"));
		Assert.Contains("is inactive", Run("tap StartGrassArc/SocketFront"));
		Assert.Contains("SocketFront: active", Run("tap StartGrassArc/SocketBack", "show StartGrassArc/SocketFront"));
		// Picking the start piece's back socket and then the cup piece's back socket moves the
		// start piece to the origin, and it keeps its 180-degree turn.
		Run("tap StartGrassArc/SocketBack", "tap HoleGrassArc/SocketBack");
		Assert.Contains("position: (0, 0, 0)\nrotation: (0, 180, 0)", Show("StartGrassArc"));
		Assert.Contains("SocketFront: inactive", Run("click OnCameraToolSelected", "show StartGrassArc/SocketFront"));
	}

	[Fact]
	public void PiecesPanelPagesSurfacesAndSpawnsStartAndHoleOnce()
	{
		// The first page of the pieces panel fills slots 0 to 8. The Start category stays disabled
		// while the hole already has a start piece.
		string ground = New("click OnExpandClicked", "show");
		Assert.Contains("editorObjects8/label: GroundGrassSplit", ground);
		Assert.Contains("buttonStart: disabled", ground);
		Assert.Contains("editorObjects0/label: GroundGrassCross", Run("click OnNextClicked", "show"));
		Assert.Contains("radioButtonGroupSurface: inactive", Run("click OnCategoryObjectSelected", "show"));
		Run("click OnCategoryGroundSelected", "click OnSurfaceSandSelected", "click OnClick editorObjects1", "click OnSurfaceGrassSelected", "click OnClick editorObjects0");
		Assert.NotEqual(Show("GroundSandWide").Split('\n')[1], Show("GroundGrassStraight").Split('\n')[1]);
		Run("click OnCollapseClicked", "click OnMoveToolSelected", "tap StartGrassArc", "click OnDeleteClicked", "click OnExpandClicked");
		Assert.Contains("buttonStart: enabled", Show(""));
		// The start category fits on one page, so Prev is disabled. Spawning its piece disables
		// the category again, so a later click on it gives an error.
		string start = Run("click OnNextClicked", "click OnCategoryStartSelected", "show");
		Assert.Contains("editorObjects0/label: StartGrassArc", start);
		Assert.Contains("buttonPrev: disabled", start);
		string spawned = Run("click OnClick editorObjects0", "show");
		Assert.Contains("buttonStart: disabled", spawned);
		Assert.Contains("error: buttonStart is disabled", Run("click OnCategoryStartSelected"));
		Assert.Contains("checkboxGround: checked", spawned);
		Assert.Contains("StartGrassArc: active", Show("StartGrassArc"));
	}

	[Fact]
	public void ConfigNameAndParShowOnNextVisitAndAreSaved()
	{
		New("key P", "click OnConfigClicked", "click OnNameClicked", "type My Hole");
		Assert.Contains("buttonPrevPar: disabled", Run("set sliderPar.sliderValue 0", "show"));
		Assert.Contains("buttonNextPar: disabled", Run("set sliderPar.sliderValue 1", "show"));
		string config = Run("set sliderPar.sliderValue 0.333", "click OnNextPar", "click OnBackClicked", "click OnConfigClicked", "show");
		Assert.Contains("labelPar: 04", config);
		Assert.Contains("labelName: My Hole", config);
		Run("click OnBackClicked", "click OnSaveClicked");
		Assert.Contains("\"DisplayName\":\"My Hole\",\"Description\":\"Created by Mini Golf Club Editor v1.0\",\"Par\":5", Saved("EditorData"));
	}

	[Fact]
	public void SaveThatCantBeWrittenIsReportedAndThePlayTestGoesOn()
	{
		// A plain file named EditorData takes the place of the save folder, so saving fails with
		// an IOException. The failure is reported, and Play still loads the Level scene.
		string data = Directory.CreateDirectory(UnityEngine.Application.persistentDataPath).FullName;
		File.WriteAllText(Path.Combine(data, "EditorData"), "");
		Assert.Contains("error: IOException", New("key P", "click OnSaveClicked"));
		Assert.Contains("scene: Level", Run("click OnPlayClicked", "show"));
	}

	[Fact]
	public void EditorMenuSavesSendsPlaysStartsNewAndLeaves()
	{
		Assert.Contains("window: WindowEditorMenu", New("key P", "show"));
		Assert.Contains("window: WindowEditor\n", Run("key Escape", "show"));
		// Send is enabled once a piece has been spawned, and disabled after the hole has been
		// saved and sent.
		Run("click OnExpandClicked", "click OnClick editorObjects0", "click OnCollapseClicked", "key P");
		Assert.Contains("buttonSend: enabled", Show(""));
		Assert.Contains("buttonSend: disabled", Run("click OnSaveClicked", "click OnSendClicked", "show"));
		// The uploaded copy must match the saved file exactly. Substring throws if the uploaded
		// file name is shorter than five characters.
		Assert.Equal(Saved("EditorData"), Saved("Uploads"));
		Assert.Equal("Hole_", Path.GetFileName(Directory.GetFiles(Path.Combine(UnityEngine.Application.persistentDataPath, "Uploads"))[0]).Substring(0, 5));
		Assert.Contains("scene: Level", Run("click OnPlayClicked", "show"));
		Assert.Equal(GameMode.Editor, GameManager.gameMode);
		Run("call GameManager.LoadEditor");
		Assert.Contains("GroundGrassStraight: active", Show("GroundGrassStraight"));
		Run("key P", "click OnNewClicked");
		Assert.Contains("no object GroundGrassStraight", Show("GroundGrassStraight"));
		Assert.Contains("scene: Menu", Run("key P", "click OnMenuClicked", "show"));
	}
}
