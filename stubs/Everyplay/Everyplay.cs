// Stand-in for the Everyplay video recording SDK: Everyplay, which records gameplay and opens its sharing screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

/// <summary>
/// Supported and ready for recording from the start, so ReadyForRecording never needs to fire.
/// Start and stop raise RecordingStarted / RecordingStopped; pause and resume only work on a
/// running recording. The sharing screen is closed by the user at once (WasClosed).
/// </summary>
public static class Everyplay {

    public static event Action<bool> ReadyForRecording;
    public static event Action RecordingStarted;
    public static event Action RecordingStopped;
    public static event Action WasClosed;

    private static bool s_recording;
    private static bool s_paused;

    public static void SetDisableSingleCoreDevices(bool disable) {
        // The stand-in's device is never single core.
    }

    public static bool IsSupported() {
        return true;
    }

    public static bool IsReadyForRecording() {
        return true;
    }

    public static bool IsRecording() {
        return s_recording;
    }

    public static bool IsPaused() {
        return s_paused;
    }

    public static void StartRecording() {
        if (s_recording) {
            return;
        }
        s_recording = true;
        s_paused = false;
        Console.WriteLine("[everyplay] recording started");
        if (RecordingStarted != null) {
            RecordingStarted();
        }
    }

    public static void StopRecording() {
        if (!s_recording) {
            return;
        }
        s_recording = false;
        s_paused = false;
        Console.WriteLine("[everyplay] recording stopped");
        if (RecordingStopped != null) {
            RecordingStopped();
        }
    }

    public static void PauseRecording() {
        if (s_recording && !s_paused) {
            s_paused = true;
            Console.WriteLine("[everyplay] recording paused");
        }
    }

    public static void ResumeRecording() {
        if (s_recording && s_paused) {
            s_paused = false;
            Console.WriteLine("[everyplay] recording resumed");
        }
    }

    public static void SetMetadata(Dictionary<string, object> data) {
        Console.WriteLine("[everyplay] metadata " + string.Join(", ", data.Select(pair => pair.Key + "=" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture))));
    }

    public static void ShowSharingModal() {
        Console.WriteLine("[everyplay] sharing screen");
        if (WasClosed != null) {
            WasClosed();
        }
    }
}
