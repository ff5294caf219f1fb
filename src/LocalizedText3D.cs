using UnityEngine;

/// <summary>
/// Localized text for a TextMesh on the same GameObject.
/// </summary>
public class LocalizedText3D : LocalizedBase
{
    private TextMesh text;

    // Use this for initialization
    void Awake()
    {
        text = GetComponent<TextMesh>();
        Localization.Instance.Register(languageId, this);
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Picks up the current language on enable, because Localization only pushes text to enabled
    /// elements.
    /// </summary>
    private void OnEnable()
    {
        text.text = Localization.Instance.GetText(languageId);
    }

    public override void SetText(string str)
    {
        text.text = str;
    }
}
