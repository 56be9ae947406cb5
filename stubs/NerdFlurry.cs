// Stand-in for the NerdFlurry plugin of the Flurry analytics service: prints each call and keeps
// the logged events.
using System;
using System.Collections.Generic;

public class NerdFlurry
{
    private static readonly List<(string Name, Dictionary<string, string> Parameters, bool Timed)> events =
        new List<(string Name, Dictionary<string, string> Parameters, bool Timed)>();

    public static IReadOnlyList<(string Name, Dictionary<string, string> Parameters, bool Timed)> Events { get { return events; } }

    /// <summary>
    /// The API key is ignored and nothing is sent to the Flurry service; only a line is printed.
    /// </summary>
    public void StartSession(string apiKey)
    {
        Console.WriteLine("[Flurry] Session started");
    }

    public void EndSession()
    {
        Console.WriteLine("[Flurry] Session ended");
    }

    public void LogEvent(string name, Dictionary<string, string> parameters, bool timed)
    {
        var copy = new Dictionary<string, string>(parameters);
        events.Add((name, copy, timed));
        var pairs = new List<string>();
        foreach (KeyValuePair<string, string> p in copy)
            pairs.Add(p.Key + "=" + p.Value);
        Console.WriteLine("[Flurry] " + name + (timed ? " (timed)" : "") + " {" + string.Join(", ", pairs) + "}");
    }

    public void EndTimedEvent(string name)
    {
        Console.WriteLine("[Flurry] " + name + " ended");
    }
}
