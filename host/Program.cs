// The console host: plays Unity's part. Builds the Menu, Editor and Level scenes from plain GameObjects,
// gives placeholder prefabs, and runs typed commands from standard input, one frame after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using SnapAndPlug;
using UnityEngine;
using UnityEngine.UI;
using UnitySampleAssets.ImageEffects;
using Object = UnityEngine.Object;

/// <summary>
/// Keeps a count of scene builds in loads so Execute can tell whether a frame loaded a scene; every
/// other member is a static helper over Sim and the scene's objects.
/// </summary>
public static class Program
{
	/// <summary>
	/// All number parsing and formatting goes through the invariant culture, so "0.5" reads and
	/// prints the same on any machine locale.
	/// </summary>
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
	/// <summary>
	/// Reflection lookups add Instance or Static to these flags, since without one of the two
	/// GetField, GetProperty and GetMethods find nothing; FlattenHierarchy also lets static lookups
	/// see members inherited from base classes.
	/// </summary>
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
	/// <summary>
	/// Grows by one in each Build call, that is, once per scene built.
	/// </summary>
	static int loads;

	/// <summary>
	/// Setup runs once, then each input line becomes one Execute call; an empty result prints
	/// nothing, so silent commands leave no blank lines.
	/// </summary>
	public static void Main()
	{
		Setup();
		// The loop ends when ReadLine returns null at the end of standard input.
		for (string line; (line = Console.ReadLine()) != null;) {
			string r = Execute(line);
			if (r.Length > 0) Console.WriteLine(r);
		}
	}

	public static void Setup()
	{
		// When MINIGOLF_DATA is set and non-empty, saved data goes to that folder; otherwise the
		// engine's own path is kept.
		string data = Environment.GetEnvironmentVariable("MINIGOLF_DATA");
		if (!string.IsNullOrEmpty(data)) Application.persistentDataPath = data;
		// The scenes are registered by name before the first LoadScene, so Menu can be built when
		// it is loaded.
		Sim.RegisterScene("Menu", BuildMenu);
		Sim.RegisterScene("Editor", BuildEditor);
		Sim.RegisterScene("Level", BuildLevel);
		// Resource loads are answered by Prefab, which builds the few paths the game asks for and
		// returns null for the rest.
		Sim.prefabProvider = Prefab;
		Sim.LoadScene("Menu");
		// The scene's first frame (its Start messages, which load the stored settings) comes before any input.
		Sim.Step();
	}

	// ---- Commands ----

	/// <summary>Runs one command line, then one frame (and the new scene's first frame after a load); returns what it prints.</summary>
	public static string Execute(string line)
	{
		// Splitting drops empty entries, so repeated spaces don't make empty words; rest keeps the
		// inner spaces of everything after the command word, for texts and names that contain
		// spaces.
		line = line.Trim();
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return "";
		string output;
		// Both lists only grow, so the counts taken here let the report list only the errors and
		// pages that this command and its frames added.
		int errors = Sim.errors.Count, opened = Sim.openedUrls.Count;
		try {
			// Run returns null for an unknown command and "" for a command that prints nothing.
			output = Run(a, line.Substring(a[0].Length).Trim());
			// An unknown command returns at once, so no frame runs for it.
			if (output == null) return "unknown command: " + a[0];
		} catch (Exception e) {
			// A failing command still gets its frame, so the game keeps moving even when a command
			// throws.
			output = Error(e);
		}
		try {
			int before = loads;
			// If this frame built a scene, loads has changed and a second step runs that scene's
			// first frame, so the next command finds the new scene already started.
			Sim.Step();
			if (loads != before) Sim.Step();
		} catch (Exception e) {
			// Trim drops the leading newline when the command itself printed nothing.
			output = (output + "\n" + Error(e)).Trim();
		}
		// Exceptions the engine caught in the game's messages or the game logged, one line each.
		foreach (Exception e in Sim.errors.Skip(errors)) output = (output + "\n" + Error(e)).Trim();
		// Pages the game opened (Application.OpenURL), one line each.
		foreach (string url in Sim.openedUrls.Skip(opened)) output = (output + "\nopened: " + url).Trim();
		return output;
	}

	/// <summary>
	/// Reflection calls (Call, Set) wrap what the game threw in TargetInvocationException;
	/// unwrapping reports the game's own exception, and newlines are replaced so each error stays
	/// on one line.
	/// </summary>
	static string Error(Exception e)
	{
		while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
		return "error: " + e.GetType().Name + ": " + e.Message.Replace('\n', ' ');
	}

	static string Run(string[] a, string rest)
	{
		// arg is the second word, or null when the command has no arguments.
		string arg = a.Length > 1 ? a[1] : null;
		// d is read from the second and third words when both parse as numbers, else it is zero;
		// for example "drag 10 -5" gives d = (10, -5).
		Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f), d = Vec2(a);
		// Purchases go through the billing stand-in only, which answers unpaid: the host can't complete one.
		if ((a[0] == "set" || a[0] == "call") && Regex.IsMatch(arg ?? "", @"^IAPManager\.|Purchased$")) return "error: a purchase can't be completed from the host";
		switch (a[0]) {
		// The window must be a direct child of the NavigationManager with that name; any further
		// words become arguments through Guess, so "open X 3 true" passes the int 3 and the bool
		// true.
		case "open":
			NavigationManager nav = Nav();
			if (nav.transform.Find(arg ?? "") == null) throw new ArgumentException("no window " + arg + " in scene " + Sim.currentScene);
			nav.Navigate(arg, a.Skip(2).Select(Guess).ToArray());
			return "";
		case "click":
			// With a path after the handler name the message goes to that object; otherwise it
			// goes to the current window, and the command fails when none is open.
			GameObject go = a.Length > 2 ? Obj(rest.Substring(arg.Length).Trim()) : Nav().GetCurrentWindow() ?? throw new InvalidOperationException("no window open");
			if (!go.activeInHierarchy) return "error: " + go.name + " is inactive";
			// The handler's button ("button" + its name without On, Category, Save before Replay and Click/Clicked/Selected)
			// can't be pressed while disabled or hidden.
			string bname = "button" + Regex.Replace(arg, "^On(Category|Save(?=Replay))?|(Click(ed)?|Selected)$", "");
			// The search ignores case and includes inactive children, so a hidden button is found
			// and reported instead of skipped; for example OnCategoryStartSelected looks for
			// buttonStart and OnSaveReplayClick for buttonReplay.
			Transform bt = go.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name.Equals(bname, StringComparison.OrdinalIgnoreCase));
			if (bt != null && !bt.gameObject.activeInHierarchy) return "error: " + bt.name + " is hidden";
			// A missing UIButton or Button yields null, not false, so only a component that is
			// actually present and off blocks the click.
			if (bt != null && (bt.GetComponent<UIButton>()?.isEnabled == false || bt.GetComponent<Button>()?.interactable == false)) return "error: " + bt.name + " is disabled";
			// A widget with a click listener is clicked; a handler on the object's own behaviours gets the message.
			UIEventListener listener = go.GetComponent<UIEventListener>();
			// A handler counts if any game behaviour other than the listener has an instance
			// method of that name, public or not and inherited included; SendMessage then delivers
			// it to each behaviour on the object.
			bool handled = go.GetComponents<MonoBehaviour>().Any(c => !(c is UIEventListener) && c.GetType().GetMethods(Any | BindingFlags.Instance).Any(x => x.Name == arg));
			if (handled) go.SendMessage(arg);
			if (listener != null) listener.Click();
			// When both a handler and a listener exist, both run; the command fails only when
			// neither does.
			return handled || listener != null ? "" : "error: no " + arg + " on " + go.name;
		case "set":
			// The value is everything after the target, so it can contain spaces.
			Set(arg, rest.Substring(arg.Length).Trim());
			return "";
		case "call":
			// Each word after the target is one argument, matched to the method by position.
			return Call(arg, a.Skip(2).ToArray());
		case "key":
			// Key names ignore case; an unknown name throws, and the failure is reported as an
			// error.
			Sim.PressKey(Enum.Parse<KeyCode>(arg, true));
			return "";
		case "hold":
			// Enum.TryParse also accepts numeric strings, so a name that starts with a digit is
			// treated as a virtual button rather than a key code.
			bool isKey = Enum.TryParse(arg, true, out KeyCode k) && !char.IsDigit(arg[0]);
			if (isKey) Sim.HoldKey(k, true); else Sim.SetButton(arg, true);
			// The key or button stays down for the given number of frames and is released before
			// the command's own frame.
			Sim.Step(int.Parse(a[2]));
			if (isKey) Sim.HoldKey(k, false); else Sim.SetButton(arg, false);
			return "";
		case "type":
			Sim.TypeText(rest);
			return "";
		case "tap":
			GameObject target = Obj(rest);
			// Hidden objects can't be touched, as EasyTouch picks only what is shown.
			if (!target.activeInHierarchy) return "error: " + target.name + " is inactive";
			// The first collider in the target or its children, inactive ones included, becomes
			// the picked object; without any collider the target itself is picked.
			Collider collider = target.GetComponentsInChildren<Collider>(true).FirstOrDefault();
			// The touch point is the target's screen position under the main camera; its depth is
			// dropped.
			Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
			return Touch("On_SimpleTap", new Gesture { pickObject = collider != null ? collider.gameObject : target, position = new Vector2(p.x, p.y) });
		case "drag":
		case "swipe":
			// Drag and swipe both use d as the swipe vector and the frame's movement, at the
			// screen centre moved by d.
			return Touch(a[0] == "drag" ? "On_Drag" : "On_Swipe", new Gesture { swipeVector = d, deltaPosition = d, position = centre + d });
		case "pinch":
			// The distance is the third word; "in" gives a pinch in, and any other word gives a
			// pinch out.
			float dist = F(a[2]);
			return Touch(arg == "in" ? "On_PinchIn" : "On_PinchOut", new Gesture { deltaPinch = dist, twoFingerDistance = dist, touchCount = 2, position = centre });
		case "twist":
			return Touch("On_Twist", new Gesture { twistAngle = F(arg), touchCount = 2, position = centre });
		case "scroll":
			// The wheel axis holds the value for one frame and is then reset to zero, so the
			// command's own frame reads no scrolling.
			Sim.SetAxis("Mouse ScrollWheel", F(arg));
			Sim.Step();
			Sim.SetAxis("Mouse ScrollWheel", 0f);
			return "";
		case "up":
			// A touch release at the screen centre.
			return Touch("On_TouchUp", new Gesture { position = centre });
		case "frames":
			// n frames in all, the command's own frame included.
			int n = int.Parse(arg);
			// Values of 1 or less add nothing; for example "frames 5" steps 4 frames here and
			// Execute adds the fifth.
			if (n > 1) Sim.Step(n - 1);
			return "";
		case "show":
			// Without an argument the current window is listed; otherwise the named object is
			// described.
			return arg == null ? ShowWindow() : ShowObject(Obj(rest));
		default:
			return null;
		}
	}

	static Vector2 Vec2(string[] a)
	{
		// Both words must parse; "drag 3" alone gives the zero vector.
		return a.Length > 2 && float.TryParse(a[1], NumberStyles.Float, Inv, out float x) && float.TryParse(a[2], NumberStyles.Float, Inv, out float y) ? new Vector2(x, y) : Vector2.zero;
	}

	static string Touch(string eventName, Gesture g)
	{
		// Gestures that set no finger count are one-finger touches; pinch and twist set two.
		if (g.touchCount == 0) g.touchCount = 1;
		EasyTouch.Raise(eventName, g);
		return "";
	}

	static float F(string s) => float.Parse(s, NumberStyles.Float, Inv);

	/// <summary>
	/// The search covers the whole scene, so the command fails in a scene that has no
	/// NavigationManager.
	/// </summary>
	static NavigationManager Nav() => Object.FindObjectOfType(typeof(NavigationManager)) as NavigationManager ?? throw new InvalidOperationException("no NavigationManager in scene " + Sim.currentScene);

	/// <summary>A scene object by name, inactive included; "a/b" names a child b of a.</summary>
	static GameObject Obj(string path, bool required = true)
	{
		// The first segment is looked up across the scene and each later one among the direct
		// children of the object before it; a miss at any step gives null, which throws only when
		// required.
		string[] p = path.Split('/');
		GameObject go = Sim.Find(p[0]);
		for (int i = 1; go != null && i < p.Length; i++) {
			Transform t = go.transform.Find(p[i]);
			go = t != null ? t.gameObject : null;
		}
		if (go == null && required) throw new ArgumentException("no object " + path);
		return go;
	}

	static Type FindType(string name)
	{
		// The game's assembly is searched before the host's, and only by simple name, so the first
		// type with that name wins.
		return new[] { typeof(GameManager).Assembly, typeof(Sim).Assembly }.SelectMany(asm => asm.GetTypes()).FirstOrDefault(t => t.Name == name) ?? throw new ArgumentException("no type " + name);
	}

	static object Parse(string s, Type t)
	{
		// Enum names ignore case, object-typed targets take Guess's type, and other types are
		// converted with the invariant culture; a value that doesn't convert throws, which is
		// reported as an error.
		return t.IsEnum ? Enum.Parse(t, s, true) : t == typeof(string) ? s : t == typeof(object) ? Guess(s) : Convert.ChangeType(s, t, Inv);
	}

	static object Guess(string s)
	{
		// The order decides the type: "true" (any case) becomes a bool, "3" an int rather than a
		// float, "1.5" a float, and anything else stays a string.
		if (bool.TryParse(s, out bool b)) return b;
		if (int.TryParse(s, NumberStyles.Integer, Inv, out int i)) return i;
		if (float.TryParse(s, NumberStyles.Float, Inv, out float f)) return f;
		return s;
	}

	/// <summary>Sets a field or property of a named scene object's component, else a static member of a type.</summary>
	static void Set(string target, string value)
	{
		// Only the last dot splits the target, so "A.b.c" sets member c on object "A.b".
		int dot = target.LastIndexOf('.');
		string name = target.Substring(0, dot), member = target.Substring(dot + 1);
		// When no scene object has that name, the name is taken as a type and the member is set as
		// a static.
		GameObject go = Obj(name, false);
		IEnumerable<(Type type, object obj)> owners = go != null
			? go.GetComponents<Component>().Select(c => (c.GetType(), (object)c))
			: new[] { (FindType(name), (object)null) };
		// Components are tried in order and a field wins over a property on the same component, so
		// the first match is the only one set.
		foreach (var (type, obj) in owners) {
			BindingFlags flags = Any | (obj == null ? BindingFlags.Static : BindingFlags.Instance);
			if (type.GetField(member, flags) is FieldInfo f) { f.SetValue(obj, Parse(value, f.FieldType)); return; }
			if (type.GetProperty(member, flags) is PropertyInfo p) { p.SetValue(obj, Parse(value, p.PropertyType)); return; }
		}
		throw new ArgumentException("no member " + target);
	}

	static string Call(string target, string[] args)
	{
		int dot = target.LastIndexOf('.');
		string name = target.Substring(dot + 1);
		MethodInfo m = FindType(target.Substring(0, dot)).GetMethods(Any | BindingFlags.Static)
			.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length) ?? throw new ArgumentException("no method " + target);
		object r = m.Invoke(null, m.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray());
		// A void method prints nothing; a returned value is printed with the invariant culture.
		return m.ReturnType == typeof(void) ? "" : Convert.ToString(r, Inv);
	}

	// ---- show ----

	static string V(Vector3 v) => string.Format(Inv, "({0:0.##}, {1:0.##}, {2:0.##})", Z(v.x), Z(v.y), Z(v.z));
	/// <summary>
	/// Float noise within 0.005 of zero prints as 0 instead of a tiny or negative value.
	/// </summary>
	static float Z(float f) => Math.Abs(f) < 0.005f ? 0f : f;
	/// <summary>
	/// Any angle is wrapped into 0 up to 360, and values just under 360 print as 0; for example -90
	/// gives 270 and 359.999 gives 0.
	/// </summary>
	static float A(float f) => (f % 360f + 360f) % 360f is float r && r > 359.995f ? 0f : r;

	static string ShowObject(GameObject go)
	{
		Transform t = go.transform;
		// The second line separates an object that is off itself from one that is on but hidden by
		// an inactive parent; rotation is the wrapped world rotation and scale is local.
		return string.Format("{0}: {1}\nposition: {2}\nrotation: {3}\nscale: {4}", go.name,
			go.activeInHierarchy ? "active" : go.activeSelf ? "active (parent inactive)" : "inactive", V(t.position), V(new Vector3(A(t.eulerAngles.x), A(t.eulerAngles.y), A(t.eulerAngles.z))), V(t.localScale))
			+ (t is RectTransform r ? "\nanchor: " + V(r.anchorMin) + "\nanchored: " + V(r.anchoredPosition) : "");
	}

	static string ShowWindow()
	{
		// Fails like the other window commands when the scene has no NavigationManager.
		GameObject win = Nav().GetCurrentWindow();
		var sb = new StringBuilder("scene: " + Sim.currentScene + "\nwindow: " + (win != null ? win.name : "none"));
		GameObject shared = Obj("WindowShared", false);
		// The current window and then the shared window are listed, each skipped when it is
		// missing or inactive; the shared section gets a heading of its own.
		foreach (GameObject w in new[] { win, shared }) {
			if (w == null || !w.activeInHierarchy) continue;
			if (w == shared) sb.Append("\n[").Append(w.name).Append(']');
			// Inactive children are included, so hidden labels and buttons can be shown with a
			// mark.
			foreach (Component c in w.GetComponentsInChildren<Component>(true)) {
				string v = c switch {
					UILabel l => l.text, Text l => l.text,
					UIButton b => b.isEnabled ? "enabled" : "disabled",
					Button b => b.interactable ? "enabled" : "disabled",
					UISlider s => s.sliderValue.ToString("0.###", Inv),
					UICheckbox x => x.isChecked ? "checked" : "unchecked",
					Image i => "fill " + i.fillAmount.ToString("0.###", Inv),
					_ => null
				};
				// Empty texts are left out; inside a hidden object only the hidden object itself is listed.
				bool shown = c.gameObject.activeInHierarchy;
				// A component is listed when its own object is active or its parent is; a hidden
				// one is marked, and anything deeper inside a hidden object is left out.
				if (v != "" && v != null && (shown || c.transform.parent.gameObject.activeInHierarchy)) sb.Append('\n').Append(Path(c.transform, w.transform)).Append(": ").Append(v).Append(shown ? "" : " (hidden)");
			}
			// Then each public GameObject field of the window's own behaviours is listed with that
			// object's own active flag.
			foreach (MonoBehaviour m in w.GetComponents<MonoBehaviour>())
				foreach (FieldInfo f in m.GetType().GetFields().Where(f => f.FieldType == typeof(GameObject)))
					if (f.GetValue(m) is GameObject g && g != null) sb.Append('\n').Append(f.Name).Append(": ").Append(g.activeSelf ? "active" : "inactive");
		}
		return sb.ToString();
	}

	/// <summary>
	/// Names are joined from just below root down to t, root excluded; for example root/panel/label
	/// gives "panel/label".
	/// </summary>
	static string Path(Transform t, Transform root)
	{
		string p = t.name;
		for (t = t.parent; t != null && t != root; t = t.parent) p = t.name + "/" + p;
		return p;
	}

	// ---- Scenes ----

	static readonly Type[] MenuWindows = { typeof(WindowFileBrowser), typeof(WindowPremiumHoles), typeof(WindowSettingsAudio), typeof(WindowSettingsControls),
		typeof(WindowSettingsGame), typeof(WindowSettingsKeyBindings), typeof(WindowRateAndReviewUGUI), typeof(WindowRewardUGUI), typeof(WindowWelcomeBonus), typeof(WindowAbout) };
	// The shared window's About opens WindowAbout, so each scene that shows it has one.
	static readonly Type[] EditorWindows = { typeof(WindowEditor), typeof(WindowEditorObjects), typeof(WindowEditorConfig), typeof(WindowEditorMenu), typeof(WindowAbout) };
	static readonly Type[] LevelWindows = { typeof(WindowPlayingUGUI), typeof(WindowPausedUGUI), typeof(WindowScoreboardUGUI), typeof(WindowRateAndReviewUGUI), typeof(WindowAbout) };

	static void BuildMenu()
	{
		// The menu has no water and no start window.
		Build(new Vector3(0, 8, -18), new Vector3(25, 0, 0), null, "", MenuWindows, typeof(MenuController), typeof(QualityManager));
	}

	static void BuildEditor()
	{
		// Above the origin, looking down 45 degrees with a 45 degree yaw.
		Build(new Vector3(-10, 14, -10), new Vector3(45, 45, 0), 0f, WindowEditor.Tag, EditorWindows,
			typeof(EditorController), typeof(AutoMobileShaderSwitch), typeof(EditorToolIndicator), typeof(Grayscale));
		// The kit lists follow the category order Start, Ground, Turn, Slope, Hole, Object.
		EditorController ec = Sim.Find("EditorController").GetComponent<EditorController>();
		ec.prefabStarts = Kit[0];
		ec.prefabGrounds = Kit[1];
		ec.prefabTurns = Kit[2];
		ec.prefabSlopes = Kit[3];
		ec.prefabHoles = Kit[4];
		ec.prefabObjects = Kit[5];
	}

	static void BuildLevel()
	{
		// Behind the course holes' start point (0, 0.5, -8); the level moves it to its ball.
		Build(new Vector3(0, 2, -12), new Vector3(10, 0, 0), -0.5f, WindowPlayingUGUI.Tag, LevelWindows, typeof(LevelController), typeof(Grayscale));
	}

	/// <summary>
	/// Camera tagged MainCamera, water (top at waterTop, a trigger below 0), one object per controller
	/// (a Grayscale goes on the camera), the NavigationManager with its windows (inactive, named by
	/// their Tag) and the inactive shared window beside it, all wired.
	/// </summary>
	static void Build(Vector3 camPos, Vector3 camRot, float? waterTop, string startWindow, Type[] windows, params Type[] controllers)
	{
		// The count lets Execute see that a frame built a scene.
		loads++;
		// The MainCamera tag is what lets Camera.main find this camera, which tap needs.
		GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		cam.transform.position = camPos;
		cam.transform.eulerAngles = camRot;
		if (waterTop is float top) {
			GameObject water = new GameObject("Water") { layer = LayerMask.NameToLayer("Water") };
			// The box is 0.1 thick and centred 0.05 below the top, so its upper face lies exactly
			// at waterTop; for example -0.5 gives a centre of -0.55.
			water.transform.position = new Vector3(0, top - 0.05f, 0);
			BoxCollider box = water.AddComponent<BoxCollider>();
			box.size = new Vector3(1000, 0.1f, 1000);
			box.isTrigger = top < 0;
		}
		foreach (Type t in controllers)
			(t == typeof(Grayscale) ? cam : new GameObject(t.Name)).AddComponent(t);
		GameObject nav = new GameObject("NavigationManager");
		nav.AddComponent<NavigationManager>().startWindow = startWindow;
		foreach (Type t in windows) {
			// Each window type needs a public static Tag field; its value names the object, which
			// is how open, navigation and the start window find it.
			GameObject w = new GameObject((string)t.GetField("Tag").GetValue(null));
			// Deactivated before its component is added, so the window stays hidden until
			// navigation shows it.
			w.SetActive(false);
			w.transform.parent = nav.transform;
			w.AddComponent(t);
		}
		GameObject shared = new GameObject("WindowShared");
		shared.SetActive(false);
		shared.AddComponent<WindowSharedUGUI>();
		// Wiring runs last, when every object of the scene exists to be found by name or type.
		Wire();
	}

	// ---- Wiring ----

	static readonly Type[] Parts = { typeof(UILabel), typeof(UIButton), typeof(UISlider), typeof(UICheckbox), typeof(UISprite), typeof(Text), typeof(Button),
		typeof(Image), typeof(RectTransform), typeof(Transform), typeof(GameObject), typeof(ButtonPressDetector), typeof(PowerGaugeUGUI), typeof(UIFile), typeof(UIEditorObject) };
	/// <summary>
	/// Element counts for arrays of UI parts, looked up by field name; any other part array gets a
	/// single element.
	/// </summary>
	static readonly Dictionary<string, int> Counts = new Dictionary<string, int> {
		["files"] = 5, ["editorObjects"] = 9, ["labelPars"] = 9, ["labelPlayers"] = 4, ["labelScores"] = 4, ["labelStrokes"] = 36, ["playerPanels"] = 4 };

	/// <summary>
	/// Parts made for these fields are put inside the named panel, which is created when it is
	/// missing.
	/// </summary>
	static readonly Dictionary<string, string> Panels = new Dictionary<string, string> {
		["files"] = "contentLoaded", ["labelLoading"] = "contentLoading", ["labelInfo"] = "panelInfo" };

	/// <summary>
	/// The contract's wiring rule: each null public field of a game component gets (1) a scene object
	/// named as the field with (or, for UI parts, given) the field's type, else (2) the single scene
	/// instance of a non-UI type, else (3) for UI parts a new child named as the field. Arrays of UI
	/// parts get N children, other null arrays are empty, as Unity loads them. Components made here
	/// are wired in turn, looking only at their own children.
	/// </summary>
	static void Wire()
	{
		Assembly game = typeof(GameManager).Assembly;
		// The queue starts with every game behaviour in the scene, navigation elements first;
		// OrderBy is stable, so scene order holds within each group.
		var queue = new Queue<(Component c, bool sub)>(Sim.FindAll().SelectMany(g => g.GetComponents<MonoBehaviour>())
			.Where(c => c.GetType().Assembly == game).OrderBy(c => c is NavigationElement ? 0 : 1).Select(c => ((Component)c, false)));
		while (queue.Count > 0) {
			var (c, sub) = queue.Dequeue();
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				// Fields that already hold a value are kept as they are.
				if (f.GetValue(c) != null) continue;
				Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				bool part = Parts.Contains(t);
				if (f.FieldType.IsArray) {
					// Arrays of non-engine types stay null.
					if (!typeof(Object).IsAssignableFrom(t)) continue;
					Array arr = Array.CreateInstance(t, part ? Counts.GetValueOrDefault(f.Name, 1) : 0);
					// Elements are named after the field plus their index, for example files0 to
					// files4.
					for (int i = 0; i < arr.Length; i++) arr.SetValue(Make(c, f.Name + i, t, f.Name, queue), i);
					f.SetValue(c, arr);
					continue;
				}
				// Plain fields that are neither UI parts nor components are left alone.
				if (!part && !typeof(Component).IsAssignableFrom(t)) continue;
				// Components that wiring added look only among their direct children; the others
				// search the whole scene, matching names without regard to case.
				IEnumerable<GameObject> named = (sub ? c.transform.Cast<Transform>().Select(x => x.gameObject) : Sim.FindAll())
					.Where(g => string.Equals(g.name, f.Name, StringComparison.OrdinalIgnoreCase));
				// An object that already holds the wanted type wins; a UI part is added to the
				// first object with the name only when none holds it.
				object v = named.Select(g => Get(g, t, false, queue)).FirstOrDefault(x => x != null);
				if (v == null && part && named.Any()) v = Get(named.First(), t, true, queue);
				if (v == null && !part) {
					// A non-UI type is taken only when exactly one instance exists; with none or
					// several the field stays null.
					Component[] all = Sim.FindAll().Select(g => g.GetComponent(t)).Where(x => x != null).ToArray();
					if (all.Length == 1) v = all[0];
				}
				if (v == null && part) v = Make(c, f.Name, t, f.Name, queue);
				if (v != null) f.SetValue(c, v);
			}
		}
	}

	/// <summary>
	/// GameObject and Transform come straight from the object; other types are looked up and added
	/// only when add is set.
	/// </summary>
	static object Get(GameObject g, Type t, bool add, Queue<(Component, bool)> queue)
	{
		if (t == typeof(GameObject)) return g;
		if (t == typeof(Transform)) return g.transform;
		Component c = g.GetComponent(t);
		if (c == null && add) {
			c = g.AddComponent(t);
			// A game component added here is queued as a sub component, so it is wired against its
			// own children.
			if (t.Assembly == typeof(GameManager).Assembly) queue.Enqueue((c, true));
		}
		return c;
	}

	/// <summary>A new child of c's object holding a UI part, with what the windows expect around it.</summary>
	static object Make(Component c, string name, Type t, string field, Queue<(Component, bool)> queue)
	{
		GameObject go = new GameObject(name);
		// A few parts sit in the panel that shows or hides them.
		Transform parent = c.transform;
		// The panel is looked for among c's direct children, else made through Make as a plain
		// GameObject; panel names have no panel of their own, so this goes only one level deep.
		if (Panels.TryGetValue(field, out string panel)) parent = parent.Find(panel) ?? ((GameObject)Make(c, panel, typeof(GameObject), panel, queue)).transform;
		go.transform.SetParent(parent, false);
		object v = Get(go, t, true, queue);
		// The file rows' checkboxes form one radio group, the first row's checked.
		if (v is UICheckbox box && c is UIFile) {
			// The row's parent holds every row, so all rows share one radio root, and only the row
			// that is its first child starts checked; for example files0 is checked and files1 to
			// files4 are not.
			box.radioButtonRoot = parent.parent;
			box.isChecked = parent.parent.GetChild(0) == parent;
		}
		if (field == "labelScoreTitle") go.AddComponent<Animator>();
		if (field == "rectPowerGauge") Get(go, typeof(PowerGaugeUGUI), true, queue);
		if (field == "playerPanels") Child(go, "sprite", Vector3.zero).AddComponent<UISprite>();
		return v;
	}

	// ---- Placeholder prefabs ----

	// The editor's piece lists per category (Start, Ground, Turn, Slope, Hole, Object), in grass form.
	static readonly string[][] Kit = {
		Names("StartGrass", "Arc"),
		Names("GroundGrass", "Straight Wide Short Long Narrow Bump Ramp Gap Split Cross"),
		Names("TurnGrass", "Left Right"),
		Names("SlopeGrass", "Up Down"),
		Names("HoleGrass", "Arc"),
		Names("Object", "Tree Rock")
	};
	/// <summary>
	/// Every kit name plus its Sand form, for example GroundGrassStraight and GroundSandStraight;
	/// names without Grass stay the same and the set keeps one copy.
	/// </summary>
	static readonly HashSet<string> KitNames = new HashSet<string>(Kit.SelectMany(x => x).SelectMany(n => new[] { n, n.Replace("Grass", "Sand") }));
	/// <summary>
	/// One material per name, so every piece of one surface shares the same material object.
	/// </summary>
	static readonly Dictionary<string, Material> Materials = new Dictionary<string, Material>();

	/// <summary>
	/// For example Names("TurnGrass", "Left Right") gives TurnGrassLeft and TurnGrassRight.
	/// </summary>
	static string[] Names(string prefix, string forms) => forms.Split(' ').Select(f => prefix + f).ToArray();

	static Object Prefab(string path)
	{
		string name = path.Substring(path.LastIndexOf('/') + 1);
		// Kit pieces are built only for a path that is exactly ConstructionKit/ plus a known name.
		if (path == "ConstructionKit/" + name && KitNames.Contains(name)) return Sim.BuildPrefab(() => Piece(name));
		// Course holes need a course number within GameManager.courses and a hole from 1 to 9, and
		// premium holes a number within GameManager.premiumHoles, all counted from 1; for example
		// Course01Hole10 gives null.
		Match m = Regex.Match(path, @"^Holes/(?:Course(\d\d)Hole(\d\d)|PremiumHole(\d{3}))$");
		if (m.Success && (m.Groups[3].Success ? In(m.Groups[3].Value, GameManager.premiumHoles.Length)
			: In(m.Groups[1].Value, GameManager.courses.Length) && In(m.Groups[2].Value, 9))) return Sim.BuildPrefab(() => Hole(name));
		if (path == "Ball") return Sim.BuildPrefab(Ball);
		// Each request makes a new physic material named after the surface.
		if (path == "PhysicMaterials/Grass" || path == "PhysicMaterials/Sand") return new PhysicMaterial(name);
		return null;
	}

	/// <summary>
	/// Numbers are 1-based; "00" fails.
	/// </summary>
	static bool In(string number, int max) => int.Parse(number) >= 1 && int.Parse(number) <= max;

	static GameObject Child(GameObject parent, string name, Vector3 position, string layer = "Default")
	{
		GameObject go = new GameObject(name) { layer = LayerMask.NameToLayer(layer) };
		go.transform.parent = parent.transform;
		go.transform.localPosition = position;
		return go;
	}

	static void Box(GameObject go, Vector3 size, float centreY, bool trigger = false)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.center = new Vector3(0, centreY, 0);
		box.isTrigger = trigger;
	}

	/// <summary>
	/// With a half size above zero the object also gets a flat quad mesh; otherwise it gets only a
	/// renderer.
	/// </summary>
	static void Render(GameObject go, string material, float halfX = 0, float halfZ = 0)
	{
		if (halfX > 0) {
			// The top face of the ground box.
			Mesh mesh = new Mesh { name = go.name };
			mesh.vertices = new[] { new Vector3(-halfX, 0, -halfZ), new Vector3(-halfX, 0, halfZ), new Vector3(halfX, 0, halfZ), new Vector3(halfX, 0, -halfZ) };
			// Seen from above, the triangles run clockwise, which Unity treats as the front, so
			// the quad faces up.
			mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
			go.AddComponent<MeshFilter>().sharedMesh = mesh;
		}
		// Diffuse is the shader the editor's shader switch can swap for Mobile/Diffuse.
		if (!Materials.TryGetValue(material, out Material mat)) Materials[material] = mat = new Material(Shader.Find("Diffuse")) { name = material };
		go.AddComponent<MeshRenderer>().sharedMaterial = mat;
	}

	static GameObject Piece(string name)
	{
		GameObject root = new GameObject(name);
		root.AddComponent<SnapPiece>();
		root.AddComponent<SnapPieceController>();
		GameObject ground = Child(root, "Ground", Vector3.zero, "StaticObj");
		// A 0.5-thick box centred 0.25 down puts the ground's top at y 0, level with the quad.
		Box(ground, new Vector3(4, 0.5f, 8), -0.25f);
		Render(ground, name.Contains("Sand") ? "Sand" : "Grass", 2, 4);
		foreach (int side in new[] { 1, -1 }) {
			// The sockets sit at the two ends of the 8-long ground, and the back one is turned 180
			// degrees so both face outward.
			GameObject socket = Child(root, side > 0 ? "SocketFront" : "SocketBack", new Vector3(0, 0, 4 * side), "SnapSocket");
			socket.transform.localEulerAngles = new Vector3(0, side > 0 ? 0 : 180, 0);
			socket.AddComponent<SnapSocket>();
			socket.AddComponent<SphereCollider>().radius = 0.5f;
			Render(socket, "Socket");
		}
		if (name.StartsWith("Start")) Child(root, "StartPoint", new Vector3(0, 0.5f, 0));
		if (name.StartsWith("Hole")) Box(Child(root, "Cup", Vector3.zero), new Vector3(1, 0.4f, 1), 0, true);
		return root;
	}

	static GameObject Hole(string name)
	{
		GameObject root = new GameObject(name);
		HoleController hole = root.AddComponent<HoleController>();
		GameObject level = Child(root, "Level", Vector3.zero);
		GameObject ground = Child(level, "Ground", Vector3.zero, "StaticObj");
		// A 4 by 20 course with its top at y 0, matching the 2 by 10 half-size quad.
		Box(ground, new Vector3(4, 0.5f, 20), -0.25f);
		Render(ground, "Grass", 2, 10);
		// Walls are 0.5 thick and centred 0.25 past the ground's edge (2 + 0.25 and 10 + 0.25), so
		// they touch it and stand 0.5 high.
		Box(Child(level, "WallLeft", new Vector3(-2.25f, 0, 0), "StaticObj"), new Vector3(0.5f, 0.5f, 20.5f), 0.25f);
		Box(Child(level, "WallRight", new Vector3(2.25f, 0, 0), "StaticObj"), new Vector3(0.5f, 0.5f, 20.5f), 0.25f);
		Box(Child(level, "WallBack", new Vector3(0, 0, -10.25f), "StaticObj"), new Vector3(5, 0.5f, 0.5f), 0.25f);
		Box(Child(level, "WallFront", new Vector3(0, 0, 10.25f), "StaticObj"), new Vector3(5, 0.5f, 0.5f), 0.25f);
		// The cup sits 16 units in front of the start point at z -8.
		GameObject cup = Child(level, "Cup", new Vector3(0, 0, 8));
		Box(cup, new Vector3(1, 0.4f, 1), 0, true);
		Child(cup, "Flag", Vector3.zero).AddComponent<InteractiveCloth>();
		hole.level = level;
		// The start point is outside Level, 0.5 above the ground.
		hole.startPoint = Child(root, "StartPoint", new Vector3(0, 0.5f, -8)).transform;
		hole.displayName = "";
		hole.par = 3;
		return root;
	}

	static GameObject Ball()
	{
		// The DynamicObj layer and a 0.1 radius give the ball its own physics layer and size.
		GameObject ball = new GameObject("Ball") { layer = LayerMask.NameToLayer("DynamicObj") };
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<SphereCollider>().radius = 0.1f;
		Render(ball, "Ball");
		// Added after the Rigidbody, which BallController requires and reads when it wakes.
		ball.AddComponent<BallController>();
		return ball;
	}
}
