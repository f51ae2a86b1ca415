// Runs the player (player.dll next to the test assembly) as a subprocess with a script of commands; returns what it printed.
// Also the scripts and readers the tests share.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

public static class PlayerRun
{
	/// <summary>From the start to player select, then a tap on slot 1 (its profile, or the name popup when it is empty).</summary>
	public const string ToProfile = "wait 3\nclick UI Root/Title/PlayButton\nwait 2\nclick UI Root/PlayerSelect/Profile1\nwait 1\n";
	/// <summary>A new profile "Sam" in slot 1, selected.</summary>
	public const string NewProfile = ToProfile + "type Sam\nclick ProfilePopup/Window/DoneButton\nwait 1\n";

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
			// Both streams are drained before the script is written, so a full output or error
			// pipe cannot stall the player while this method waits on it.
			Task<string> output = p.StandardOutput.ReadToEndAsync();
			Task<string> errors = p.StandardError.ReadToEndAsync();
			// Windows line ends become "\n", and trailing newlines are trimmed so exactly one quit
			// follows the last command. For example, "show\r\n\r\n" is sent as "show\nquit\n".
			p.StandardInput.Write(script.Replace("\r\n", "\n").TrimEnd('\n') + "\nquit\n");
			// Closing input tells the player no more commands will come.
			p.StandardInput.Close();
			// 180000 ms is three minutes. Kill(true) ends the whole process tree, not just the
			// dotnet host.
			if (!p.WaitForExit(180000))
			{
				p.Kill(true);
				throw new TimeoutException("player did not finish: " + script);
			}
			// Error text is always appended after all of standard output, so an order check can
			// never place an error line between two printed lines.
			return output.Result + errors.Result;
		}
	}

	/// <summary>A fresh empty folder for the player's saved data.</summary>
	public static string NewDataDir()
	{
		// The GUID in "N" format is 32 hex digits with no dashes, so every call gets its own
		// folder, even when tests run in parallel.
		string d = Path.Combine(Path.GetTempPath(), "goboots-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(d);
		return d;
	}

	/// <summary>The text after the first `mark`, which must be there.</summary>
	public static string After(string output, string mark)
	{
		int at = output.IndexOf(mark);
		Assert.True(at >= 0, "missing " + mark + " in:\n" + output);
		return output.Substring(at + mark.Length);
	}

	/// <summary>The text between the first `from` and the next `to`, both of which must be there.</summary>
	public static string Between(string output, string from, string to)
	{
		string rest = After(output, from);
		int end = rest.IndexOf(to);
		Assert.True(end >= 0, "missing " + to + " in:\n" + rest);
		return rest.Substring(0, end);
	}

	/// <summary>The last `show`.</summary>
	public static string LastShow(string output)
	{
		// The output must contain a show: LastIndexOf gives -1 otherwise, and Substring then
		// throws.
		return output.Substring(output.LastIndexOf("[show]\n"));
	}

	public static int Count(string text, string part)
	{
		// The part is escaped so it matches literally; "[sound]" and "(Clone)" would otherwise be
		// read as pattern syntax. Matches do not overlap.
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	/// <summary>The profile in slot 1 as the player saved it (PlayerPrefs key profile0: Base64 of the BinaryFormatter UserData), or null.</summary>
	public static UserData Saved(string dataDir)
	{
		// Each line holds three tab-separated fields: the key is the second and the value the
		// third. ReadAllLines throws if the player never wrote the file.
		foreach (string line in File.ReadAllLines(Path.Combine(dataDir, "playerprefs.txt")))
		{
			string[] parts = line.Split('\t');
			if (parts.Length == 3 && parts[1] == "profile0")
				return (UserData)new BinaryFormatter().Deserialize(new MemoryStream(Convert.FromBase64String(parts[2])));
		}
		return null;
	}

	/// <summary>Writes the profile in slot 1 back where Saved reads it, as the player saves it.</summary>
	public static void Save(string dataDir, UserData user)
	{
		MemoryStream stream = new MemoryStream();
		new BinaryFormatter().Serialize(stream, user);
		string prefs = Path.Combine(dataDir, "playerprefs.txt");
		string[] lines = File.ReadAllLines(prefs);
		for (int i = 0; i < lines.Length; i++)
		{
			string[] parts = lines[i].Split('\t');
			// Only an existing profile0 line is replaced, and its first field is kept. With no
			// such line the file is written back unchanged.
			if (parts.Length == 3 && parts[1] == "profile0") lines[i] = parts[0] + "\tprofile0\t" + Convert.ToBase64String(stream.ToArray());
		}
		File.WriteAllLines(prefs, lines);
	}
}
