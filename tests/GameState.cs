using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests that run the game's code in this process share its static state (the config tables,
/// which are read once, Story.curStory, DataModel and PlayerPrefs), so they run one at a time.
/// </summary>
[CollectionDefinition("Game state", DisableParallelization = true)]
public class GameState
{
    static bool loaded;

    /// <summary>Reads every config table once, as App does at start, with stored values in a new folder.</summary>
    public static void Load()
    {
        if (loaded) return;
        loaded = true;
        PlayerPrefs.Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        App.ReadConfigs();
    }
}
