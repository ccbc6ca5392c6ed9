/*
 * Shows a rewarded video ad only when the ad service has one ready and the cooldown since the last
 * finished ad has passed. A fully watched ad adds one gem, refreshes the UI, opens the gem panel,
 * records the time and saves; skipped or failed ads leave everything unchanged.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    public GameObject PanelGemReceived;
    public double lastAdTime = 0f;
    public int waitTimeBetweenAdsInSeconds = 3600;

    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // With lastAdTime 100 and a 3600 second wait, the ad shows only once exactTime passes
            // 3700.
            if ((float)lastAdTime + waitTimeBetweenAdsInSeconds < GameManager.exactTime)
            {
                var options = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show("rewardedVideo", options);
            }
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                GameManager.gems++;
                GameManager.gm.UpdateUI();
                PanelGemReceived.SetActive(true);
                lastAdTime = GameManager.exactTime;
                SaveAndLoad.instance.Save();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
