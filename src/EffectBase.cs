/*
 * Runs a pooled visual effect. Play activates the object, may play its sound, and, when effectLen
 * is positive, sets a timer that calls onComplete and then Back. Back passes the effect to
 * EffectFactory.Back and then stops it, which cancels that timer and deactivates the object. Init
 * clears the callback and reparents by layerType.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectBase : MonoBehaviour {
    public float effectLen;
    public string m_Audio;
    public string extName;
    public EffectLayerType layerType;
    public VoidCallFunc onComplete;
    private Transform oldParent;
    /// <summary>
    /// Id from TimerUtil.SetTimeOut; -1 until the first timed Play.
    /// </summary>
    private int timerId = -1;
    public string path { get; set; }

    public virtual void Back() {
        EffectFactory.Back(this);
        Stop();
    }

    public Vector3 position {
        set {
            transform.position = value;
        }
    }

    public void SetParent(Transform parent) {
        // Only the latest previous parent is kept, so two SetParent calls lose the first.
        oldParent = base.transform.parent;
        base.transform.SetParent(parent);
    }

    public void ReSetParent() {
        transform.SetParent(oldParent);
    }

    public virtual void Stop() {
        // A timer left from this use must not end a later use of the pooled effect.
        TimerUtil.RemoveTimeOut(timerId);
        gameObject.SetActive(false);
    }

    public bool IsPlaying {
        get {
            return gameObject.activeSelf;
        }
    }

    public virtual void Play(bool playAudio = true) {
        // An active object counts as playing, so a repeat Play restarts neither the timer nor the
        // audio.
        if (IsPlaying) {
            return;
        }
        gameObject.SetActive(true);
        // With effectLen zero or less, no timer is set and the effect stays active until Stop or
        // Back.
        if (effectLen > 0) {
            timerId = TimerUtil.SetTimeOut(effectLen, (dt) => {
                if (onComplete != null) {
                    onComplete.Invoke();
                }
                Back();
            });
        }
        if (playAudio) {
            PlayAudio();
        }
    }

    public virtual void PlayAudio() {
        if (!string.IsNullOrEmpty(m_Audio)) {
            AudioManager.PlayEffect(m_Audio, false);
        }
    }

    public virtual void Init() {
        onComplete = null;
        if (layerType == EffectLayerType.Middle) {
            transform.SetParent(App.Instance.effectSceneCache);
        }
        else {
            transform.SetParent(App.Instance.effectTopCache);
        }
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
    }
}
