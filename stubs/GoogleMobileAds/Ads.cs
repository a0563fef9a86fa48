// Stand-in for the Google Mobile Ads plug-in: an ad network whose every load fills; showing an ad
// prints it.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
    }

    public class InterstitialAd
    {
        private string adUnitId;
        private bool loaded;

        public event EventHandler<EventArgs> AdOpened;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            // The load fills at once and the request is ignored, whereas the real plug-in loads
            // over the network and can fail.
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Engine.Print("ad shown: " + adUnitId);
            if (AdOpened != null)
            {
                AdOpened(this, EventArgs.Empty);
            }
        }
    }
}
