using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays music and sound effects loaded from Resources: music only while
/// DataModel.isAudioMusicOn, effects only while isAudioEffectOn.
/// </summary>
public static class AudioManager
{
    static GameObject root;
    static AudioSource music;
    static Dictionary<string, AudioSource> effects = new Dictionary<string, AudioSource>();

    static AudioSource NewSource(string name, string path)
    {
        if (root == null)
        {
            root = new GameObject("AudioManager");
        }
        GameObject go = new GameObject(name);
        go.transform.SetParent(root.transform);
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>(path);
        return source;
    }

    /// <summary>
    /// Music is always set, so switching it on later plays the latest one.
    /// </summary>
    public static void PlayBGM(string path, bool loop = true)
    {
        if (music == null)
        {
            music = NewSource("BGM", path);
        }
        music.clip = Resources.Load<AudioClip>(path);
        music.loop = loop;
        music.Stop();
        OnSwitchChange();
    }

    public static void PlayEffect(string path, bool loop = false)
    {
        if (!DataModel.Instance.isAudioEffectOn)
        {
            return;
        }
        AudioSource source;
        if (!effects.TryGetValue(path, out source))
        {
            source = NewSource(path, path);
            effects.Add(path, source);
        }
        source.loop = loop;
        source.Play();
    }

    public static void StopEffect(string path)
    {
        AudioSource source;
        if (effects.TryGetValue(path, out source))
        {
            source.Stop();
        }
    }

    /// <summary>
    /// Applies the switches as they now are: music stops or resumes, and effects stop when
    /// switched off.
    /// </summary>
    public static void OnSwitchChange()
    {
        if (music != null)
        {
            if (!DataModel.Instance.isAudioMusicOn)
            {
                music.Stop();
            }
            else if (!music.isPlaying)
            {
                music.Play();
            }
        }
        if (!DataModel.Instance.isAudioEffectOn)
        {
            foreach (AudioSource source in effects.Values)
            {
                source.Stop();
            }
        }
    }
}
