using System.Diagnostics;

namespace AviatorAutoBet
{
    /// <summary>
    /// Process.Kill(bool), which net48 lacks: with true it ends the processes that the process
    /// started, and theirs, before the process itself.
    /// </summary>
    public static class ProcessExtensions
    {
        public static void Kill(this Process process, bool entireProcessTree)
        {
            if (entireProcessTree)
            {
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    Process.Start(new ProcessStartInfo("taskkill", $"/T /F /PID {process.Id}") { CreateNoWindow = true, UseShellExecute = false })!.WaitForExit();
                    return;
                }
                // Elsewhere the parent of each process is the fourth field of /proc/<pid>/stat,
                // after the name in parentheses.
                foreach (var stat in Directory.GetDirectories("/proc").Select(d => Path.Combine(d, "stat")))
                {
                    try
                    {
                        var text = File.ReadAllText(stat);
                        var fields = text.Substring(text.LastIndexOf(')') + 2).Split(' ');
                        if (fields[1] == process.Id.ToString())
                        {
                            Process.GetProcessById(int.Parse(Path.GetFileName(Path.GetDirectoryName(stat)))).Kill(true);
                        }
                    }
                    catch (Exception)
                    {
                        // Not a process, or it ended meanwhile.
                    }
                }
            }
            process.Kill();
        }
    }
}
