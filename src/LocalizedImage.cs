/*
 * Shows the current language's sprite on a UI Image. It registers in Awake for later updates and
 * pulls the loaded sprite each time it is enabled. It keeps the previous sprite whenever none is
 * available and can resize the Image to the sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedImage : LocalizedBase
{
    private Image img;

    //是否自适应大小
    public bool setNativeSize = true;

    private void Awake()
    {
        img = GetComponent<Image>();
        Localization.Instance.Register(languageId, this);
    }

    public override void SetImage(Sprite sprite)
    {
        if (sprite == null)
            return;
        img.sprite = sprite;
        if (setNativeSize)
        {
            img.SetNativeSize();
        }
    }

    private void OnEnable()
    {
        Sprite spr = Localization.Instance.GetImage(languageId);
        if (spr == null)
            return;
        img.sprite = spr;
        if (setNativeSize)
        {
            img.SetNativeSize();
        }
    }

    private void OnDestroy()
    {
        Localization.Instance.UnRegister(languageId, this);
    }
}
