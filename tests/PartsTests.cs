/*
 * Builds small object trees by hand and checks the level, prop, purchase and replay components
 * directly, stepping frames with Sim.Step where behaviour is timed. Obj makes named objects at
 * local positions, Tri adds a one-triangle mesh whose material is shared by name, and Near
 * compares vectors within 0.01. A few tests instead load a level through Run and look up the
 * objects it created. Sim.errors is checked empty where a component handles missing parts.
 */
using System.Collections.Generic;
using System.Linq;
using SnapAndPlug;
using UnityEngine;
using Xunit;

// The parts scenes and prefabs use (L3-L11), on objects built with the engine stand-in.
public class PartsTests : HostTest
{
	static GameObject Obj(string name, GameObject parent = null, Vector3 pos = default)
	{
		GameObject go = new GameObject(name);
		// The parent is set before the position, so pos is relative to the parent.
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = pos;
		return go;
	}

	/// <summary>
	/// Static, so every part given the same material name gets the same Material instance across
	/// tests.
	/// </summary>
	static readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();

	// A one-triangle mesh rendered with the shared material of that name.
	static MeshRenderer Tri(GameObject level, string material, Vector3 pos, float yaw)
	{
		GameObject go = Obj(material + "Part", level, pos);
		go.transform.localEulerAngles = new Vector3(0, yaw, 0);
		// Local corners are the origin, one unit forward and one unit right; the part's position
		// and yaw move them.
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.forward, Vector3.right }, triangles = new[] { 0, 1, 2 } };
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		if (!materials.TryGetValue(material, out Material mat)) materials[material] = mat = new Material(Shader.Find("Diffuse")) { name = material };
		r.sharedMaterial = mat;
		return r;
	}

	static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);

	[Fact]
	public void LevelFinalizerCombinesTheLevelPerMaterialWithColliders()
	{
		// The hole is moved and turned 90 degrees, yet the expected vertices below ignore that, so
		// the combined mesh is in the hole's local space.
		GameObject hole = Obj("Hole07", null, new Vector3(10, 0, 5));
		hole.transform.eulerAngles = new Vector3(0, 90, 0);
		GameObject level = Obj("Level", hole);
		hole.AddComponent<HoleController>().level = level;
		Tri(level, "Hole", new Vector3(0, 0, 8), 0);
		Tri(level, "Sand", Vector3.zero, 0);
		Tri(level, "Hole", new Vector3(0, 0.5f, 0), 90);
		// The disabled Wall renderer is left out: only Hole and Sand children result.
		Tri(level, "Wall", Vector3.zero, 0).enabled = false;
		LevelFinalizer finalizer = Obj("Finalizer").AddComponent<LevelFinalizer>();
		finalizer.gameObjects = new[] { hole };

		finalizer.FinalizeLevels();
		// One frame passes so the replaced Level object is actually destroyed and compares equal
		// to null.
		Sim.Step();

		Assert.True(level == null);
		Assert.Equal(new[] { "Hole07Hole", "Hole07Sand" }, hole.transform.Cast<Transform>().Select(t => t.name).OrderBy(n => n));
		GameObject holePart = hole.transform.Find("Hole07Hole").gameObject;
		Mesh mesh = holePart.GetComponent<MeshFilter>().sharedMesh;
		// The first three come from the unturned part at (0, 0, 8); turning the second by 90
		// degrees sends forward to (1, 0, 0) and right to (0, 0, -1), each raised by 0.5.
		Vector3[] expected = { new Vector3(0, 0, 8), new Vector3(0, 0, 9), new Vector3(1, 0, 8), new Vector3(0, 0.5f, 0), new Vector3(1, 0.5f, 0), new Vector3(0, 0.5f, -1) };
		Assert.Equal(6, mesh.vertices.Length);
		for (int i = 0; i < 6; i++) Near(expected[i], mesh.vertices[i]);
		// The second triangle's indices follow on from the first, offset by three.
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
		Assert.Equal(("Hole", 8, true), (holePart.renderer.sharedMaterial.name, holePart.layer, holePart.isStatic));
		MeshCollider collider = holePart.GetComponent<MeshCollider>();
		Assert.Same(mesh, collider.sharedMesh);
		// The Hole material gets the Grass physic material, while Sand gets one named Sand.
		Assert.Same(Resources.Load("PhysicMaterials/Grass"), collider.sharedMaterial);
		Assert.Equal("Sand", hole.transform.Find("Hole07Sand").GetComponent<MeshCollider>().sharedMaterial.name);
		Assert.Empty(Sim.errors);
	}

	[Fact]
	public void PromoLevelSwitcherWaitsForSpaceThenShowsEachLevelInTurn()
	{
		GameObject[] levels = { Obj("PromoA"), Obj("PromoB"), Obj("PromoC") };
		levels[1].SetActive(false);
		levels[2].SetActive(false);
		PromoLevelSwitcher switcher = Obj("Promo").AddComponent<PromoLevelSwitcher>();
		switcher.levels = levels;
		// One digit per level, such as "100" when only the first is active.
		string Active() => string.Concat(levels.Select(l => l.activeSelf ? "1" : "0"));

		// Without Space nothing switches, even after 600 frames.
		Sim.Step(600);
		Assert.Equal("100", Active());
		Sim.PressKey(KeyCode.Space);
		// The first switch comes between 235 and 245 frames after Space.
		Sim.Step(235);
		Assert.Equal("100", Active());
		Sim.Step(10);
		Assert.Equal("010", Active());
		// The next follows 240 frames later; the last level then stays shown with no wrap back.
		Sim.Step(240);
		Assert.Equal("001", Active());
		Sim.Step(600);
		Assert.Equal("001", Active());
	}

	[Fact]
	public void PhysicsMotorKeepsTheSpinAboutTheFreeAxis()
	{
		GameObject wheel = Obj("Wheel", null, new Vector3(1, 2, 3));
		PhysicsMotor motor = wheel.AddComponent<PhysicsMotor>();
		motor.targetVelocity = new Vector3(0, 2, 0);
		wheel.AddComponent<SphereCollider>();
		Rigidbody body = wheel.GetComponent<Rigidbody>();

		Sim.Step(30);
		// A spin about X is forced in midway; frozen X and Z rotation leave only the Y target of
		// 2.
		body.angularVelocity = new Vector3(5, 0, 0);
		Sim.Step(30);

		Assert.Equal(RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ, body.constraints);
		Near(new Vector3(0, 2, 0), body.angularVelocity);
		Near(new Vector3(1, 2, 3), wheel.transform.position);
		Assert.Equal(0f, wheel.transform.eulerAngles.x, 2);
		// Yaw has advanced while position and the X angle stayed fixed.
		Assert.InRange(wheel.transform.eulerAngles.y, 100f, 120f);
	}

	[Fact]
	public void HoleControllerPausesResumesAndRemovesItsFlag()
	{
		// Escape pauses the flag's cloth and a second Escape resumes it.
		Run("call GameManager.LoadLevel false", "key Escape");
		InteractiveCloth cloth = Sim.Find("Flag").GetComponent<InteractiveCloth>();
		Assert.False(cloth.enabled);
		Run("key Escape");
		Assert.True(cloth.enabled);

		HoleController hole = Sim.FindAll().Select(g => g.GetComponent<HoleController>()).Single(h => h != null);
		// DestroyFlag disables the cloth at once; the Flag object is gone after the next frame.
		hole.DestroyFlag();
		Assert.False(cloth.enabled);
		Sim.Step();
		Assert.Null(Sim.Find("Flag"));

		// A controller without a flag, only a Pole child, must pause, resume and destroy without
		// errors and keep the Pole.
		HoleController bare = Obj("Bare").AddComponent<HoleController>();
		Obj("Pole", bare.gameObject);
		bare.Pause();
		bare.Resume();
		bare.DestroyFlag();
		Sim.Step();
		Assert.NotNull(Sim.Find("Pole"));
		Assert.Empty(Sim.errors);
	}

	[Fact]
	public void PurchasableProductDescribesOwnsAndAsksTheBillingStandIn()
	{
		var failed = new List<string>();
		System.Action<string> onFailed = failed.Add;
		PurchasableProduct coins = new PurchasableProduct { uniqueId = "ConsumableCoins", type = ProductType.Consumable, value = 500, description = "{0} coins" };
		PurchasableProduct removeAds = GameManager.purchasableProducts["DurableRemoveAds"];

		// The description format "{0} coins" with value 500 gives "500 coins".
		Assert.Equal("500 coins", coins.GetDescription());
		Assert.Equal("Removes the ads from the game.", removeAds.GetDescription());
		// The durable product's ownership follows the GameManager flag; the consumable is never
		// owned.
		GameManager.productRemoveAdsPurchased = true;
		Assert.Equal((true, false, false), (removeAds.IsOwned(), GameManager.purchasableProducts["DurablePremiumHoles"].IsOwned(), coins.IsOwned()));
		GameManager.productRemoveAdsPurchased = false;
		Assert.False(removeAds.IsOwned());

		IAPManager.OnPurchaseFailed += onFailed;
		// Both purchases fail and report their ids in call order, and a failed purchase leaves the
		// product unowned.
		coins.Purchase();
		removeAds.Purchase();
		IAPManager.OnPurchaseFailed -= onFailed;
		Assert.Equal(new[] { "ConsumableCoins", "DurableRemoveAds" }, failed);
		Assert.False(removeAds.IsOwned());
	}

	[Fact]
	public void ButtonPressDetectorHoldsThePressUntilUpOrReset()
	{
		ButtonPressDetector button = Obj("Button").AddComponent<ButtonPressDetector>();

		// SendMessage calls the pointer handlers by name, as input events would.
		button.SendMessage("OnPointerDown");
		Assert.True(button.pressed);
		button.SendMessage("OnPointerUp");
		Assert.False(button.pressed);
		button.SendMessage("OnPointerDown");
		// Reset clears the press even while it is held.
		button.Reset();
		Assert.False(button.pressed);
	}

	[Fact]
	public void SnapFixFindsTheNearestAncestorWithTheComponent()
	{
		GameObject piece = Obj("Piece");
		piece.AddComponent<SnapPiece>();
		// Socket sits under Mount, which sits under Piece.
		GameObject socket = Obj("Socket", Obj("Mount", piece));

		Assert.Same(piece, socket.firstAncestorWithComponent<SnapPiece>());
		// The search starts at the object itself, so Piece finds its own component.
		Assert.Same(piece, piece.firstAncestorWithComponent<SnapPiece>());
		Assert.Same(piece.GetComponent<SnapPiece>(), socket.firstComponentOnAncestor<SnapPiece>());
		// Both searches return null when no ancestor has the component.
		Assert.Null(socket.firstAncestorWithComponent<SnapSocket>());
		Assert.Null(socket.firstComponentOnAncestor<SnapSocket>());
	}

	[Fact]
	public void ReplayCountsStrokesScoreAndDuration()
	{
		Replay replay = new Replay();
		// Frames before Begin don't count: times are measured from Begin.
		Sim.Step(30);
		replay.Begin("Course01Hole01", "", 4);
		ReplayEvent first = new ReplayEvent();
		for (int i = 0; i < 5; i++) {
			// Events come every 60 frames, so the first starts at 1 second and End after six such
			// waits gives a duration of 6.
			Sim.Step(60);
			replay.AddReplayEvent(i == 0 ? first : new ReplayEvent());
		}
		Sim.Step(60);
		replay.End();

		// Five strokes against a par of 4 gives a score of 1.
		Assert.Equal((5, 1), (replay.Stroke, replay.Score));
		Assert.Equal(1f, first.StartTime, 2);
		Assert.Equal(6f, replay.Duration, 2);
	}

	[Fact]
	public void PowerGaugeFillIsClamped()
	{
		Run("call GameManager.LoadLevel false");
		PowerGaugeUGUI gauge = Sim.Find("rectPowerGauge").GetComponent<PowerGaugeUGUI>();

		// Values outside 0 to 1 are clamped, so 1.3 fills fully and -0.2 empties.
		gauge.SetPower(0.4f);
		Assert.Equal(0.4f, gauge.imagePower.fillAmount);
		gauge.SetPower(1.3f);
		Assert.Equal(1f, gauge.imagePower.fillAmount);
		gauge.SetPower(-0.2f);
		Assert.Equal(0f, gauge.imagePower.fillAmount);
	}
}
