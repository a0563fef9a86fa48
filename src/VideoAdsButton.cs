/*
 * Button that grants one hint for watching an interstitial ad, with a cooldown timed from the last
 * watch saved in SaveManager. Start loads the saved timestamp and requests an ad. FixedUpdate
 * shows a countdown, a no-connection message or the watch prompt, and disables or enables the
 * button to match. ButtonAction adds the hint, saves the current time and shows the ad, and
 * opening the ad requests the next one.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using System;

public class VideoAdsButton : Button
{
	private const string videoAndroidId = "ca-app-pub-0000000000000000/0000000000";
	private const string videoIOSId = "ca-app-pub-0000000000000000/0000000000";

	public TextMesh buttonText;

	private InterstitialAd interstitial;
	private bool rewardBasedEventHandlersSet = false;
	private int lastTimestamp;
	private bool eventsAdded = false;

	private int currentTimestamp
	{
		get
		{
			return Helper.GetCurrentTimestamp();
		}
	}

	public void Start()
	{
		lastTimestamp = SaveManager.lastTimestamp;
		Request();
	}

	private void FixedUpdate()
	{
		if (clicked)
		{
			return;
		}

		if (lastTimestamp + 60*15 > currentTimestamp)
		{
			int diff = lastTimestamp + 60*2 - currentTimestamp;
			buttonText.text = string.Format("Wait {0}:{1}...", (diff / 60).ToString("D2"), (diff % 60).ToString("D2"));
			Disable();
		}
		else
		{
			if (interstitial == null || !interstitial.IsLoaded())
			{
				buttonText.text = "No connection...";
				Disable();
				return;
			}
		}

		// Once more than two minutes have passed since the last watch, the timestamp is reset to
		// -1, which the next check treats as ready to watch.
		if (lastTimestamp + 60 * 2 < currentTimestamp)
		{
			SaveManager.lastTimestamp = -1;
			lastTimestamp = -1;
		}

		if (lastTimestamp == -1)
		{
			buttonText.text = "Watch video (+1)";
			Enable();
		}
	}

	public override void ButtonAction()
	{
		if (interstitial != null && interstitial.IsLoaded())
		{
			AnalManager.LogEvent("Button", "WatchVideo");
			SaveManager.hintsCount++;
			MainController.Instance.UpdateHintsCount();
			PopUpWindow.Instance.PopUpAction(PageType.Tip);
			SaveManager.lastTimestamp = Helper.GetCurrentTimestamp();
			lastTimestamp = SaveManager.lastTimestamp;
			interstitial.Show();
		}
	}

	public void Request()
	{
		AdRequest request = new AdRequest.Builder().Build();
		// The ad object and its AdOpened handler are created only once; later calls reuse it and
		// just load again.
		if (interstitial == null)
		{
			interstitial = new InterstitialAd(videoAndroidId);
			if (!eventsAdded)
			{
				interstitial.AdOpened += HandleAdOpened;
			}
			eventsAdded = true;
		}
		interstitial.LoadAd(request);
	}

	void HandleAdOpened(object sender, EventArgs e)
	{
		// Loading again as soon as an ad opens keeps the next ad ready for the following watch.
		Request();
	}
}
