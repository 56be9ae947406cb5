using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// A player at the game: each start runs example/ as its own process on a data folder of the
/// test's own, types the commands and gives back what it printed.
/// </summary>
public sealed class Game
{
	public readonly string Data = Directory.CreateTempSubdirectory("game-test").FullName;
	public string Output { get; private set; }

	public Game(AccountStorableData account = null, params string[] prefs)
	{
		if (account != null)
			Save = account;
		if (prefs.Length > 0)
			File.WriteAllLines(Path.Combine(Data, "prefs.txt"), prefs);
	}

	/// <summary>Starts the game, types the lines, and returns the output after the start.</summary>
	public string Play(string commands, int seed = 1)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		start.Environment["PERSISTENT_DATA_PATH"] = Data;
		start.Environment["RANDOM_SEED"] = seed.ToString();
		using (Process process = Process.Start(start))
		{
			process.StandardInput.Write(commands.Replace(";", "\n"));
			process.StandardInput.Close();
			Output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
		}
		return Output;
	}

	/// <summary>The lines of the output that start with the prefix, without it.</summary>
	public string[] All(string prefix)
	{
		return Output.Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length).TrimEnd('\r')).ToArray();
	}

	/// <summary>The last line of the output that starts with the prefix, without it; null if none.</summary>
	public string Last(string prefix) { return All(prefix).LastOrDefault(); }

	/// <summary>The account numbers of the last "show".</summary>
	public int Account(string name)
	{
		string line = Last("coins ");
		Dictionary<string, int> values = ("coins " + line).Split(", ").Select(p => p.Split(' ')).ToDictionary(p => p[0], p => int.Parse(p[1]));
		return values[name];
	}

	/// <summary>The text of the last shown label of that name, or null if it was not shown.</summary>
	public string Label(string name) { return Last("label " + name + ": "); }

	public string[] Open { get { return (Last("open: ") ?? "").Split(", "); } }

	public Dictionary<string, string> Prefs
	{
		get { return File.ReadAllLines(Path.Combine(Data, "prefs.txt")).ToDictionary(l => l.Split('=')[0], l => l.Substring(l.IndexOf('=') + 1)); }
	}

	/// <summary>The account's save file, as Account writes and reads it.</summary>
	public AccountStorableData Save
	{
		get
		{
			using (FileStream file = File.OpenRead(Path.Combine(Data, "savegoat.ass")))
				return (AccountStorableData)new BinaryFormatter().Deserialize(file);
		}
		set
		{
			using (FileStream file = File.Create(Path.Combine(Data, "savegoat.ass")))
				new BinaryFormatter().Serialize(file, value);
		}
	}
}
