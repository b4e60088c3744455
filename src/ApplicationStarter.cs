using System.Diagnostics;

/// <summary>
/// Starts another program, as the launcher does to restart itself.
/// </summary>
public static class ApplicationStarter
{
    public static void StartApplication(string path, string arguments)
    {
        Process.Start(new ProcessStartInfo(path, arguments) { UseShellExecute = false }).Dispose();
    }
}
