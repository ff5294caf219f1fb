/*
 * Keeps a UI Text in the current language: it registers in Awake for pushed updates and refreshes
 * from GetText on each enable, which shows the id if it is unknown.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedTextUI : LocalizedBase
{
    private Text text;

    // Use this for initialization
    void Awake()
    {
        text = GetComponent<Text>();
        Localization.Instance.Register(languageId, this);
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        text.text = Localization.Instance.GetText(languageId);
    }

    public override void SetText(string str)
    {
        text.text = str;
    }
}
