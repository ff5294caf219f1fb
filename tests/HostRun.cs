using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the start program as a user does, with typed commands on its input, its own folder of
/// stored values and a fixed seed, and returns what it printed.
/// </summary>
public class HostRun
{
    public readonly string Prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public int Seed = 1;

    public string Send(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", $"Host.dll --seed {Seed} --prefs {Prefs}")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["LANG"] = "en_US.UTF-8";
        using var process = Process.Start(start);
        process.StandardInput.Write(string.Join("\n", commands) + "\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }
}
