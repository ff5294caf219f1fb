using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base for localized components; subclasses override only the setter they support.
/// </summary>
public class LocalizedBase : MonoBehaviour
{
    public string languageId;

    public virtual void SetText(string str)
    {
    }

    public virtual void SetImage(Sprite sprite)
    {
    }

    /// <summary>
    /// Unregisters this element only; others sharing its id stay registered.
    /// </summary>
    private void OnDestroy()
    {
        Localization.Instance.UnRegister(languageId, this);
    }
}
