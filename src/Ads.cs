using UnityEngine;
using UnityEngine.Advertisements;

public class Ads : MonoBehaviour
{
    public static Ads Instance; // singleton паттерн (можно обращаться из других скриптов Ads.Instance.ANYFUNC())
    void Awake() { Instance = this; }
    public void ShowAd()
    {
        if (Advertisement.IsReady("video"))
        {
            Advertisement.Show("video"); // воспроизводит видеорекламу
        }
    }
    /// <summary>
    /// Returns true only when a rewarded ad was ready and its playback started; false means nothing
    /// was shown, so grant no reward.
    /// </summary>
    public bool ShowRewAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            Advertisement.Show("rewardedVideo"); // Воспроизводит видеорекламу с вознаграждением
            return true;
        }
        else return false;
    }
}
