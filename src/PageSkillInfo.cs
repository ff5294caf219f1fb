/*
 * Popup that shows a skill's localized name and description at a given world position and closes
 * on touch.
 */
using DG.Tweening;
using TableConfig;
using UnityEngine;
using UnityEngine.UI;

public class PageSkillInfo : Page
{
    public Transform root;
    public Text nameInfo;
    public RawImage icon;
    public Text Desc;

    public void Show(Skill skill)
    {
        // Opening first starts the pop-in tween, then the text fills in during the same frame.
        Open();
        Desc.text = LanguageConfig.Language(skill.config.desc);
        nameInfo.text = LanguageConfig.Language(skill.config.name);
        if (skill is HeroSkill)
        {
            // Only HeroSkill and PropSkill set a position; any other skill keeps the previous
            // placement.
            root.position = (skill as HeroSkill).position;
        }
        if (skill is PropSkill)
        {
            root.position = (skill as PropSkill).position;
        }
    }
    public void Show(SkillConfigRow config, Vector3 position)
    {
        Open();
        Desc.text = LanguageConfig.Language(config.desc);
        nameInfo.text = LanguageConfig.Language(config.name);
        root.position = position;
    }

    public override void OnOpen()
    {
        base.OnOpen();
        // Grows from 0.3 to full size over 0.3s, overshooting slightly with OutBack.
        root.localScale = Vector3.one * 0.3f;
        root.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }
    public void OnTouch() 
    {
        Close();
    }
}
