/*
 * Fades a full-screen black overlay, the child named "fade", between opaque and clear with
 * DOTween, then runs an optional callback when the tween ends. Both fades share the lazily cached
 * RawImage and reset its colour before starting.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class CommonPanel : MonoBehaviour
{
    #region   variable
    private RawImage _fade;
    #endregion
    #region MyRegion
    //背景遮罩控件
    public RawImage fade
    {
        get
        {
            if (_fade == null)
            {
                _fade = transform.Find("fade").GetComponent<RawImage>();
            }
            return _fade;
        }
    }
    #endregion
    #region main method
    // 渐显（黑－->正常）
    public void FadeIn(float timeLen, VoidCallFunc voidCallFunc = null)
    {
        // Stops any running fade without completing it, so that fade's callback never runs and
        // either fade can interrupt the other.
        fade.DOKill();
        fade.enabled = true;
        fade.color = Color.black;
        fade.DOFade(0, timeLen).onComplete = () =>
        {
            // Hidden once clear so it stops drawing over the screen.
            fade.enabled = false;
            if (voidCallFunc != null)
            {
                voidCallFunc();
            }
        };
    }
    // 渐隐（正常－-->黑）
    public void FadeOut(float timeLen, VoidCallFunc voidCallFunc = null)
    {
        fade.DOKill();
        fade.enabled = true;
        fade.color = new Color(0, 0, 0, 0);
        // The overlay stays on once black, so the screen stays covered.
        fade.DOFade(1, timeLen).onComplete = () =>
        {
            if (voidCallFunc != null)
            {
                voidCallFunc();
            }
        };
    }
    #endregion
}
