/*
 * Shows a popup with a monster's damage, speed, defence, health, icon, name and skill list next to
 * its board cell. OnInit records the background's starting size and one skill row's height, which
 * Show then uses to size the background for the number of rows filled. Show reuses the skill rows
 * under skillRoot, cloning the first row when more are needed and hiding the rest. It then picks
 * the left or right arrow panel by the cell's column, re-parents the content there, shifts it up
 * if it would extend past bottomPos, and plays a scale-in tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PageMonstorInfo : Page {
    public Transform bottomPos;
    
    public GameObject left;
    public GameObject right;
    
    public Transform leftRoot;
    public Transform rightRoot;

    public RectTransform content;
    public RectTransform bk;
    public Text nameInfo;
    public RawImage icon;    

    public Transform skillRoot;

    public Text damage;
    public Text speed;
    public Text hp;
    public Text defence;

    Vector2 initSize;
    float itemH;

    public override void OnInit()
    {
        base.OnInit();
        initSize = bk.sizeDelta;
        // The first child of skillRoot serves both as the row template and as the source of the
        // per-row height.
        itemH = skillRoot.GetChild(0).GetComponent<RectTransform>().sizeDelta.y;
    }
    public void Show(Monstor monstor) {        
        Open();

        // Equal bounds show one number; otherwise a range such as "3-5".
        if (monstor.attackMin == monstor.attackMax)
        {
            damage.text = monstor.attackMin.ToString();
        }
        else
        {
            damage.text = string.Format("{0}-{1}",monstor.attackMin, monstor.attackMax);
        }
        speed.text = monstor.config.speed.ToString();
        defence.text = monstor.config.defence.ToString();
        hp.text = monstor.bloodMaxValue.ToString();
        icon.texture = AssetLoader.GetTexture(monstor.config.icon);
        nameInfo.text = LanguageConfig.Language(monstor.config.name);

        int[] skills = monstor.config.skill;        

        int idx = 0;
        foreach (int skillId in skills) {
            // These two skill ids are never listed in the popup and do not take up a row.
            if (skillId == CommonUtil.MonstorMoveAfterAttackFromSkillId || skillId == CommonUtil.MonstorLockCellSkillId){
                continue;
            }
            SkillConfigRow skillCfg = SkillConfig.Get(skillId);
            if(skillRoot.childCount <= idx) {
                // Clones the first row only when rows run out, so rows made for earlier monsters
                // are reused.
                Transform newRow = GameObject.Instantiate(skillRoot.GetChild(0));
                newRow.SetParent(skillRoot);
                newRow.localPosition = Vector3.zero;
                newRow.localScale = Vector3.one;
            }

            Transform item = skillRoot.GetChild(idx);
            // Each row expects child 1 to be the name text and child 2 the description text.
            item.GetChild(1).GetComponent<Text>().text = LanguageConfig.Language(skillCfg.name);
            item.GetChild(2).GetComponent<Text>().text = LanguageConfig.Language(skillCfg.desc);
            item.gameObject.SetActive(true);
            
            idx++;
        }

        for (int i = idx; i < skillRoot.childCount; i++)
        {
            skillRoot.GetChild(i).gameObject.SetActive(false);
        }

        // Example: three listed skills with a row height of 40 add 3*40+20 = 140 to the starting
        // height.
        bk.sizeDelta = new Vector2(initSize.x, initSize.y + idx*itemH + 20);

        float top = 0;
        // Cells in column 4 or higher use the left panel, and lower columns use the right one.
        if(monstor.cell.idx.x >= 4){
            left.transform.position = monstor.cell.position;
            left.SetActive(true);
            right.SetActive(false);
            content.SetParent(leftRoot);
            top = (bottomPos.localPosition.y - left.transform.localPosition.y) * -1;
            OnAnim(left.transform);
        }else{
            right.transform.position = monstor.cell.position;
            left.SetActive(false);
            right.SetActive(true);
            content.SetParent(rightRoot);
            top = (bottomPos.localPosition.y - right.transform.localPosition.y) *-1;
            OnAnim(right.transform);
        }

        // When the content is taller than top, it is moved up by the difference; for example, top
        // 200 with height 260 gives an offset of 60.
        if(top < content.rect.height){
            content.anchoredPosition = new Vector2(0,content.rect.height - top);
        }else{
            content.anchoredPosition = new Vector2(0,0);
        }

        
        
    }

    public void OnTouch() {
        Close();
    }


    void OnAnim(Transform root) {
        // DOTween scales the panel from 0.3 to full size over 0.3 seconds, and OutBack overshoots
        // slightly before settling.
        root.localScale = Vector3.one * 0.3f;
        root.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
    }
}
