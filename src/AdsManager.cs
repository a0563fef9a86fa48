using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Kept across scenes: shows an interstitial between levels unless ads were removed, and says
/// whether the 3D game is offered.
/// </summary>
public class AdsManager : MonoBehaviour
{
    private const string interstitialId = "ca-app-pub-0000000000000000/0000000000";

    public static AdsManager Instance;

    public bool ads3D;

    private InterstitialAd interstitial;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            Request();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void CheckAds()
    {
        if (PlayerPrefs.GetInt("AdsRemoved") != 1 && interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        Request();
    }

    private void Request()
    {
        interstitial = new InterstitialAd(interstitialId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }
}
