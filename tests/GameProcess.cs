// Test harness: runs the start program (Start.dll, built next to this test assembly) as a child process with its
// own fresh save folder, feeds it commands on standard input and returns what it printed on standard output.
using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
	public sealed class GameProcess : IDisposable
	{
		// Kept across runs of one GameProcess, so a test can start the game again on the same save data.
		public string SaveDir { get; } = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

		public GameProcess()
		{
			Directory.CreateDirectory(SaveDir);
		}

		// Runs the game once with these commands (one a line) and returns its standard output.
		public string Run(string commands, int timeoutSeconds = 120)
		{
			var info = new ProcessStartInfo("dotnet")
			{
				WorkingDirectory = SaveDir,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
			};
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Start.dll"));
			info.Environment["UNITY_PERSISTENT_DATA_PATH"] = Path.Combine(SaveDir, "persistent");
			info.Environment["UNITY_TEMP_CACHE_PATH"] = Path.Combine(SaveDir, "cache");
			info.Environment.Remove("UNITY_URL_BASE");
			info.Environment.Remove("GAME_SERVER_PORT");

			using (Process process = Process.Start(info))
			{
				var stdout = process.StandardOutput.ReadToEndAsync();
				var stderr = process.StandardError.ReadToEndAsync();
				process.StandardInput.Write(commands);
				process.StandardInput.Close();
				if (!process.WaitForExit(timeoutSeconds * 1000))
				{
					process.Kill(true);
					process.WaitForExit();
					throw new TimeoutException("the game did not end within " + timeoutSeconds + " s\n" + stdout.Result + "\n" + Tail(stderr.Result));
				}
				process.WaitForExit();
				if (process.ExitCode != 0)
				{
					throw new InvalidOperationException("the game exited with " + process.ExitCode + "\n" + stdout.Result + "\n" + Tail(stderr.Result));
				}
				return stdout.Result;
			}
		}

		private static string Tail(string text) => text.Length <= 4000 ? text : text.Substring(text.Length - 4000);

		public void Dispose()
		{
			try
			{
				Directory.Delete(SaveDir, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
