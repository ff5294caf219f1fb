using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// The start program run as a user runs it, with its own folder of stored values and a fixed
/// seed: commands are typed on its input and what it prints comes back. Disposing it ends its
/// input, so it stores its values and exits; a new Game on the same Prefs is a restart.
/// </summary>
public sealed class Game : IDisposable
{
    public readonly string Prefs;
    readonly Process process;
    int marks;

    public Game(int seed = 1, string prefs = null)
    {
        Prefs = prefs ?? NewPrefs();
        var start = new ProcessStartInfo("dotnet", $"Host.dll --seed {seed} --prefs {Prefs}")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["LANG"] = "en_US.UTF-8";
        process = Process.Start(start);
    }

    /// <summary>Types the commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        string mark = "# done " + ++marks;
        foreach (var command in commands.Append(mark)) process.StandardInput.WriteLine(command);
        var lines = new List<string>();
        string line;
        while ((line = process.StandardOutput.ReadLine()) != null && line != "> " + mark) lines.Add(line);
        return string.Join("\n", lines);
    }

    /// <summary>The board as `show` printed it, by (x, y).</summary>
    public static Dictionary<(int x, int y), string> Cells(string shown)
    {
        var cells = new Dictionary<(int, int), string>();
        foreach (var row in shown.Split('\n').Where(l => l.StartsWith("row ")))
        {
            var tokens = row.Substring(7).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            for (int x = 0; x < tokens.Length; x++) cells[(x, row[4] - '0')] = tokens[x];
        }
        return cells;
    }

    /// <summary>The page's line of what `show` printed, or "".</summary>
    public static string Line(string shown, string page)
    {
        return shown.Split('\n').FirstOrDefault(l => l.StartsWith(page + ": ")) ?? "";
    }

    /// <summary>The value shown as name=value on the page's line, or null.</summary>
    public static string Value(string shown, string page, string name)
    {
        return Line(shown, page).Split(' ').FirstOrDefault(i => i.StartsWith(name + "="))?.Substring(name.Length + 1);
    }

    /// <summary>A new folder of stored values holding the given "key value" pairs.</summary>
    public static string NewPrefs(params string[] values)
    {
        string prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(prefs);
        File.WriteAllLines(Path.Combine(prefs, "playerprefs.txt"), values.Select(v => v.Replace(' ', '\t')));
        return prefs;
    }

    public Dictionary<(int x, int y), string> Board() => Cells(Do("show"));

    public string Shown(string page, string name) => Value(Do("show"), page, name);

    /// <summary>From the title to the first room of a new run with hero 1001, its board closed.</summary>
    public void StartRun()
    {
        Do("wait 1", "click PageStart.startBtn", "click PageHero.startBtn", "wait 4", "click PageUserGuid.Close", "click PageMonstorInfo.OnTouch");
        var empty = Board().First(c => c.Value == "_").Key;
        Do($"tap {empty.x} {empty.y}", "wait 4");
    }

    public void Dispose()
    {
        process.StandardInput.Close();
        process.StandardOutput.ReadToEnd();
        process.WaitForExit();
    }
}
