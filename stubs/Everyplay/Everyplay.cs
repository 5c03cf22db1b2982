// Stand-in for the Everyplay video recording service: plain; recording isn't supported here, so it records nothing.
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
    public static bool IsRecordingSupported() { return false; }
    public static bool IsRecording() { return false; }
    public static void StartRecording() { }
    public static void StopRecording() { }
    public static void SetMetadata(Dictionary<string, object> data) { }
    public static void PlayLastRecording() { Debug.Log("Everyplay: no recording to play"); }
}
