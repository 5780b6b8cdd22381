// Stand-in for the Google Mobile Ads plug-in API: a rewarded ad loads on the next frame and, shown, plays to its end;
// as the plug-in's RewardedAd, one object shows one ad: once shown, it cannot load again.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static bool initialized { get; private set; }
        public static void Initialize(string appId) { initialized = true; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class RewardedAd
    {
        readonly string m_AdUnitId;
        bool m_Loaded;
        bool m_Shown;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToShow;
        public event EventHandler<Reward> OnUserEarnedReward;
        public event EventHandler<EventArgs> OnAdClosed;

        public RewardedAd(string adUnitId) { m_AdUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            NextFrame(() =>
            {
                if (!MobileAds.initialized) { OnAdFailedToLoad?.Invoke(this, new AdErrorEventArgs { Message = "MobileAds not initialized" }); return; }
                if (m_Shown) { OnAdFailedToLoad?.Invoke(this, new AdErrorEventArgs { Message = "Ad already shown: " + m_AdUnitId }); return; }
                m_Loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }
        public bool IsLoaded() { return m_Loaded; }
        public void Show()
        {
            if (!m_Loaded) { OnAdFailedToShow?.Invoke(this, new AdErrorEventArgs { Message = "Ad not loaded: " + m_AdUnitId }); return; }
            m_Loaded = false;
            m_Shown = true;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            NextFrame(() =>
            {
                OnUserEarnedReward?.Invoke(this, new Reward { Type = "Reward", Amount = 1 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        static void NextFrame(Action a)
        {
            Action once = null;
            once = () => { Engine.s_FrameStart.Remove(once); Engine.Guard(a); };
            Engine.s_FrameStart.Add(once);
        }
    }
}
