using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Script to display logs right on the device's screen
/// without having to access the console.
/// Keeps a running record of Log() output.
/// </summary>
public class DebugLog : MonoBehaviour
{
    private const int kMaxLogSize = 16382; // max output text size - if longer, we discard early records

    private string logText = "";
    private static DebugLog _instance = null;

    public static DebugLog Instance
    {
        get { return _instance; }
    }

    // When false, nothing is logged and the on-screen display is hidden.
    public bool UIEnabled = true;

    public GUISkin fb_GUISkin;

    // Set this scroll view to the bottom when we set our text, which is
    // treated as a very large y value.
    private Vector2 scrollViewVector = Vector2.zero;

    /// <summary>
    /// Messages are dropped entirely when UIEnabled is false, including the console print.
    /// </summary>
    public void Log(string s)
    {
        if (!UIEnabled)
        {
            return;
        }
        print(s);

        logText += s + "\n";

        // Make sure this doesn't get too large.
        while (logText.Length > kMaxLogSize)
        {
            // Only whole lines are trimmed, oldest first. A single message longer than the cap
            // removes itself along with everything else.
            int newlineIndex = logText.IndexOf("\n");
            logText = logText.Substring(newlineIndex + 1);
        }
        scrollViewVector.y = int.MaxValue;
    }

    void GUIDisplayLog()
    {
        scrollViewVector = GUILayout.BeginScrollView(scrollViewVector);
        GUILayout.Label(logText);
        GUILayout.EndScrollView();
    }

    void OnGUI()
    {
        if (!UIEnabled)
        {
            return;
        }
        GUI.skin = fb_GUISkin;

        Rect safeArea;
        // Portrait mode uses the bottom half and landscape the right half. At 1080x1920 the area
        // is (0, 960, 1080, 960).
        if(Screen.width < Screen.height)
        {
            safeArea = new Rect(0, Screen.height*.5f, Screen.width, Screen.height*.5f);
        }
        else
        {
            safeArea = new Rect(Screen.width*.5f, 0, Screen.width*.5f, Screen.height);
        }

        GUILayout.BeginArea(safeArea);
        GUIDisplayLog();
        GUILayout.EndArea();
    }

    // Use this for initialization
    void Awake()
    {
        // The last instance to wake wins. Instance stays null until an Awake has run.
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
