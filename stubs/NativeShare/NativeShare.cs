// Stand-in for the NativeShare plugin: NativeShare, which opens the device's share sheet.
using System;

public static class NativeShare {

    public static void Share(string body, string filePath, string url, string subject) {
        Console.WriteLine("[share] text=" + OneLine(body) + " file=" + filePath + " link=" + url);
    }

    private static string OneLine(string text) {
        return (text ?? string.Empty).Replace("\r", "").Replace("\n", "\\n");
    }
}
