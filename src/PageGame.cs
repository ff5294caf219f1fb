/*
 * Runs the in-game HUD: it keeps a static instance, fits the layout to tall screens when
 * initialised, and on every FixedUpdate eases the step and health bars toward the current story
 * values, shows or hides the low-health warning and the poison effect, and repaints counters.
 * Gameplay code calls the public On* methods to fly an effect from a board cell or point to a HUD
 * icon and refresh the matching label. SetDirty only raises a flag, so the heavier attribute panel
 * refresh runs on the next UpdateInfo call. Level-up and shop-open messages are subscribed in
 * OnInit and open other pages.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PageGame : Page
{
    /// <summary>
    /// Assigned in OnInit, so Instance returns null before this page has been initialised.
    /// </summary>
    private static PageGame _ins;
    private CanvasScaler _canvasScaler;

    public static PageGame Instance
    {
        get { return _ins; }
    }

    /// <summary>
    /// 屏幕比例非16:9 设置了Canvas Scaler，偏移top，bottom
    /// </summary>
    public CanvasScaler canvasScaler
    {
        get
        {
            return _canvasScaler;
        }

        set
        {
            _canvasScaler = value;
        }
    }

    public RawImage subwnd;
    public GameObject taskInfo;
    public Text taskInfoTitle;
    public Text taskInfoDesc;
    public Transform settingPos;
    public Transform taskPos;
    public RectTransform top;
    public RectTransform bottom;

    public Text gem;
    public Text reivie;

    public Button gemBtn;
    public Button reivieBtn;

    public Text roomIdx;

    public Text stepLeft;
    /// <summary>
    /// Step counts, not fractions: OnStepSub plays the warning once at or below StepWarring1 and
    /// loops it at or below StepWarring2.
    /// </summary>
    public int StepWarring1 = 10;
    public int StepWarring2 = 5;
    public Slider step;
    private Animator stepWarringAnim;

    public Transform bloodIcon;
    public Text bloodText;
    public Slider blood;

    public Text level;
    public Slider exp;
    public Text expText;

    public RawImage head;
    public Text heroName;

    public Transform goldIcon;
    public Text gold;

    public Transform attackIcon;
    public Text attack;
    public Text cure;
    public Text stepAppend;
    public Text defend;
    public Transform skillsRoot;
    ViewSkill[] viewSkills;
    public Texture lockTexture;

    public Transform expIcon;

    public RectTransform bloodOffset;
    /// <summary>
    /// Full width of the trailing health marker, read once in OnInit; the marker width is always
    /// this times bloodOffsetValue.
    /// </summary>
    float bloodOffsetSrcW;
    /// <summary>
    /// Fraction from 0 to 1 that the trailing marker shows; it lags behind the real health so a hit
    /// leaves a shrinking strip.
    /// </summary>
    float bloodOffsetValue;

    public Vector2 warringSizeMax;
    public Image warringImg;
    public Sprite warring1;
    public Sprite warring2;
    /// <summary>
    /// Health fractions: at or below warringVal1 the warning shows with warring1, and at or below
    /// warringVal2 it switches to warring2.
    /// </summary>
    [Range(0, 1)]
    public float warringVal1;
    [Range(0, 1)]
    public float warringVal2;
    public Text desc;
    /// <summary>
    /// True during the 0.5 s hit flash from OnBeAttacked; HideWarring does nothing while it is set.
    /// </summary>
    bool beAttacking = false;
    Animator stepMoveAnim;

    /// <summary>
    /// Step the step slider moves per FixedUpdate and also the dead band around the target, so the
    /// slider stops within 0.003 of the real value.
    /// </summary>
    float offsetTemp = 0.003f;

    EffectBase posionBuff;
    EffectBase _attackBloodBuff;
    EffectBase attackBloodBuff
    {
        get
        {
            // Created on first read only; UpdateHeroAttribute reads _attackBloodBuff directly when
            // stopping so no effect is built just to be stopped.
            if (_attackBloodBuff == null)
            {
                _attackBloodBuff = EffectFactory.Create("Effect/prefabe/FX_UI_SuckBlood");
            }

            return _attackBloodBuff;
        }
    }

    public void HandleMessageHandlerOpenShop(object sender, MessageArgs<Skill> args)
    {
        App.Instance.pageGameShop.Open();
    }

    public void HandleMessageHandlerOnLevelUp(object sender, MessageArgs<Hero> args)
    {
        // The round stays locked for the 0.5 s delay and is unlocked right after the level-up page
        // opens.
        Story.curStory.LockRound();
        TimerUtil.SetTimeOut(0.5f, (_dt) =>
        {
            App.Instance.pageLevelUp.Open();
            Story.curStory.UnLockRound();
        });
    }

    public void HandleMessageHandlerSkill(object sender, MessageArgs<Skill> args)
    {
        Debug.Log("查看技能 " + args.Item.id);
    }

    public void HandleMessageHandlerMonstor(object sender, MessageArgs<Monstor> args)
    {
        Debug.Log("查看怪物 " + args.Item.id);
    }

    public void HandleMessageHandlerGold(object sender, MessageArgs<Cell> args)
    {
        UpdateInfo();
    }

    public void HandleMessageHandlerBlood(object sender, MessageArgs<Cell> args)
    {
        UpdateInfo();
    }

    public void HandleMessageHandlerStep(object sender, MessageArgs<Cell> args)
    {
        UpdateInfo();
    }

    public void HandleMessageHandlerExp(object sender, MessageArgs<Cell> args)
    {
        UpdateInfo();
    }

    public void HandleMessageHandlerRemoveDBuff(object sender, MessageArgs<Cell> args)
    {
        UpdateInfo();
    }

    public override void OnInit()
    {
        base.OnInit();
        _ins = this;

        float screenHeightWidthRatio = (float)Screen.height / (float)Screen.width;
        // canvasScaler must be assigned before OnInit, as its reference resolution is read here.
        float referenceHeightWidthRatio = canvasScaler.referenceResolution.y / canvasScaler.referenceResolution.x;
        // Example: with a 1080x1920 reference the reference ratio is about 1.78; a 1125x2436
        // screen gives about 2.17, above 2.03, so the top bar moves down 120 and the bottom bar up
        // 40.
        if (screenHeightWidthRatio > referenceHeightWidthRatio + 0.25f)
        {
            top.anchoredPosition = new Vector2(0, -120);
            bottom.anchoredPosition = new Vector2(0, 40);
        }

        // Taken after the layout shift above so the width recorded is the one the marker is shown
        // at.
        bloodOffsetSrcW = bloodOffset.rect.width;
        bloodOffsetValue = 1;

        // The step handle carries a move animator, off until UpdateInfo sees the slider climbing;
        // its first child carries the low-step warning animator, hidden until OnStepSub.
        stepMoveAnim = step.handleRect.GetComponent<Animator>();
        stepMoveAnim.enabled = false;

        stepWarringAnim = step.handleRect.GetChild(0).GetComponent<Animator>();
        stepWarringAnim.gameObject.SetActive(false);

        ViewSkill.lockTex = lockTexture;

        //调整
        Rect pageRect = GetComponent<RectTransform>().rect;
        RectTransform warringRect = warringImg.GetComponent<RectTransform>();
        float w = pageRect.width;
        if (w > warringSizeMax.x)
        {
            w = warringSizeMax.x;
        }
        // height/2 + y gives the space from the page bottom up to the warning image if the page
        // pivot is centred; the bottom bar's height and offset are then removed. Example: 1920
        // high, y 200, bar 300 high at 40 gives 820, then clamped to warringSizeMax.y.
        float h = pageRect.height - (pageRect.height / 2 - warringRect.localPosition.y) - bottom.sizeDelta.y - bottom.anchoredPosition.y;
        if (h > warringSizeMax.y)
        {
            h = warringSizeMax.y;
        }
        warringRect.sizeDelta = new Vector2(w, h);

        // One ViewSkill per child of skillsRoot, in child order; GetSkillSlot indexes this array,
        // so slot indices follow that order.
        viewSkills = new ViewSkill[skillsRoot.childCount];
        for (int i = 0; i < skillsRoot.childCount; i++)
        {
            viewSkills[i] = skillsRoot.GetChild(i).GetComponent<ViewSkill>();
        }

        desc.text = LanguageConfig.Language(70080);

        ObserverHelper<Hero>.AddEventListener(MessageMonitorType.HeroLevelUp, HandleMessageHandlerOnLevelUp);
        ObserverHelper<Skill>.AddEventListener(MessageMonitorType.OpenGameShop, HandleMessageHandlerOpenShop);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        beAttacking = false;
        // playCount below 1 marks the first open: the task panel opens now and the user guide one
        // second later; the count rises on every open.
        if (DataModel.Instance.playCount < 1)
        {
            TimerUtil.SetTimeOut(1, (_dt) =>
            {
                App.Instance.pageUserGuid.Open();
            });
            OpenTask();
        }
        DataModel.Instance.playCount++;

        Hero hero = Story.curStory.hero;

        //task
        taskInfoDesc.text = LanguageConfig.Language(70041);

        // Bars are set directly here instead of eased, so a new run does not animate from the
        // previous run's values.
        step.value = Story.curStory.step.progressValue;
        head.texture = AssetLoader.GetTexture(Story.curStory.hero.config.icon);
        blood.value = Story.curStory.hero.bloodprogressValue;
        // The trailing marker starts at this run's health, not where the last run left it.
        bloodOffsetValue = Story.curStory.hero.bloodprogressValue;
        bloodOffset.sizeDelta = new Vector2(bloodOffsetSrcW * bloodOffsetValue, bloodOffset.sizeDelta.y);

        OnGoldUpdate(Story.curStory.gold);

        OnLevelInfo(hero.exp.Value, hero.exp.MaxValue, hero.exp.progressValue, hero.level);

        SetDirty();
    }

    /// <summary>
    /// Set by SetDirty and OnOpen, cleared after UpdateHeroAttribute runs in UpdateInfo.
    /// </summary>
    bool _dirty;
    public void SetDirty()
    {
        _dirty = true;
    }

    public void ShowDesc()
    {
        desc.gameObject.SetActive(true);
    }

    public void HideDesc()
    {
        desc.gameObject.SetActive(false);
    }

    /// <summary>
    /// Skipped until a story with a hero exists, because UpdateInfo reads Story.curStory without a
    /// null check.
    /// </summary>
    void FixedUpdate()
    {
        if (Story.curStory == null || Story.curStory.hero == null)
            return;

        UpdateInfo();
    }

    void UpdateHeroAttribute()
    {
        Hero hero = Story.curStory.hero;
        RangeInt range = hero.CacAttackValue();
        // Each end of the attack range is clamped to zero for display, e.g. a range of -2 to 5
        // shows as 0-5.
        attack.text = (range.start < 0 ? 0 : range.start) + "-" + (range.end < 0 ? 0 : range.end);
        defend.text = hero.CacTempDefenceValue().ToString();
        cure.text = hero.hpRestore.ToString();
        stepAppend.text = hero.stepRestore.ToString();
        

        Skill attackSkill = hero.GetSkill(CommonUtil.SuckBloodHeroSkill);
        if (attackSkill != null)
        {
            // The suck-blood effect plays when the hero has the skill and that skill is either not
            // bound to a cell or bound to an opened cell that is not disabled.
            if (attackSkill.cell == null || (attackSkill.cell.isOpened && attackSkill.cell.disable == false))
            {
                attackBloodBuff.transform.position = attackIcon.position;
                attackBloodBuff.Play(true);
            }
            else
            {
                if (_attackBloodBuff != null)
                {
                    _attackBloodBuff.Stop();
                }
            }
        }
        else
        {
            if (_attackBloodBuff != null)
            {
                _attackBloodBuff.Stop();
            }
        }

        // Only the alpha changes here; UpdateInfo sets the colour channels for poison and keeps
        // the alpha, so the two tints combine.
        if (hero.IsHiding)
        {
            head.color = new Color(head.color.r, head.color.g, head.color.b, 0.5f);
        }
        else
        {
            head.color = new Color(head.color.r, head.color.g, head.color.b, 1f);
        }
    }

    public void UpdateInfo()
    {
        Hero hero = Story.curStory.hero;
        if (hero == null)
            return;

        // Slider below target: move up by offsetTemp and start the handle animation, which plays
        // only while climbing.
        if (step.value < Story.curStory.step.progressValue - offsetTemp)
        {
            step.value += offsetTemp;
            if (!stepMoveAnim.enabled)
            {
                stepMoveAnim.enabled = true;
            }
        }
        else if (step.value > Story.curStory.step.progressValue + offsetTemp)
        {
            step.value -= offsetTemp;
        }
        else
        {
            // Inside the dead band the handle animation stops and its rotation is reset, and the
            // UI_TurnBack sound is stopped on each such tick.
            if (stepMoveAnim.enabled)
            {
                stepMoveAnim.enabled = false;
                stepMoveAnim.transform.localEulerAngles = Vector3.zero;
            }

            AudioManager.StopEffect("music/UI_TurnBack");
        }

        //blood
        bloodText.text = Story.curStory.hero.bloodValue + "/" + Story.curStory.hero.bloodMaxValue;
        // Runs only while the slider sits below the trailing marker. After a hit, OnBloodSub drops
        // the slider at once and the marker shrinks 0.005 per tick; after a heal, OnBloodAdd
        // raises the marker at once and the slider grows 0.005 per tick. A hit from 0.8 to 0.6
        // takes about 40 ticks to close.
        if (blood.value < bloodOffsetValue)
        {
            if (hero.bloodprogressValue - blood.value > 0.005f)
            {
                blood.value += 0.005f;
            }
            else if (bloodOffsetValue - hero.bloodprogressValue > 0.005f)
            {
                bloodOffsetValue -= 0.005f;
                bloodOffset.sizeDelta = new Vector2(bloodOffsetSrcW * bloodOffsetValue, bloodOffset.sizeDelta.y);
            }
            else
            {
                // Within 0.005 of the target the marker snaps to the exact value so it never
                // drifts past it.
                bloodOffsetValue = hero.bloodprogressValue;
                bloodOffset.sizeDelta = new Vector2(bloodOffsetSrcW * bloodOffsetValue, bloodOffset.sizeDelta.y);
            }

        }

        //警示
        if (hero.bloodValue > 0 && hero.bloodprogressValue <= warringVal1)
        {
            // The warning needs health above zero, so it is not shown once the hero is dead.
            ShowWarring();
        }
        else
        {
            HideWarring();
        }

        gem.text = DataModel.Instance.gem.ToString();
        reivie.text = DataModel.Instance.reviveCoin.ToString();
        stepLeft.text = Story.curStory.step.Value.ToString();
        roomIdx.text = Story.curStory.depth.ToString();

        // The poison effect is created once and placed at the head when created; afterwards it is
        // only replayed or stopped.
        if (hero.IsPoisoning)
        {
            if (posionBuff == null)
            {
                posionBuff = EffectFactory.Create("Effect/prefabe/FX_UI_Poison");
                posionBuff.transform.position = head.transform.position;
            }
            if (!posionBuff.IsPlaying)
            {
                posionBuff.Play(true);
            }

            head.color = new Color(0, 1, 0, head.color.a);
        }
        else
        {
            head.color = new Color(1, 1, 1, head.color.a);
            if (posionBuff != null)
            {
                posionBuff.Stop();
            }
        }

        // The attribute panel is redrawn at most once per UpdateInfo, and only after SetDirty or
        // OnOpen.
        if (_dirty)
        {
            UpdateHeroAttribute();
            _dirty = false;
        }

    }

    /// <summary>
    /// idx must be below the child count of skillsRoot.
    /// </summary>
    public ViewSkill GetSkillSlot(int idx)
    {
        return viewSkills[idx];
    }



    public void OnExp(Cell cell, VoidCallFunc voidCallFunc = null)
    {
        //play icon move effect
        Vector3 from = App.Instance.pageScene.GetViewCell(cell).transform.position;
        Vector3 to = expIcon.position;

        ExpEffect expEff = EffectFactory.Create("Effect/ExpEffect") as ExpEffect;
        expEff.Play(from, to, voidCallFunc);

        Hero hero = Story.curStory.hero;
        // Experience is read when this is called, not when the effect lands, so the bar shows this
        // gain even if more experience arrives during the flight.
        int expValue = hero.exp.Value;
        int expMax = hero.exp.MaxValue;
        float expProgress = hero.exp.progressValue;
        int heroLevel = hero.level;

        // voidCallFunc goes to Play, while this handler updates the level bar from the values
        // captured above.
        expEff.onComplete = () =>
        {
            OnLevelInfo(expValue, expMax, expProgress, heroLevel);
        };
    }

    public void OnAttributeChange(PlayerAttributeType attributeType, Vector3 from)
    {
        Vector3 to = Vector3.zero;
        ExpEffect expEff = EffectFactory.Create("Effect/ExpEffect") as ExpEffect;
        // Each known attribute flies to its label and redraws the attribute panel on arrival;
        // eDefence and eDefenceRestore both target the defence label and eHpTop targets the health
        // icon.
        switch (attributeType)
        {
            case PlayerAttributeType.eAttack:
                to = attack.transform.position;
                expEff.Play(from, to, () =>
                {
                    UpdateHeroAttribute();
                });
                break;
            case PlayerAttributeType.eDefenceRestore:
                to = defend.transform.position;
                expEff.Play(from, to, () =>
                {
                    UpdateHeroAttribute();
                });
                break;
            case PlayerAttributeType.eHpRestore:
                to = cure.transform.position;
                expEff.Play(from, to, () =>
                {
                    UpdateHeroAttribute();
                });
                break;
            case PlayerAttributeType.eHpTop:
                to = bloodIcon.position;
                expEff.Play(from, to, () =>
                {
                    UpdateHeroAttribute();
                });
                break;
            case PlayerAttributeType.eStepRestore:
                to = stepAppend.transform.position;
                expEff.Play(from, to, () =>
                {
                    UpdateHeroAttribute();
                });
                break;
            case PlayerAttributeType.eDefence:
                to = defend.transform.position;
                expEff.Play(from, to, () =>
                {
                    UpdateHeroAttribute();
                });
                break;
            // Any other attribute plays nothing and calls Back on the effect instead.
            default:
                expEff.Back();
                break;
        }
    }

    public void OnBloodAdd(Cell cell, VoidCallFunc voidCallFunc = null)
    {
        // Raising the marker at once leaves the slider below it, so UpdateInfo grows the bar up
        // toward the new value.
        bloodOffsetValue = Story.curStory.hero.bloodprogressValue;
        bloodOffset.sizeDelta = new Vector2(bloodOffsetSrcW * bloodOffsetValue, bloodOffset.sizeDelta.y);

        EffectBase cureEffBase = EffectFactory.Create("Effect/prefabe/FX_UI_Cure");
        cureEffBase.position = head.transform.position;
        cureEffBase.Play(true);
    }

    public void OnBloodSub(Cell cell, VoidCallFunc voidCallFunc = null)
    {
        // Dropping the slider at once leaves the old value on the marker, which UpdateInfo then
        // shrinks.
        blood.value = Story.curStory.hero.bloodprogressValue;

        OnBeAttacked();
    }

    public void OpenSettingList()
    {
        App.Instance.pageSetting.Open();
    }

    public void OpenTask()
    {
        taskInfo.transform.position = taskPos.position;
        taskInfo.SetActive(true);
        subwnd.enabled = true;
    }

    public void CloseTask()
    {
        taskInfo.SetActive(false);
        subwnd.enabled = false;
    }

    public void OnRoomBegin()
    {
        ShowDesc();
        DisableWarring();
    }

    public void ShowWarring()
    {
        // warring2 takes over at the lower threshold, e.g. with warringVal1 0.3 and warringVal2
        // 0.1, health 0.2 shows warring1 and 0.05 shows warring2.
        Sprite spr = warring1;
        if (Story.curStory.hero.bloodprogressValue <= warringVal2)
        {
            spr = warring2;
        }

        warringImg.sprite = spr;
        warringImg.gameObject.SetActive(true);
    }

    public void HideWarring()
    {
        // Keeps the hit flash up for its full 0.5 s even though UpdateInfo calls HideWarring each
        // tick.
        if (beAttacking)
            return;

        warringImg.gameObject.SetActive(false);
    }

    public void DisableWarring()
    {
        // Disables the Image rather than the object, so Show/HideWarring keep toggling the object
        // but nothing is drawn until EnableWarring.
        warringImg.enabled = false;
    }

    public void EnableWarring()
    {
        warringImg.enabled = true;
    }

    public void OnBeAttacked()
    {
        if (beAttacking)
            return;

        // No flash while the low-health warning is already visible or a flash is running.
        if (warringImg.gameObject.activeSelf)
            return;

        beAttacking = true;
        warringImg.sprite = warring1;
        warringImg.gameObject.SetActive(true);
        // Clears the flag and hides the image together; UpdateInfo shows it again on the next tick
        // if health is still low.
        TimerUtil.SetTimeOut(0.5f,(_dt)=> { beAttacking = false;
            warringImg.gameObject.SetActive(false);
        });
    }

    public void OnHelpBtnClick()
    {
        App.Instance.pageUserGuid.Open();
    }

    public void OnStepAdd(Cell from)
    {
        if (from != null)
        {
            Vector3 to = stepLeft.transform.position;
            ExpEffect eff = EffectFactory.Create("Effect/ExpEffect") as ExpEffect;
            eff.Play(from.position, to, null);
        }

        // Hides the step warning once the count is back above StepWarring2, even if it is still at
        // or below StepWarring1.
        if (Story.curStory.step.Value > StepWarring2)
        {
            stepWarringAnim.gameObject.SetActive(false);
        }
    }

    public void OnStepSub()
    {
        // The warning needs 0 < steps <= StepWarring1 and the slider already at or past the
        // target, so it waits while UpdateInfo is still easing the bar.
        if (Story.curStory.step.Value > StepWarring1)
        {
            return;
        }
        if (Story.curStory.step.Value <= 0)
        {
            return;
        }
        if (step.value < Story.curStory.step.progressValue)
        {
            return;
        }

        stepWarringAnim.gameObject.SetActive(true);
        // With the defaults 10 and 5: 8 steps left plays the one-shot animation from its start; 3
        // steps left loops it and shows "Step Left 3".
        if (Story.curStory.step.Value > StepWarring2)
        {
            stepWarringAnim.Play("stepWarring", 0, 0);
        }
        else
        {
            stepWarringAnim.Play("stepWarringLoop");
            CommonUtil.ShowFlyTips("Step Left " + Story.curStory.step.Value);
        }

    }

    public void OnGoldUpdate(int val)
    {
        gold.text = val.ToString();

        // Pops the gold label to 1.2x for 0.1 s on every update, including the one from OnOpen.
        gold.transform.localScale = Vector3.one * 1.2f;
        TimerUtil.SetTimeOut(0.1f, (_dt) =>
        {
            gold.transform.localScale = Vector3.one;
        });
    }

    /// <summary>
    /// Takes the values as arguments instead of reading the hero, so OnExp can show the snapshot it
    /// captured.
    /// </summary>
    public void OnLevelInfo(int expValue, int expMax, float expProgress, int heroLevel)
    {
        Hero hero = Story.curStory.hero;
        exp.value = expProgress;
        expText.text = expValue + "/" + expMax;
        level.text = heroLevel.ToString();
    }
}
