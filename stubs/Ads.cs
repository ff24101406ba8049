// Stand-in for the ad service (rewarded videos and interstitials). Nothing is shown: a request
// loads one ad, showing a loaded ad uses it up and reports it watched to the end.
using System;
using UnityEngine;

namespace net.priririx.ads
{
    public class FyberIntegration : MonoBehaviour
    {
        public static FyberIntegration Instance { get; private set; }

        public bool IsLoadedRewardedVideoAd { get; private set; }
        public bool IsLoadedInterstitial { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        public void RequestRewardedVideo()
        {
            IsLoadedRewardedVideoAd = true;
            Debug.Log("Ads: rewarded video loaded");
        }

        public void ShowRewardedVideoAd(Action<bool> onClosed)
        {
            bool watched = IsLoadedRewardedVideoAd;
            IsLoadedRewardedVideoAd = false;
            Debug.Log(watched ? "Ads: rewarded video watched to the end" : "Ads: no rewarded video loaded");
            onClosed(watched);
        }

        public void RequestInterstitial()
        {
            IsLoadedInterstitial = true;
            Debug.Log("Ads: interstitial loaded");
        }

        public void ShowInterstitial()
        {
            Debug.Log(IsLoadedInterstitial ? "Ads: interstitial shown" : "Ads: no interstitial loaded");
            IsLoadedInterstitial = false;
        }
    }
}
