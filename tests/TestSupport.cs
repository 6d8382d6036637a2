using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scenes and the game's state are static, as in Unity: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host's Menu scene on a fresh data folder, and types commands into it as a user would.
/// </summary>
public abstract class HostTest : IDisposable
{
	protected HostTest()
	{
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "minigolf-tests", Guid.NewGuid().ToString("N"));
		Sim.Reset();
		// The game's state is static, as in Unity: each test begins as a fresh start would.
		StorageManager.Load();
		GameManager.gameMode = GameMode.Tournament;
		GameManager.viewMode = ViewMode.FirstPerson;
		GameManager.numberOfPlayers = 1;
		GameManager.controlSensitivity = 0.5f;
		GameManager.productRemoveAdsPurchased = GameManager.productPremiumHolesPurchased = false;
		GA.API.Design.events.Clear();
		SoundManager.playedClips.Clear();
		Program.Setup();
	}

	/// <summary>Runs each command (each followed by a frame) and returns all they printed.</summary>
	protected static string Run(params string[] lines)
	{
		return string.Join("\n", lines.Select(Program.Execute));
	}

	public void Dispose()
	{
		if (Directory.Exists(Application.persistentDataPath)) {
			Directory.Delete(Application.persistentDataPath, true);
		}
	}
}
