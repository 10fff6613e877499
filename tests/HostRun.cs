using System;
using System.Diagnostics;
using System.IO;

// Runs the start (Host/) as its own process, as a player would: the scene that it builds, the commands typed in,
// and what it prints back. Each call is a new start of the game; the save folder carries progress between calls.
static class HostRun
{
	public static string NewSaveFolder() => Directory.CreateTempSubdirectory("llama-save-").FullName;

	public static string Run(string saveFolder, params string[] commands)
	{
		var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" --data \"{saveFolder}\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
		};
		using var host = Process.Start(start);
		var errors = host.StandardError.ReadToEndAsync();
		host.StandardInput.Write(string.Join("\n", commands) + "\n");
		host.StandardInput.Close();
		string output = host.StandardOutput.ReadToEnd();
		host.WaitForExit();
		return output;
	}
}
