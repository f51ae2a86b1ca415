// Runs the player (player.dll next to the test assembly) as a subprocess with a script of commands; returns what it printed.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

public static class PlayerRun
{
	public static string Run(string script, string dataDir = null, int seed = 1)
	{
		string dir = Path.GetDirectoryName(typeof(PlayerRun).Assembly.Location);
		if (dataDir == null) dataDir = NewDataDir();
		ProcessStartInfo info = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
			WorkingDirectory = dir,
		};
		info.ArgumentList.Add(Path.Combine(dir, "player.dll"));
		info.ArgumentList.Add("--data");
		info.ArgumentList.Add(dataDir);
		info.ArgumentList.Add("--seed");
		info.ArgumentList.Add(seed.ToString());
		using (Process p = Process.Start(info))
		{
			Task<string> output = p.StandardOutput.ReadToEndAsync();
			Task<string> errors = p.StandardError.ReadToEndAsync();
			p.StandardInput.Write(script.Replace("\r\n", "\n").TrimEnd('\n') + "\nquit\n");
			p.StandardInput.Close();
			if (!p.WaitForExit(180000))
			{
				p.Kill(true);
				throw new TimeoutException("player did not finish: " + script);
			}
			return output.Result + errors.Result;
		}
	}

	/// <summary>A fresh empty folder for the player's saved data.</summary>
	public static string NewDataDir()
	{
		string d = Path.Combine(Path.GetTempPath(), "goboots-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(d);
		return d;
	}
}
