// Stand-in for Everyplay: recording is supported and ready; the recording state and the sharing
// metadata are kept, and the sharing screen prints the metadata.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Everyplay
{
    static bool recording;
    static readonly Dictionary<string, object> metadata = new Dictionary<string, object>();

    public static event Action<bool> ReadyForRecording { add { value(true); } remove { } }

    public static bool IsSupported() { return true; }
    public static bool IsRecordingSupported() { return true; }
    public static bool IsReadyForRecording() { return true; }
    public static bool IsRecording() { return recording; }

    public static void StartRecording()
    {
        recording = true;
        Debug.Log("Everyplay: recording started");
    }

    public static void StopRecording()
    {
        recording = false;
        Debug.Log("Everyplay: recording stopped");
    }

    public static void SetMetadata(string key, object value)
    {
        metadata[key] = value;
    }

    public static void ShowSharingModal()
    {
        Debug.Log("Everyplay: sharing " + string.Join(", ", metadata.Select(m => m.Key + " " + m.Value)));
    }
}
