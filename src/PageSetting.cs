/*
 * Keeps two audio toggles and their "off" overlays in step with the music and effect flags in
 * DataModel. A toggle change writes the flag, tells AudioManager, redraws the UI and plays the
 * audioPlayer when the switch is turned on. Escape and Back both end the game but pass different
 * flags and open different pages.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageSetting : Page
{
    public Toggle music;
    public Toggle effect;
    public GameObject musicOff;
    public GameObject effectOff;
    public AudioPlayer audioPlayer;

    public override void OnInit()
    {
        base.OnInit();
        // Listeners are added once here; OnOpen only refreshes the UI.
        music.onValueChanged.AddListener(OnMusicValueChange);
        effect.onValueChanged.AddListener(OnEffectValueChange);
    }
    public override void OnOpen()
    {
        base.OnOpen();
        UpdateUI();
    }
    public void Escape()
    {
        // Passes true to EndGame and opens the hero page, where Back passes false and opens the
        // start page.
        App.Instance.EndGame(true);
        App.Instance.pageHero.Open();
        Close();
    }
    public void Back()
    {
        App.Instance.EndGame(false);
        App.Instance.pageStart.Open();
        Close();
    }
    public void UpdateUI()
    {
        if (DataModel.Instance.isAudioMusicOn)
        {
            // Setting isOn by code fires onValueChanged only if the value differs; inside the
            // handlers the flag already equals the toggle, so this causes no loop.
            music.isOn = true;
            musicOff.SetActive(false);
        }
        else
        {
            music.isOn = false;
            musicOff.SetActive(true);
        }

        if (DataModel.Instance.isAudioEffectOn)
        {
            effect.isOn = true;
            effectOff.SetActive(false);
        }
        else
        {
            effect.isOn = false;
            effectOff.SetActive(true);
        }
    }
    public void OnMusicValueChange(bool value)
    {
        DataModel.Instance.isAudioMusicOn = value;
        AudioManager.OnSwitchChange();
        UpdateUI();
        // Plays only when switching on, after AudioManager has been told the new flag.
        if (value)
        {
            audioPlayer.Play(false);
        }
    }

    public void OnEffectValueChange(bool value)
    {
        DataModel.Instance.isAudioEffectOn = value;
        AudioManager.OnSwitchChange();
        UpdateUI();
        if (value)
        {
            audioPlayer.Play(false);
        }
    }

}
