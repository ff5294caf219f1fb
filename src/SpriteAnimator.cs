using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays sprite frames on the Image of this object once, forward or reversed, at framerate frames
/// a second, and calls FinishEvent when the last frame has shown.
/// </summary>
public class SpriteAnimator : MonoBehaviour
{
    public Sprite[] frames;
    public float framerate = 20;
    public System.Action FinishEvent;

    private Image image;
    private int currentFrameIndex;
    private bool reverse;
    private float timer;

    /// <summary>
    /// Goes back to the first frame, or to the last when reversed.
    /// </summary>
    public void Reset(bool isReverse)
    {
        reverse = isReverse;
        currentFrameIndex = isReverse ? frames.Length - 1 : 0;
        timer = Time.time;
        ShowFrame();
    }

    public void Play()
    {
        enabled = true;
    }

    void Update()
    {
        if (Time.time - timer < 1.0f / framerate)
        {
            return;
        }
        timer = Time.time;
        int next = currentFrameIndex + (reverse ? -1 : 1);
        if (next < 0 || next >= frames.Length)
        {
            enabled = false;
            if (FinishEvent != null)
            {
                FinishEvent();
            }
            return;
        }
        currentFrameIndex = next;
        ShowFrame();
    }

    void ShowFrame()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
        if (image != null && currentFrameIndex >= 0 && currentFrameIndex < frames.Length)
        {
            image.sprite = frames[currentFrameIndex];
        }
    }
}
