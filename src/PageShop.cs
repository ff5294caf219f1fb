/*
 * Shows the revive coin count and adds AdsToReviveCoinPrice coins per rewarded video. In the
 * editor the reward is granted at once, skipping ads.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 道具商店
/// </summary>
public class PageShop : Page
{
    public Text revive;
    public override void OnOpen()
    {
        base.OnOpen();
        UpdateUI();

    }
    void UpdateUI()
    {
        revive.text = DataModel.Instance.reviveCoin.ToString();
    }

    public void ShowAds() 
    {
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            OnReaward();
            return;
        }
        if (!Ads.IsLoad(Ads.AdsType.rewardVideo))
        {
            CommonUtil.ShowFlyTips(LanguageConfig.Language(70035));
            return;
        }
        Ads.ShowAds(Ads.AdsType.rewardVideo);
        // Assigned after ShowAds and replaces any earlier handler; the reward needs rewardVideo
        // and a non-null argType.
        Ads.OnAdsFinished = (_type, argType, argAmount) =>
        {
            if (_type == Ads.AdsType.rewardVideo)
            {
                if (argType != null)
                {
                    // Invoke finds the method by name after 0.1s, so renaming OnReaward silently
                    // breaks the reward.
                    Invoke("OnReaward", 0.1f);
                }
            }
        };
    }
    void OnReaward()
    {
        // For example, 3 coins with a price of 5 leaves 8.
        DataModel.Instance.reviveCoin += App.Instance.AdsToReviveCoinPrice;
        UpdateUI();
    }

}
