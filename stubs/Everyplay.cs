// Stand-in for the Everyplay screen recorder: recording is always supported; the state and the
// metadata are kept, and the sharing modal prints.
using System;
using System.Collections.Generic;

public static class Everyplay
{
    private static readonly Dictionary<string, object> metadata = new Dictionary<string, object>();
    private static bool recording;

    public static IReadOnlyDictionary<string, object> Metadata { get { return metadata; } }

    // The recorder is ready from the start, so this never fires.
    public static event Action<bool> ReadyForRecording
    {
        add { }
        remove { }
    }

    public static void SetMaxRecordingMinutesLength(int minutes)
    {
    }

    public static bool IsRecordingSupported()
    {
        return true;
    }

    public static bool IsRecording()
    {
        return recording;
    }

    public static void StartRecording()
    {
        recording = true;
        Console.WriteLine("[Everyplay] Recording started");
    }

    public static void StopRecording()
    {
        recording = false;
        Console.WriteLine("[Everyplay] Recording stopped");
    }

    public static void SetMetadata(string key, object value)
    {
        metadata[key] = value;
    }

    public static void ShowSharingModal()
    {
        Console.WriteLine("[Everyplay] Sharing modal shown");
    }
}
