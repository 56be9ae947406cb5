// The host: loads scene 0, runs frames of 1/50 s and reads typed commands from standard input or
// from the file given as the argument (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Length of one frame in seconds. Run turns a wait into a whole number of these frames.
	/// </summary>
	const float FRAME = 0.02f;

	public static void Main(string[] args)
	{
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		Engine.LoadScene(Scene0.Build);
		Engine.Frame(FRAME);

		string line;
		while ((line = input.ReadLine()) != null)
		{
			// Splits on whitespace but keeps a double-quoted run as one word and strips its
			// quotes, so send "Main Screen" X gives send, Main Screen and X.
			string[] words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
			// Blank lines and lines whose first word starts with # are skipped without an echo.
			if (words.Length > 0 && !words[0].StartsWith("#"))
			{
				Console.WriteLine("> " + line.Trim());
				Execute(words);
			}
		}
		Application.Quit();
	}

	static void Run(float seconds)
	{
		// Rounds to the nearest frame count. Wait 1 runs 50 frames, while wait 0.01 gives 0.5,
		// which Math.Round takes to the even 0, so no frame runs. A negative wait runs none
		// either.
		for (int i = (int)Math.Round(seconds / FRAME); i > 0; i--)
			Engine.Frame(FRAME);
	}

	static void Execute(string[] words)
	{
		// A command without a second word gets an empty argument.
		string arg = words.Length > 1 ? words[1] : "";
		// Looked up for every command, though only swipe and tap use it.
		GameObject slide = GameObject.Find("SlidePanel");
		switch (words[0])
		{
			case "wait":
				Run(float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "send":
				Send(words);
				break;
			case "swipe":
				Vector2[] drags = { new Vector2(-200, 0), new Vector2(200, 0), new Vector2(0, 200), new Vector2(0, -200) };
				// The index of the direction name picks the drag at the same index, so left sends
				// (-200, 0) and up sends (0, 200). Both arrays must keep the same order.
				int direction = Array.IndexOf(new[] { "left", "right", "up", "down" }, arg);
				// The drag start comes first, then one drag by the whole offset; no end of drag is
				// sent.
				slide.SendMessage("OnDragStart");
				slide.SendMessage("OnDrag", drags[direction]);
				break;
			case "tap":
				slide.SendMessage("OnClick");
				break;
			case "select":
				// Takes the first object in Engine.Objects that has a UICenterOnChild and centres
				// it on the child named by the argument. In Scene0 that is the Characters panel
				// with children 0 to 8.
				UICenterOnChild carousel = Engine.Objects.Select(o => o.GetComponent<UICenterOnChild>()).First(c => c != null);
				carousel.CenterOn(carousel.transform.Find(arg));
				break;
			case "key":
				// Whatever the argument, this releases Escape, then runs one frame.
				Input.ReleaseKey(KeyCode.Escape);
				Run(FRAME);
				break;
			case "pause":
			case "resume":
				Engine.ApplicationPause(words[0] == "pause");
				break;
			case "show":
				Show();
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine("Unknown command: " + words[0]);
				break;
		}
	}

	/// <summary>send OBJECT MESSAGE [ARG]: ARG is a number, or the name of an object passed as the button.</summary>
	static void Send(string[] words)
	{
		GameObject target = GameObject.Find(words[1]);
		if (target == null)
		{
			Console.WriteLine("No active object " + words[1]);
			return;
		}
		object value = null;
		double number;
		// A fourth word that parses as an invariant-culture number is passed as a double.
		// Otherwise the active object of that name is passed, or null if none is found.
		if (words.Length > 3)
			value = double.TryParse(words[3], NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : GameObject.Find(words[3]);
		// With only three words the message goes with a null value.
		target.SendMessage(words[2], value);
	}

	static void Show()
	{
		GameObject main = GameObject.Find("Main Screen");
		// Lists the active direct children of Main Screen, which shows which of the screens Scene0
		// builds inactive are open.
		Console.WriteLine("open: " + string.Join(", ", main.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)));
		// Every UILabel on an object active in the hierarchy is printed with its text.
		foreach (UILabel label in Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<UILabel>()).Where(l => l != null))
			Console.WriteLine("label " + label.name + ": " + label.text);
		Console.WriteLine("coins " + Account.Coins + ", best " + Account.HighScore + ", hearts " + Account.Hearts + ", headstarts " + Account.Headstarts
			+ ", protections " + Account.Protections + ", mission " + Account.MissionStep);
	}
}
