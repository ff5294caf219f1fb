/*
 * Paged tutorial carousel: the content strip slides sideways one page per contentList entry, while
 * the dot indicators, description text and prev/next buttons follow selectedIdx. Page textures
 * load lazily the first time a page is shown. Pages change through the buttons or a horizontal
 * drag, and isMoving blocks further turns while the 0.5 s slide tween runs. OnOpen rewinds to the
 * first page each time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class PageUserGuid : Page, IBeginDragHandler, IDragHandler {
    public RectTransform content;
    public Text desc;

    public RawImage[] contentList;
    public RawImage[] dotList;

    public Texture active;
    public Texture notActive;

    public Button btn_pre;
    public Button btn_next;

    public int[] descId;
    /// <summary>
    /// Set in OnInit to a tenth of the canvas reference width; for example, a reference width of
    /// 1080 needs a 108-unit horizontal drag to turn a page.
    /// </summary>
    static float dragMax = 0;


    private int selectedIdx = 0;
    private bool isMoving = false;

    public override void OnInit()
    {
        base.OnInit();
        dragMax = App.Instance.canvasScaler.referenceResolution.x / 10f;
    }


    public override void OnOpen()
    {
        base.OnOpen();

        selectedIdx = 0;
        isMoving = false;


        // Kills any slide still running so it cannot move content away from the reset position.
        DOTween.Kill(content);
        content.localPosition = Vector3.zero;

        RefreshContent();
    }

    void RefreshContent() {
        // The last-page check runs first, so with a single page the previous button shows and next
        // is hidden.
        if (selectedIdx >= contentList.Length - 1) {
            btn_pre.gameObject.SetActive(true);
            btn_next.gameObject.SetActive(false);
        }
        else if (selectedIdx <= 0) {
            btn_pre.gameObject.SetActive(false);
            btn_next.gameObject.SetActive(true);
        }
        else {
            btn_pre.gameObject.SetActive(true);
            btn_next.gameObject.SetActive(true);
        }

        if (contentList[selectedIdx].texture == null) {
            // The asset name uses a 1-based page number, so index 0 loads "UserGuid/guide_page1".
            // The result stays on the RawImage, so each page loads once.
            contentList[selectedIdx].texture = AssetLoader.GetTexture("UserGuid/guide_page" + (selectedIdx + 1));
        }

        for (int i = 0; i < dotList.Length; i++) {
            if (i == selectedIdx) {
                dotList[i].texture = active;
            }
            else {
                dotList[i].texture = notActive;
            }
        }

        // descId needs at least as many entries as contentList, indexed the same way.
        desc.text = LanguageConfig.Language(descId[selectedIdx]);
    }

 

    public void NextPage() {
        if (selectedIdx >= contentList.Length - 1) return;
        if (isMoving) return;

        selectedIdx++;
        RefreshContent();
        isMoving = true;
        // Shifts the strip left by the width of the newly selected page; isMoving clears only when
        // the tween completes.
        content.DOLocalMoveX(content.localPosition.x - contentList[selectedIdx].GetComponent<RectTransform>().sizeDelta.x, 0.5f).onComplete = () =>
        {
            isMoving = false;
        };
    }

    public void PrePage() {
        if (selectedIdx <= 0) return;
        if (isMoving) return;
        selectedIdx--;
        RefreshContent();
        isMoving = true;
        content.DOLocalMoveX(content.localPosition.x + contentList[selectedIdx].GetComponent<RectTransform>().sizeDelta.x, 0.5f).onComplete = () =>
        {
            isMoving = false;
        };
    }

    Vector2 posBegin;
    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        posBegin = eventData.position;
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        // Delta is measured from the drag start, not the last event, so every drag event past the
        // threshold tries a page turn. The isMoving and index guards drop the extras. A rightward
        // drag goes back a page.
        var delta = eventData.position.x - posBegin.x;

        Debug.Log(delta);

        if(delta > dragMax)
        {
            PrePage();
        }
        else if(delta < -dragMax)
        {
            NextPage();
        }
    }
}
