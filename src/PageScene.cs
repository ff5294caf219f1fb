/*
 * Runs the zoom transitions of the scene page by tweening this page's own transform scale. OnInit
 * publishes the singleton and copies the shared textures into ViewCell's static fields. The
 * IPreInit coroutine must then run before OnRoomBegin or GetViewCell, because those walk the cells
 * array it fills. Entering a room zooms from startScale, first slowly and then quickly, to full
 * size with touch disabled until the end. Leaving a room zooms past full size while the shared
 * fade image darkens to opaque.
 */
using System.Collections;
using TableConfig;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PageScene : Page
{
    /// <summary>
    /// Null until OnInit runs; a later OnInit on another instance overwrites it.
    /// </summary>
    static PageScene _ins;
    public static PageScene Instance { get { return _ins; } }
    public Transform doorPos;
    public Transform cellsRoot;
    ViewCell[] cells;
    public Texture topCannotOpen;
    public Texture topCanOpen;
    public Texture skillBG;
    public AnimationCurve NextRoomScaleCurve;
    public AnimationCurve NextRoomFadeCurve;
    public Texture[] numberTexture;
    public float startScale = 0.6f;
    public float fadeTimeLen = 0.5f;

    public float slowyScaleTimeLen = 2;
    public float slowyScaleTo = 0.85f;
    public Ease slowyScaleEase = Ease.Linear;
    public float fastScaleTimeLen = 1f;
    public Ease fastScaleEase = Ease.InOutSine;
    bool _IsPreInitFinished = false;
    public bool IsPreInitFinished { get { return _IsPreInitFinished; } }

    public float nextRoomTime = 2f;
    public float nextRoomScaleTo = 1.5f;
    public override void OnInit()
    {
        base.OnInit();
        _ins = this;
        // These are static fields, so every ViewCell reads the same textures.
        ViewCell.topCanOpen = topCanOpen;
        ViewCell.topCannotOpen = topCannotOpen;
        ViewCell.numberTexture = numberTexture;
    }
    public IEnumerator IPreInit()
    {
        _IsPreInitFinished = false;
        // cells stays null until this runs; OnRoomBegin and GetViewCell would throw on it before
        // then.
        cells = cellsRoot.GetComponentsInChildren<ViewCell>();
        foreach (var cell in cells)
        {
            // Waits one fixed step before each Init, so N cells take N fixed steps to finish.
            yield return new WaitForFixedUpdate();
            cell.Init();
        }
        _IsPreInitFinished = true;
    }
    public override void OnOpen()
    {
        base.OnOpen();
        App.Instance.pageGame.Open();
    }

    public override void OnClose()
    {
        App.Instance.pageGame.Close();
    }

    public void OnRoomBegin()
    {
        foreach (var item in cells)
        {
            item.Reset();
        }
        App.Instance.DisableTouch();
        App.Instance.commonPanel.FadeIn(fadeTimeLen, null);
        // Stops any running scale tween so two tweens don't both write localScale.
        transform.DOKill();
        transform.localScale = Vector3.one * startScale;
        // With the defaults the scale goes 0.6→0.85 over 2s linear, then 0.85→1 over 1s InOutSine,
        // so touch stays off for about 3s.
        var tweener = transform.DOScale(slowyScaleTo, slowyScaleTimeLen);
        tweener.SetEase(slowyScaleEase);
        tweener.onComplete = () =>
        {
            var t = transform.DOScale(1.0f, fastScaleTimeLen);
            t.SetEase(fastScaleEase);
            t.onComplete = () => 
            {
                App.Instance.EnableTouch();
                App.Instance.pageGame.EnableWarring();
                // The monster tip appears only after the zoom ends and touch is back on.
                if (Story.curStory.room.needShowTipsMonstor != null)
                {
                    App.Instance.pageMonstorInfo.Show(Story.curStory.room.needShowTipsMonstor);
                }
            };
        };
    }
    static TweenCallback xv = null;
    public void OnNextRoom()
    {
        App.Instance.pageGame.DisableWarring();
        AudioManager.PlayEffect("music/UI_Stairs", false);
        var fade = App.Instance.commonPanel.fade;
        // Resets the scale to 1 and makes the fade transparent black so the transition starts from
        // rest; unlike OnRoomBegin, it kills no earlier tween.
        transform.localScale = Vector3.one;
        fade.color = new Color(0, 0, 0, 0);
        fade.enabled = true;
        // Both tweens last nextRoomTime (2s by default): scale goes to 1.5 while alpha goes to 1,
        // each shaped by its own curve.
        var tweener = transform.DOScale(nextRoomScaleTo, nextRoomTime);
        tweener.SetEase(NextRoomScaleCurve);

        var tweenerFade = fade.DOFade(1f, nextRoomTime);
        tweenerFade.SetEase(NextRoomFadeCurve);
    }

    /// <summary>
    /// Linear search on idx; returns the first match, or null if none matches.
    /// </summary>
    public ViewCell GetViewCell(Cell cell)
    {
        foreach (var c in cells)
        {
            if (c.idx == cell.idx)
                return c;
        }
        return null;
    }


}
