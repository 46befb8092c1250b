using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Kitchen.Tests.Jobs
{
	// Runs the game as `dotnet run --project host` does, in a data folder of its own, with a script of host commands;
	// answers what it printed. The game-server stand-in listens on one port, so these runs go one at a time.
	[CollectionDefinition("game runs", DisableParallelization = true)]
	public class GameRunCollection
	{
	}

	public sealed class GameRun : IDisposable
	{
		public readonly string dataFolder = Path.Combine(Path.GetTempPath(), "kitchen-test-" + Guid.NewGuid().ToString("N"));

		public GameRun()
		{
			Directory.CreateDirectory(dataFolder);
		}

		public string run(params string[] commands)
		{
			var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
			{
				WorkingDirectory = dataFolder,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true
			};
			using (var process = Process.Start(start))
			{
				// Stderr is drained in the background while stdout is read; reading one pipe to
				// the end while the other fills can block the game and hang this call.
				var errors = process.StandardError.ReadToEndAsync();
				// The trailing quit makes the host exit once the script is done; closing input
				// marks its end.
				process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
				process.StandardInput.Close();
				var output = process.StandardOutput.ReadToEnd();
				// Waits at most 120000 ms, two minutes.
				Assert.True(process.WaitForExit(120000), "the game did not quit");
				// Stderr goes after stdout, so checks for "Exception" also see errors.
				return output + errors.Result;
			}
		}

		// Starts the game once as a new player, then edits the saved profile (the "response" of PlayerPrefs' AI_KEY).
		public void editSave(Action<JObject> edit)
		{
			run("wait 10");
			var prefsFile = Path.Combine(dataFolder, "data", "persistent", "playerprefs.json");
			var prefs = JObject.Parse(File.ReadAllText(prefsFile));
			// AI_KEY holds the profile as a JSON string inside the JSON file, so it is parsed a
			// second time and written back as one compact string.
			var ai = JObject.Parse((string)prefs["AI_KEY"]);
			edit((JObject)ai["response"]);
			prefs["AI_KEY"] = ai.ToString(Newtonsoft.Json.Formatting.None);
			File.WriteAllText(prefsFile, prefs.ToString());
		}

		// The map progress of a player who has won each of the first levels once, with three stars.
		public static JArray levelsWon(int count)
		{
			var levels = new JArray();
			for (int i = 0; i < count; i++)
				levels.Add(JObject.Parse("{'i':" + i + ",'g':0,'s':3,'w':1}"));
			return levels;
		}

		public void Dispose()
		{
			Directory.Delete(dataFolder, true);
		}
	}
}
