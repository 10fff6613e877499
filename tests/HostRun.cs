using System;
using System.Diagnostics;
using System.IO;

// Runs the start (Host/) as its own process, as a player would: the scene that it builds, the commands typed in,
// and what it prints back. Each call is a new start of the game; the save folder carries progress between calls.
static class HostRun
{
	public static string NewSaveFolder() => Directory.CreateTempSubdirectory("llama-save-").FullName;

	/// <summary>A save folder holding the given save file (JSON, as cSaveDataManager writes it).</summary>
	public static string SaveFolder(string save)
	{
		string folder = NewSaveFolder();
		File.WriteAllText(Path.Combine(folder, "savegame.json"), save);
		return folder;
	}

	/// <summary>A player who has done every tutorial.</summary>
	public const string kTutorialsDone = "{\"cSaveDataComponent_Player\":{\"m_CompletedTutorials\":[0,1,2,3,4,5]}}";

	/// <summary>Builds the Host's scene once in this process, for the rule tests, with the save folder of SaveDataTests.</summary>
	public static cMasterManager InProcessScene()
	{
		// Program.Start reads Player.PersistentDataPath, which SaveDataTests sets, so
		// SaveDataTests is initialized before the scene is built.
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(SaveDataTests).TypeHandle);
		// The scene is built once per process and later calls reuse it, so state carries from test
		// to test; NewRuleTest puts back what the tests change.
		if (cMasterManager.GetInstance() == null) Program.Start(UnityEngine.Player.PersistentDataPath);
		return cMasterManager.GetInstance();
	}

	/// <summary>The seed of every start's Random, so that each run plays the same way every time.</summary>
	public const int kSeed = 1;

	/// <summary>The start of each rule test: the scene of this process with its Random seeded, and the save values that the
	/// tests change as a new player has them: no weapon bought or free, the first llama alone unlocked and equipped.</summary>
	public static void NewRuleTest()
	{
		var master = InProcessScene();
		// Seeded again before each test, so a test does not depend on how many draws earlier tests
		// made.
		UnityEngine.Random.InitState(kSeed);
		var save = cSaveDataComponent_Player.GetInstance().GetSaveData();
		save.m_WeaponTimers.Clear();
		save.m_FreeWeapons.Clear();
		save.SetPlayerSetting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_IS_RANDOM, false);
		save.m_UnlockedCharacters = new System.Collections.Generic.HashSet<int> { (int)cCharacterType.eCharacters.LLAMA };
		master.m_CharacterManager.EquipCharacter(cCharacterType.eCharacters.LLAMA);
	}

	public static string Run(string saveFolder, params string[] commands)
	{
		// The Host gets the same seed as the in-process Random, so both play alike.
		var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" --data \"{saveFolder}\" --seed {kSeed}")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		using var host = Process.Start(start);
		// Standard error is drained in the background while input is written and output is read,
		// so a full error pipe cannot stall the host.
		var errors = host.StandardError.ReadToEndAsync();
		host.StandardInput.Write(string.Join("\n", commands) + "\n");
		// Closing input ends the command list. Without it the host waits for more and ReadToEnd
		// never returns.
		host.StandardInput.Close();
		string output = host.StandardOutput.ReadToEnd();
		host.WaitForExit();
		return output;
	}
}
