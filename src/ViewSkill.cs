/*
 * Shows one hero skill slot and turns taps on it into skill selection or use. The slot index comes
 * from sibling order in Start, and Update looks it up on the hero every frame to show a lock, an
 * empty slot, a cooldown count, or the icon with its active tag and selection animation. A press
 * starts a 0.5 second timer that opens the skill info page and cancels the click; release or exit
 * stops it. While the room reports a dragged hero skill, enter and exit record in static fields
 * which slot it is over.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class ViewSkill : MonoBehaviour
    , IPointerClickHandler
    , IPointerDownHandler
    , IPointerEnterHandler
    , IPointerExitHandler
    , IPointerUpHandler
{
    public RawImage content;
    public GameObject hightLight;
    public GameObject actived;
    public Text cdText;
    public Animator animator;

    public Canvas canvas;
    private int idx;
    private static bool canClick;
    private static bool pointDown;
    private Coroutine pointDownCoroutine;
    void Start()
    {
        // Slot order follows sibling order; indices at or above openedSkillSlotNum count as
        // locked.
        idx = this.transform.GetSiblingIndex();
        pointDown = false;
        DragEnter = false;
        content.gameObject.SetActive(true);
        
        hightLight.SetActive(false);
        animator.enabled = false;
    }

    public static Texture lockTex = null;

    #region IPointerClickHandler

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if(Story.curStory.IsActioning)
        {
            return;
        }
        if(Story.curStory.room.IsWaittingStart)
        {
            return;
        }
        // canClick is cleared when the long-press timer has already opened the info page, so that
        // press's click does nothing.
        if(!canClick)
        {
            return;
        }
        // With a skill already selected, a tap on any slot only cancels the selection.
        if(Story.curStory.hero.SelectedSkill!=null)
        {
            Story.curStory.hero.SelectedSkill = null;
            AudioManager.PlayEffect("music/UI_Props");
            return;
        }
        if(idx>=Story.curStory.hero.openedSkillSlotNum)
        {
            return;
        }
        Skill skill = Story.curStory.hero.GetHeroSkillByIdx(idx);
        if(skill==null)
        {
            Story.curStory.hero.SelectedSkill = null;
            return;
        }
        // A skill on cooldown only shows a tip, and an inactive skill only opens its info page.
        if (skill.cd > 0)
        {
            AudioManager.PlayEffect("music/UI_UsingFailure");
            CommonUtil.ShowFlyTips(LanguageConfig.Language(70028));
            return;
        }
        if(!skill.IsActive)
        {
            App.Instance.pageSkillInfo.Show(skill);
            return;
        }
        // A skill that needs a target becomes the hero's selection and waits for one; any other
        // skill is queued for use at once.
        if(skill.needTarget)
        {
            if(Story.curStory.hero.SelectedSkill==null)
            {
                Story.curStory.hero.SelectedSkill = skill;
                AudioManager.PlayEffect("music/UI_PropsDestroy");
            }
        }
        else
        {
            Story.curStory.SetNextAction(new HeroActionUseSkill(skill));
        }
        hightLight.SetActive(false);
    }
    #endregion
    #region IPointDown
    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        canClick = true;
        // A timer starts on every press, with no story-state check; after 0.5 seconds it turns the
        // press into a long press.
        pointDownLongTouchCoroutine = StartCoroutine(OnPointDownCor(.5f));
    }
    #endregion

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if(this.pointDownLongTouchCoroutine!=null)
        {
            StopCoroutine(this.pointDownLongTouchCoroutine);
            this.pointDownLongTouchCoroutine = null;
        }        
    }

    IEnumerator OnPointDownCor(float delay)
    {
        // After the delay the click is cancelled and the info page opens for whatever skill is in
        // the slot, even if it is empty of a cooldown or inactive state.
        yield return new WaitForSeconds(delay);
        pointDownLongTouchCoroutine = null;
        canClick = false;
        Skill skill = Story.curStory.hero.GetHeroSkillByIdx(idx);
        if(skill!=null)
        {
            App.Instance.pageSkillInfo.Show(skill);
        }
    }
    

    public static int DragEnterIdx = 0;
    public static bool DragEnter = false;
    public static Vector2 ExitPos;
    private Coroutine pointDownLongTouchCoroutine;

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        // Only hero skills being dragged mark the slot. The highlight shows only on unlocked
        // slots, but DragEnter and DragEnterIdx are set for locked slots too.
        if(Story.curStory.room.DragSkill!=null)
        {
            HeroSkill heroSkill = Story.curStory.room.DragSkill as HeroSkill;
            if(heroSkill==null)
            {
                return;
            }
            if(idx<Story.curStory.hero.openedSkillSlotNum)
            {
                hightLight.SetActive(true);
            }
            DragEnter = true;
            DragEnterIdx = idx;
        }
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        // Leaving the slot cancels a pending long press, clears the highlight and the drag-enter
        // flag, and stores the exit position.
        if(this.pointDownLongTouchCoroutine!=null)
        {
            StopCoroutine(this.pointDownLongTouchCoroutine);
            this.pointDownLongTouchCoroutine = null;
        }
        hightLight.SetActive(false);
        DragEnter = false;
        ExitPos = eventData.position;
    }

    /// <summary>
    /// Redraws every frame, unlike the board cells, which redraw only when dirty.
    /// </summary>
    void Update()
    {
        if(Story.curStory == null || Story.curStory.hero == null)
        {
            return;
        }
        // A locked slot shows the shared lock texture and turns off the cooldown, selection and
        // active visuals.
        if(idx>= Story.curStory.hero.openedSkillSlotNum)
        {
            content.texture = lockTex;
            content.gameObject.SetActive(true);
            cdText.gameObject.SetActive(false);
            animator.enabled = false;
            canvas.overrideSorting = false;
            actived.SetActive(false);
            return;
        }
        Skill skill = Story.curStory.hero.GetHeroSkillByIdx(idx);
        if(skill == null)
        {
            content.gameObject.SetActive(false);
            return;
        }
        content.transform.localPosition = Vector3.zero;
        content.gameObject.SetActive(true);
        // On cooldown the slot shows the scene page's skill background with the remaining count
        // instead of the icon.
        if(skill.cd>0)
        {
            content.texture = App.Instance.pageScene.skillBG;
            actived.SetActive(false);
            cdText.gameObject.SetActive(true);
            cdText.text = skill.cd.ToString();
            animator.enabled = false;
            canvas.overrideSorting = false;
        }
        else
        {
            
            content.texture = AssetLoader.GetTexture(skill.config.icon);
            
            actived.SetActive(skill.IsActive);
            cdText.gameObject.SetActive(false);
            // The activate effect is created only while the tag has no child, so one instance is
            // kept across frames.
            if (skill.IsActive && actived.transform.childCount==0)
            {
                var activeTag = EffectFactory.Create("Effect/FX_UI_SkillActivate");
                activeTag.transform.SetParent(actived.transform);
                activeTag.transform.localPosition = Vector3.zero;
                activeTag.Play(true);
            }
            // Selection only enables the animator here; canvas sorting is switched off in the
            // other states but never switched on in this method.
            if(Story.curStory.hero.SelectedSkill == skill)
            {
                animator.enabled = true;
            }
            else
            {
                canvas.overrideSorting = false;
                animator.enabled = false;
            }
        }
    }
}
