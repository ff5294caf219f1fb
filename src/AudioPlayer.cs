using UnityEngine;

/// <summary>
/// A sound of a scene object, played through an AudioSource on the same object while sound
/// effects are switched on.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
    public AudioClip clip;
    private AudioSource source;

    AudioSource Source
    {
        get
        {
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
                source.clip = clip;
            }
            return source;
        }
    }

    /// <summary>
    /// Plays the clip from its start, over and over when loop is set.
    /// </summary>
    public void Play(bool loop)
    {
        if (!DataModel.Instance.isAudioEffectOn)
        {
            return;
        }
        Source.loop = loop;
        Source.Play();
    }

    /// <summary>
    /// Keeps the clip playing: it starts only if it is not playing already.
    /// </summary>
    public void PlayLoop(bool loop)
    {
        if (!Source.isPlaying)
        {
            Play(loop);
        }
    }

    public void Stop()
    {
        Source.Stop();
    }
}
