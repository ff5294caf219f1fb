/*
 * Start screen page: on open it plays the background music after half a second and shows either a
 * single start button or a new/continue pair, depending on whether a save exists. Button listeners
 * are wired once in OnInit, and each button routes to another page or action held by App.Instance.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;


public class PageStart : Page {
    public Transform bg;
    public Button startBtn;

    public Button startNew;
    public Button startContinue;

    public override void OnInit() {
        base.OnInit();

        // startBtn and startNew both start a new game; UpdateUI keeps only one of them visible at
        // a time.
        startBtn.onClick.AddListener(OnBtnClickNew);
        startNew.onClick.AddListener(OnBtnClickNew);
        startContinue.onClick.AddListener(OnBtnClickContinue);

    }

    static TimerUtil.Callback yg = null;

    public override void OnOpen() {
        base.OnOpen();
        // The music starts through a 0.5 s timer callback instead of immediately on open.
        TimerUtil.SetTimeOut(0.5f, (float dt) =>
        {


            AudioManager.PlayBGM("music/bgm1", true);

        });



        UpdateUI();
    }


    public override void OnClose() {
    }


    void UpdateUI() {
        // With a save, the lone start button is swapped for the new/continue pair; without one,
        // only the start button shows.
        if (Story.HasSave()) {
            startBtn.gameObject.SetActive(false);
            startNew.gameObject.SetActive(true);
            startContinue.gameObject.SetActive(true);
        }
        else {
            startBtn.gameObject.SetActive(true);
            startNew.gameObject.SetActive(false);
            startContinue.gameObject.SetActive(false);
        }

    }




    void OnBtnClickNew() {
        App.Instance.pageHero.Open();
    }
    void OnBtnClickContinue() {

        App.Instance.ContinueLastStory();



    }

    public void OpenShop() {
        App.Instance.pageShop.Open();

    }


    public void OnBtnSettingClick() {
        App.Instance.pageSetting.Open();
    }





}
