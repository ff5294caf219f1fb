/*
 * Drives one board cell's UI. It turns pointer input on the cell into hero actions queued on the
 * current story, and it redraws the cover, monster or skill content only when the model cell is
 * flagged dirty. Init derives the cell's grid coordinate from its sibling order, and the cell
 * property then fetches and keeps the matching model cell from the room. The gesture fields are
 * static, so all cells share one press: a press starts a 0.3 second long-touch timer that release,
 * exit or drag cancels. Drag positions stored by OnDrag are read by Update to move a dragged skill
 * and its shared effects.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using DG.Tweening;

public class ViewCell : MonoBehaviour
    , IPointerDownHandler
    , IPointerUpHandler
    , IPointerEnterHandler
    , IPointerExitHandler
    , IDragHandler
{
    public Animator animator;
    public RawImage tagImg;
    public RawImage topImg;
    public RawImage contentImg;
    public Canvas contentCanvas;
    public RawImage monstorNum;
    public GameObject skillRoot;//物品
    public GameObject activeSkillTag;
    public RawImage cd;
    public Text cdText;
    public Text leftCnt;
    public GameObject monstorRoot;
    public RawImage monstorCarrySkill;
    public Text monstorBloodText;
    public Text monstorDefenceText;
    public GameObject hightLight;
    public GameObject disable;
    private Cell _cell;
    /// <summary>
    /// Fetched once and cached, so idx must already be set by Init; a read before Init caches the
    /// cell at the default coordinate (0,0) and keeps it.
    /// </summary>
    public Cell cell{ get{
                if(_cell==null)
                {
                    _cell = Story.curStory.room.GetCell(idx);
                }
                return _cell;
            } }

    public Vector2Int idx;

    private bool isSelected = false;

    private static Vector2 downPosition;
    private static Vector2 dragPosition;
    private static bool isDraging = false;
    private static bool canClick = false;
    public static RawImage dragingImg;
    private static bool pointDown = false;

    public static EffectBase selectEffect = null;
    public static EffectBase selectEffectLine = null;
    public static Vector2 UpPos;
    public static Texture topCannotOpen;
    public static Texture topCanOpen;
    public static Texture[] numberTexture;

    private Coroutine pointDownLongTouchCoroutine;

    private RectTransform contentRectTransform;
    private Vector2 contentSrcSize;
    private Texture srcCDTexture;
    public void Init()
    {
        // Sibling order is row-major. With Room.ColCnt of 5, sibling 7 gives x = 7 % 5 = 2 and y =
        // 7 / 5 = 1.
        int siblingIndex = this.transform.GetSiblingIndex();
        idx.x = siblingIndex%Room.ColCnt;
        idx.y = siblingIndex/Room.ColCnt;

        // The gesture flags are static and shared by every cell; a pointDown left true would make
        // OnPointerDown reject every later press.
        pointDown = false;
        this.contentCanvas.gameObject.SetActive(false);
        isDraging = false;
        leftCnt.gameObject.SetActive(false);
        activeSkillTag.SetActive(false);

        // Captures the designed content size and the default cooldown texture so Update can
        // restore them after SetNativeSize or a per-skill cooldown texture has replaced them.
        contentRectTransform = contentImg.GetComponent<RectTransform>();
        contentSrcSize = contentRectTransform.sizeDelta;
        srcCDTexture = cd.texture;
    }

    public void Reset()
    {
        // Puts the content back at rest and clears the selection state, so the next selected
        // redraw starts the select animation again.
        this.contentCanvas.transform.localPosition = Vector3.zero;
        this.contentImg.transform.localPosition = Vector3.zero;
        this.isSelected = false;
        this.contentCanvas.overrideSorting = false;
        this.animator.enabled = false;
    }

    #region IPointerDownHandler

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        // pointDown is static, so while one press is active a press on any other cell is ignored.
        if(pointDown)
        {
            return;
        }
        if(Story.curStory.IsActioning)
        {
            return;
        }
        // canClick starts true and stays true only while the press is short and stays on this
        // cell; the long-touch timer and OnPointerExit clear it.
        isDraging = false;
        pointDown = true;
        canClick = true;

        downPosition = eventData.position;
        dragPosition = downPosition;
        // Before the game starts the press is only recorded, so OnPointerUp can treat it as a tap;
        // no timer runs and no action is queued.
        if(Story.curStory.room.IsWaittingStart)
        {
            return;
        }
        // The timer is started before the touch-down action is queued; release, exit and drag stop
        // it, so the long-touch action is queued only if the pointer rests here for 0.3 seconds.
        this.pointDownLongTouchCoroutine = StartCoroutine(OnPointDownCor(0.3f));
        Story.curStory.SetNextAction(new HeroActionTouchCellDown(idx));
    }

    private IEnumerator OnPointDownCor(float delay)
    {
        // The actioning state is checked once, at the start; after that the delay is waited
        // regardless.
        if(Story.curStory.IsActioning)
        {
            yield break;
        }
        yield return new WaitForSeconds(delay);
        Story.curStory.SetNextAction(new HeroActionLongTouchCellDown(idx));
        // Clearing the handle leaves release, exit and drag nothing to stop; clearing canClick
        // makes the later release a non-tap and unblocks OnDrag.
        pointDownLongTouchCoroutine = null;
        canClick = false;
    }
    #endregion


    #region IPointerUpHandler

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        // Ignores a release without an accepted press, such as a press rejected because the story
        // was actioning.
        if(!pointDown)
        {
            return;
        }
        pointDown = false;
        UpPos = eventData.position;
        if(this.pointDownLongTouchCoroutine!=null)
        {
            StopCoroutine(this.pointDownLongTouchCoroutine);
            this.pointDownLongTouchCoroutine = null;
        }
        // Before the start a tap is handled here instead of being queued. An empty cell starts the
        // game, otherwise the monster or skill info opens; a press that became a long touch or
        // left the cell does nothing.
        if(Story.curStory.room.IsWaittingStart)
        {
            if(canClick)
            {
                if(cell.IsEmpty)
                {
                    Story.curStory.room.StartGame();
                    App.Instance.pageGame.HideDesc();
                }
                else if(cell.monstor!=null)
                {
                    App.Instance.pageMonstorInfo.Show(cell.monstor);
                }
                else if(cell.skill!=null)
                {
                    App.Instance.pageSkillInfo.Show(cell.skill);
                }
                
            }
            return;
        }
        if(Story.curStory.IsActioning)
        {
            return;
        }
        // The release is queued with canClick, which is true only for a short tap that stayed on
        // this cell.
        Story.curStory.SetNextAction(new HeroActionTouchCellUp(idx, canClick));
        // Snaps the content canvas back after a drag has moved it to the pointer.
        contentCanvas.transform.localPosition = Vector3.zero;
    }
    #endregion
    #region IPointerEnterHandler

    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        // Entry is reported only while a press is held, so a held pointer can sweep across cells;
        // before the start or during an action it is dropped.
        if(!pointDown)
        {
            return;
        }
        if(Story.curStory.room.IsWaittingStart)
        {
            return;
        }
        if(Story.curStory.IsActioning)
        {
            return;
        }
        Story.curStory.SetNextAction(new HeroActionTouchCellEnter(idx));
    }
    #endregion

    #region IPointerExitHandler

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        if(!pointDown)
        {
            return;
        }
        // Leaving any cell while pressed turns the press into a non-tap and cancels this cell's
        // timer, so a release elsewhere is not a tap.
        canClick = false;
        if(this.pointDownLongTouchCoroutine!=null)
        {
            StopCoroutine(this.pointDownLongTouchCoroutine);
            this.pointDownLongTouchCoroutine = null;
        }
    }
    #endregion

    #region IDragHandler
    
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if(!pointDown)
        {
            return;
        }
        // A drag counts only after canClick has been cleared by the long-touch timer or by leaving
        // the cell; movement inside the pressed cell before 0.3 seconds is ignored.
        if(canClick)
        {
            return;
        }
        if(this.pointDownLongTouchCoroutine!=null)
        {
            StopCoroutine(this.pointDownLongTouchCoroutine);
            this.pointDownLongTouchCoroutine = null;
        }
        if(Story.curStory.room.IsWaittingStart)
        {
            return;
        }
        isDraging = true;
        // Marks the cell dirty so the next Update redraws it at the new dragPosition.
        cell.IsDirty = true;
        dragPosition = eventData.position;
        Story.curStory.SetNextAction(new HeroActionTouchCellDrag(idx));
    }
    #endregion

    #region Update

    /// <summary>
    /// Does nothing unless the model cell is dirty. It clears the flag first, passes the dirtiness
    /// on to the game page, and then picks one layout: opened or transport (monster, skill or
    /// empty), or closed.
    /// </summary>
    public void Update()
    {
        if(Story.curStory == null || Story.curStory.hero == null)
        {
            return;
        }
        Hero hero = Story.curStory.hero;
        
        Room room = Story.curStory.room;
        if(cell.IsDirty)
        {
            cell.IsDirty = false;
            App.Instance.pageGame.SetDirty();
        }
        else
        {
            return;
        }
        // Each redraw starts from default sorting and a white cover, so a dragged or selected
        // state from an earlier frame does not carry over.
        contentCanvas.overrideSorting = false;
        topImg.color = Color.white;

        hightLight.SetActive(cell.isHightLighted);

        if(cell.isOpened || cell.isTransport)
        {
            // A transport cell shows its content faded under the cover, and the cover texture
            // shows whether the cell can be opened.
            if(cell.isTransport)
            {
                animator.enabled = false;
                topImg.gameObject.SetActive(true);
                contentImg.color = new Color(1,1,1,0.44f);
                tagImg.gameObject.SetActive(false);
                if(cell.canOpen)
                {
                    topImg.texture = topCanOpen;
                }
                else
                {
                    topImg.texture = topCannotOpen;
                }
            }
            else
            {
                topImg.gameObject.SetActive(false);
                contentImg.color = Color.white;
            }
            // A monster takes precedence over a skill at the same coordinate.
            Monstor monstor = room.GetMonstor(idx);
            Skill skill = room.GetSkill(idx);
            if(monstor != null)
            {
                animator.enabled = false;
                skillRoot.SetActive(false);
                monstorRoot.SetActive(true);
                // The number badge is hidden unless the cell is broken; the broken badge is set
                // after the branches below.
                if(!cell.IsBroken)
                {
                    monstorNum.gameObject.SetActive(false);
                }
                
                contentCanvas.gameObject.SetActive(true);
                contentImg.gameObject.SetActive(true);

                disable.SetActive(false);

                if(monstor.carrySkill!=null)
                {
                    monstorCarrySkill.texture = AssetLoader.GetTexture(monstor.carrySkill.config.icon);
                    monstorCarrySkill.gameObject.SetActive(true);
                }
                else
                {
                    monstorCarrySkill.gameObject.SetActive(false);
                }

                // The blood and defence badges are toggled through their parent objects and hidden
                // when the value is zero or below.
                if(monstor.bloodValue>0)
                {
                    monstorBloodText.transform.parent.gameObject.SetActive(true);
                    monstorBloodText.text = monstor.bloodValue.ToString();
                }
                else
                {
                    monstorBloodText.transform.parent.gameObject.SetActive(false);
                }

                if(monstor.CacTempDefenceValue()>0)
                {
                    monstorDefenceText.transform.parent.gameObject.SetActive(true);
                    monstorDefenceText.text = monstor.CacTempDefenceValue().ToString();
                }
                else
                {
                    monstorDefenceText.transform.parent.gameObject.SetActive(false);
                }

                contentImg.texture = AssetLoader.GetTexture(monstor.config.icon);
                contentRectTransform.sizeDelta = this.contentSrcSize;

                // Poison overrides the tint set above, including the faded transport tint.
                if(monstor.IsPoisoning)
                {
                    contentImg.color = Color.green;
                }
            }
            else if(skill!=null)
            {
                skillRoot.SetActive(true);
                monstorRoot.SetActive(false);
                contentCanvas.gameObject.SetActive(true);

                disable.SetActive(cell.disable);
                if(!cell.IsBroken)
                {
                    monstorNum.gameObject.SetActive(false);
                }
                if(skill.IsActive)
                {
                    // An active skill on cooldown shows the cooldown badge instead of its icon.
                    // The skill with id CommonUtil.DunPaiPropSkillId uses its icon name plus
                    // "_cd"; all others use the default texture captured in Init.
                    if(skill.cd>0)
                    {
                        
                        contentImg.gameObject.SetActive(false);
                        cd.gameObject.SetActive(true);
                        if(skill.id==CommonUtil.DunPaiPropSkillId)
                            cd.texture = AssetLoader.GetTexture(skill.config.icon+"_cd");
                        else
                            cd.texture = srcCDTexture;
                        cd.SetNativeSize();
                        activeSkillTag.SetActive(false);
                        cdText.text = skill.cd.ToString();
                        leftCnt.gameObject.SetActive(false);
                    }
                    else
                    {
                        
                        contentImg.gameObject.SetActive(true);
                        cd.gameObject.SetActive(false);
                        // A ready hero skill shows the activate effect instead of a use count. The
                        // effect is created only while the tag has no child, so repeated redraws
                        // keep a single instance.
                        if(skill.skillType == SkillType.eHero)
                        {
                            leftCnt.gameObject.SetActive(false);
                            activeSkillTag.SetActive(true);
                            if(activeSkillTag.transform.childCount==0)
                            {
                                var activeTag = EffectFactory.Create("Effect/FX_UI_SkillActivate");
                                activeTag.transform.SetParent(activeSkillTag.transform);
                                activeTag.transform.localPosition = Vector3.zero;
                                activeTag.Play(true);
                            }
                        }
                        else
                        {
                            activeSkillTag.SetActive(false);
                            // Any skill that is not a hero skill is treated as a PropSkill here. A
                            // count such as 2/5 is shown only when the maximum use count is above
                            // zero.
                            var propSkill = skill as PropSkill;
                            if(propSkill.GetMaxUseCnt()>0)
                            {
                                leftCnt.gameObject.SetActive(true);
                                leftCnt.text = string.Format("{0}/{1}",propSkill.GetLeftUseCnt(), propSkill.GetMaxUseCnt());
                            }
                            else
                            {
                                leftCnt.gameObject.SetActive(false);
                            }
                        }
                    }
                }
                else
                {
                    leftCnt.gameObject.SetActive(false);
                    activeSkillTag.SetActive(false);
                    if(skill.cd>0)
                    {
                        
                        contentImg.gameObject.SetActive(false);
                        cd.gameObject.SetActive(true);
                        cdText.text = skill.cd.ToString();
                        cd.texture = srcCDTexture;
                        cd.SetNativeSize();
                    }
                    else
                    {
                        
                        contentImg.gameObject.SetActive(true);
                        cd.gameObject.SetActive(false);
                    }
                }
                // The icon is set only while the content is visible. Hero skill icons take their
                // native size; other skills get back the size captured in Init, undoing an earlier
                // SetNativeSize.
                if(contentImg.gameObject.activeSelf)
                {
                    contentImg.texture = AssetLoader.GetTexture(skill.config.icon);
                    if(skill.skillType == SkillType.eHero)
                    {
                        contentImg.SetNativeSize();
                    }
                    else
                    {
                        contentRectTransform.sizeDelta = this.contentSrcSize;
                    }
                }
                // While dragged, the content canvas follows the screen position stored by OnDrag,
                // converted through the main camera and kept at the canvas depth, and sorts above
                // the cells around it.
                if(skill.isDraging)
                {
                    contentCanvas.overrideSorting = true;
                    animator.enabled = false;
                    var world3Pos = Camera.main.ScreenToWorldPoint(new Vector3(dragPosition.x,dragPosition.y,0));
                    world3Pos.z = contentCanvas.transform.position.z;
                    
                    // The pick effect and its sound are created on the first dragged redraw and
                    // then kept in a static field shared by all cells.
                    if(selectEffect==null)
                    {
                        selectEffect = EffectFactory.Create("Effect/prefabe/FX_Com_Pick");
                        selectEffect.Play(true);
                        AudioManager.PlayEffect("music/UI_PropsDestroy",false);
                    }
                    
                    // For a hero skill with a free slot, a line runs from the drag point to that
                    // slot on the game page; when GetCanSetSlotIdx returns below zero, no line is
                    // drawn or moved.
                    if(skill is HeroSkill && hero.GetCanSetSlotIdx()>=0)
                    {
                        
                        if (selectEffectLine == null)
                        {
                            selectEffectLine = EffectFactory.Create("Effect/Line");
                            selectEffectLine.Play(true);
                        }
                        selectEffectLine.position = world3Pos;

                        var slotTransform = App.Instance.pageGame.GetSkillSlot(hero.GetCanSetSlotIdx()).transform;

                        
                        // The line's two ends are set on the LineRenderer found on the line
                        // effect's first child.
                        var lineRenderer = selectEffectLine.transform.GetChild(0).GetComponent<LineRenderer>();
                        lineRenderer.SetPosition(0, world3Pos);
                        lineRenderer.SetPosition(1, slotTransform.position);
                    }
                    

                    contentCanvas.transform.position = world3Pos;
                    selectEffect.position = world3Pos;
                }
                else
                {
                    contentCanvas.transform.localPosition = Vector3.zero;
                    
                    contentCanvas.gameObject.SetActive(true);

                    // isSelected makes this fire once per change: the select animation starts once
                    // when the skill becomes the hero's selection, and it stops and resets once
                    // when the selection moves away.
                    if(Story.curStory.hero.SelectedSkill==skill)
                    {
                        if(!isSelected)
                        {
                            isSelected = true;
                            animator.enabled = true;
                            animator.Play("select_skill");
                            contentCanvas.overrideSorting = true;
                        }
                    }
                    else
                    {
                        if(isSelected)
                        {
                            isSelected = false;
                            animator.enabled = false;
                            contentCanvas.overrideSorting = false;
                            
                            contentCanvas.transform.localPosition = Vector3.zero;
                        }
                    }
                }
            }
            else
            {
                // An opened cell with neither monster nor skill shows only a number badge. IsHoll
                // uses the last texture; otherwise a count of 0 hides it, an unknown count uses
                // texture 0, and a count n uses texture n.
                animator.enabled = false;
                contentCanvas.transform.localPosition = Vector3.zero;
                skillRoot.SetActive(false);
                monstorRoot.SetActive(false);
                
                contentCanvas.gameObject.SetActive(false);
                if(cell.IsHoll)
                {
                    this.monstorNum.gameObject.SetActive(true);
                    this.monstorNum.texture = numberTexture[numberTexture.Length-1];
                }
                else if(!cell.IsBroken)
                {
                    if(cell.monstorNum>0)
                    {
                        this.monstorNum.gameObject.SetActive(true);
                        if(cell.IsMonstorNumUnknow)
                        {
                            this.monstorNum.texture = numberTexture[0];
                        }
                        else
                        {
                            this.monstorNum.texture = numberTexture[cell.monstorNum];
                        }
                    }
                    else
                    {
                        this.monstorNum.gameObject.SetActive(false);
                    }
                }
            }
            // Within the opened branch, a broken cell ends with the second-to-last number texture,
            // overriding any badge chosen above.
            if(cell.IsBroken)
            {
               this.monstorNum.gameObject.SetActive(true);
               this.monstorNum.texture = numberTexture[numberTexture.Length-2];
            }
        }
        else
        {
            // A closed cell shows only its cover, the tag image when cell.tag is set, and the
            // can-open or cannot-open cover texture.
            topImg.gameObject.SetActive(true);
            monstorNum.gameObject.SetActive(false);
            skillRoot.SetActive(false);
            monstorRoot.SetActive(false);
            
            contentCanvas.gameObject.SetActive(false);
            animator.enabled = false;
            tagImg.gameObject.SetActive(cell.tag);
            if(cell.canOpen)
            {
                topImg.texture = topCanOpen;
            }
            else
            {
                topImg.texture = topCannotOpen;
            }
        }
    }
    #endregion

    public void PlayMonstorAttack(VoidCallFunc onComplete)
    {
        // Kills any tweens on the content canvas first, then moves the image up-left for 0.15
        // seconds and back over 0.3 seconds; onComplete runs only after both moves.
        this.contentCanvas.transform.DOKill();
        this.contentImg.transform.DOLocalMove(new Vector3(-15,15,0),0.15f).onComplete = 
        ()=>
        {
            this.contentImg.transform.DOLocalMove(Vector3.zero,0.3f).onComplete = 
            ()=>
            {
                onComplete();
            };
        };
    }
    public void PlayMonstorAttackMiss()
    {
        // The miss effect is placed at the cell's world position and played.
        var effect = EffectFactory.Create("Effect/MonstorAttackMiss");
        effect.position = this.transform.position;
        effect.Play(true);
    }

    public void PlayMonstorAttackDamage(int val)
    {
        var effect = EffectFactory.Create("Effect/MonstorAttack");
        effect.position = this.transform.position;
        effect.Play(true);
        // The damage number goes into the Text on the effect's first grandchild, so the effect
        // prefab must keep that layout.
        effect.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = val.ToString();
    }
    public void PlayAttackMonstorMiss()
    {
        // Shoves the image 20 units right for 0.1 seconds and eases it back over 0.3, while the
        // miss effect plays; there is no completion callback.
        this.contentCanvas.transform.DOKill();
        this.contentImg.transform.DOLocalMove(new Vector3(20,0,0),0.1f).onComplete = 
        ()=>
        {
            this.contentImg.transform.DOLocalMove(Vector3.zero,0.3f);
        };
        var effect = EffectFactory.Create("Effect/HeroAttackMiss");
        effect.position = this.transform.position;
        effect.Play(true);
    }

    public void PlayMonstorBlood(int bloodVal)
    {
        var effect = EffectFactory.Create("Effect/MonstorBlood");
        effect.position = this.transform.position;
        effect.Play(true);
        effect.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = bloodVal.ToString();

        // Kills running image tweens and recenters before shaking, so repeated hits do not add up
        // to a lasting offset.
        this.contentImg.transform.DOKill();
        this.contentImg.transform.localPosition = Vector3.zero;
        this.contentImg.transform.DOShakePosition(0.5f, 10,10,90);
    }

    public void PlayDrop(Skill skill)
    {
        // Kills running tweens, then drops the icon from 10 units up and 1.3 scale back to rest
        // over 0.2 seconds.
        this.contentImg.transform.DOKill();
        this.contentImg.transform.localPosition = Vector3.zero+Vector3.up*10;
        this.contentImg.transform.DOLocalMoveY(0,0.2f);
        this.contentImg.transform.localScale = Vector3.one*1.3f;
        this.contentImg.transform.DOScale(1,0.2f);
    }

    public void PlayUseAnim(Skill skill)
    {
        // Recenters the icon, then punches it 10 units up and back over 0.3 seconds.
        this.contentImg.transform.DOKill();
        this.contentImg.transform.localPosition = Vector3.zero;
        this.contentImg.transform.DOPunchPosition(Vector3.up*10,0.3f,10,1);
    }
}
