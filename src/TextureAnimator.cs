/*
 * Plays a texture sequence on a RawImage on the same GameObject. Each Update scales framerate by
 * curve, evaluated at the playback fraction. Once the interval since the last step has passed,
 * DoUpdate advances one frame in the direction of the rate's sign, raises FinishEvent at either
 * end, and then wraps or stops. Play, Pause and Stop only toggle enabled and the frame index,
 * which starts or halts Update.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 播放序列帧动画的脚本
/// 
/// 功能：
/// （1） 支持多个纹理作为动画的帧
/// （2）支持任意帧率
/// 
/// 使用方法：
/// 拖至到对象上，设置纹理数组和帧率
/// 
/// </summary>
public class TextureAnimator : MonoBehaviour
    {

    [SerializeField]
    private Texture[] frames;
    [SerializeField]
    private float framerate = 20;
    [SerializeField]
    private bool ignoreTimeScale = true;
    [SerializeField]
    private bool loop = true;
    /// <summary>
    /// Multiplier applied to framerate, sampled at progress t in [0,1); the default flat curve at 1
    /// keeps a constant rate.
    /// </summary>
    [SerializeField]
    private AnimationCurve curve = new AnimationCurve(new Keyframe(0, 1, 0, 0), new Keyframe(1, 1, 0, 0));
    private float currentFramerate = 20;

    public Texture[] Frames {
        get {
            return this.frames;
        }
        set {
            this.frames = value;
        }
    }

    public float Framerate {
        get {
            return this.framerate;
        }
        set {
            this.framerate = value;
        }
    }

    public bool IgnoreTimeScale {
        get {
            return this.ignoreTimeScale;
        }
        set {
            this.ignoreTimeScale = value;
        }
    }

    public bool Loop {
        get {
            return this.loop;
        }
        set {
            this.loop = value;
        }
    }

    public event System.Action FinishEvent;

    RawImage image;
    int currentFrameIndex;
    float timer;

    public void Reset() {
        // A negative framerate means backwards playback. This reads frames.Length, so frames must
        // be set.
        this.currentFrameIndex = framerate < 0 ? this.frames.Length - 1 : 0;
    }

    public void Play() {
        this.enabled = true;
    }

    public void Pause() {
        this.enabled = false;
    }

    public void Stop() {
        // Only the index is rewound; the image keeps its current texture until the next step.
        this.Pause();
        this.Reset();
    }


    void Start() {
        image = GetComponent<RawImage>();
        // A backwards animation starts from its last frame.
        if (frames != null) {
            Reset();
        }

    }

    void Update() {
        // Without frames the component disables itself and stops ticking.
        if (frames == null || frames.Length == 0) {
            enabled = false;
            return;
        }

        // For example, index 5 of 10 frames gives t = 0.5, so the rate becomes curve(0.5) times
        // framerate.
        float t = (float)this.currentFrameIndex / (float)this.frames.Length;
        currentFramerate = curve.Evaluate(t) * this.framerate;
        // A zero rate holds the current frame.
        if (currentFramerate == 0) {
            return;
        }

        float time = this.ignoreTimeScale ? Time.unscaledTime : Time.time;
        // The absolute value keeps the interval positive for backwards play; a rate of -20 gives
        // 0.05 s.
        float interval = Mathf.Abs(1.0f / currentFramerate);
        // timer holds the time of the last step and begins at 0, so the first step comes as soon
        // as the clock passes one interval.
        if (time - this.timer > interval) {
            this.DoUpdate();
        }
    }

    void DoUpdate() {
        // The step is +1 or -1; a zero rate never reaches this line.
        int nextFrameIndex = this.currentFrameIndex + (int)Mathf.Sign(currentFramerate);
        if (nextFrameIndex < 0 || nextFrameIndex >= this.frames.Length) {
            // The event fires on every pass over an end, including each cycle while looping.
            if (this.FinishEvent != null) {
                this.FinishEvent();
            }

            if (!this.Loop) {
                // The index stays on the last valid frame and playback halts.
                this.currentFrameIndex = Mathf.Clamp(this.currentFrameIndex, 0, this.frames.Length - 1);
                this.enabled = false;
                return;
            }
        }

        // Wraps around, for example -1 + 10 gives 9, and 10 % 10 gives 0.
        this.currentFrameIndex = (nextFrameIndex + this.frames.Length) % this.frames.Length;

        if (image != null) {
            image.texture = this.frames[this.currentFrameIndex];
        }

        // At most one frame advances per Update, so rates above the display frame rate are
        // effectively capped.
        this.timer = this.ignoreTimeScale ? Time.unscaledTime : Time.time;
    }



}
