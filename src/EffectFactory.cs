/*
 * Pools two kinds of visual objects: RawImage icons in one shared stack, and effect prefabs queued
 * per asset path. CreateIcon and Create take from a pool or build new objects, while BackIcon and
 * Back return them. MoveIcon tweens an icon with DOTween and holds the story's round lock until
 * the move ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class EffectFactory
{
    private static List<RawImage> iconList = new List<RawImage>();

    public static RawImage CreateIcon(string path)
    {
        RawImage icon = null;
        if (iconList.Count > 0)
        {
            icon = iconList[iconList.Count - 1];
            iconList.RemoveAt(iconList.Count - 1);
        }
        else // new
        {
            GameObject ui = new GameObject("tempSprite");
            RectTransform rect = ui.AddComponent<RectTransform>();
            icon = ui.AddComponent<RawImage>();
            // New icons live under the effect scene cache, unscaled and unrotated, and never catch
            // raycasts.
            icon.transform.SetParent(App.Instance.effectSceneCache);
            icon.transform.localScale = Vector3.one;
            icon.transform.localRotation = Quaternion.identity;
            icon.raycastTarget = false;

            rect.sizeDelta = new Vector2(88.4f, 88.4f);  // icon default size
        }
        // Texture and colour are set on every call because a pooled icon still carries its
        // previous image and tint.
        icon.texture = AssetLoader.GetTexture(path);
        icon.color = Color.white;
        icon.gameObject.SetActive(true);
        return icon;
    }

    public static void BackIcon(RawImage image)
    {
        image.gameObject.SetActive(false);
        iconList.Add((image));
    }

    public static RawImage MoveIcon(string path, Vector3 from, Vector3 to, float dt, VoidCallFunc onComplete = null)
    {
        RawImage icon = CreateIcon(path);
        icon.transform.position = from;

        // The round lock is held for the tween's dt seconds; on completion the icon goes back to
        // the pool and the lock is released before onComplete runs.
        Story.curStory.LockRound();
        icon.transform.DOMove(to, dt, false).onComplete = () =>
        {
            BackIcon(icon);
            Story.curStory.UnLockRound();
            onComplete?.Invoke();
        };
        return icon;
    }

    static Dictionary<string, List<EffectBase>> effectList = new Dictionary<string, List<EffectBase>>();
    public static EffectBase Create(string path)
    {
        EffectBase effectBase = null;
        if (effectList.ContainsKey(path))
        {
            var list = effectList[path];
            if (list.Count > 0)
            {
                // Effects of one path are reused oldest first.
                effectBase = list[0];
                list.RemoveAt(0);
            }
        }
        if (effectBase == null)
        {
            effectBase = AssetLoader.LoadEffect(path);
            // The path is recorded so Back can file the effect under the right list.
            effectBase.path = path;
        }
        effectBase.Init();
        // Handed out inactive after Init, for the caller to activate.
        effectBase.gameObject.SetActive(false);
        return effectBase;
    }

    public static void Back(EffectBase effect)
    {
        if (effectList.ContainsKey(effect.path))
        {
            if (effectList[effect.path].Contains(effect))
            {
                // An effect already in its pool is ignored, so returning it twice neither
                // duplicates it nor stops it again.
                return;
            }
            effectList[effect.path].Add(effect);
        }
        else
        {
            List<EffectBase> list = new List<EffectBase>();
            list.Add(effect);
            effectList.Add(effect.path, list);
        }
        effect.Stop();
    }
}
