using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The game's link to the ad service. One copy lives across scenes; a later one destroys itself.
/// </summary>
public class AdsInit : MonoBehaviour
{
    public string gameId;
    public bool testMode = true;
    private static AdsInit instance;

    public static AdsInit Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Advertisement.Initialize(gameId, testMode);
    }

    public void Show()
    {
        if (Advertisement.IsReady("video"))
        {
            Advertisement.Show("video");
        }
    }

    /// <summary>
    /// Shows a rewarded ad. True when one was ready, and only then may the caller pay.
    /// </summary>
    public bool ShowReward()
    {
        if (!Advertisement.IsReady("rewardedVideo"))
        {
            return false;
        }
        Advertisement.Show("rewardedVideo");
        return true;
    }
}
