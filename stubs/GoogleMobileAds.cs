// Stand-in for the AdMob plug-in, which can't be had here: a plain ad service where every load fills
// and a shown ad plays to its end.
using System;

namespace GoogleMobileAds.Api;

public class AdRequest
{
    public class Builder { public AdRequest Build() => new AdRequest(); }
}

public class Reward : EventArgs { }

public class LoadedAd
{
    bool loaded;
    public bool IsLoaded() => loaded;
    protected void Load() => loaded = true;

    protected bool Play()
    {
        bool shown = loaded;
        loaded = false;
        return shown;
    }
}

public class InterstitialAd(string adUnitId) : LoadedAd
{
    public event EventHandler<EventArgs> OnAdClosed;
    public void LoadAd(AdRequest request) => Load();
    public void Show() { if (Play()) OnAdClosed?.Invoke(this, EventArgs.Empty); }
}

public class RewardBasedVideoAd : LoadedAd
{
    public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
    public event EventHandler<Reward> OnAdRewarded;
    public void LoadAd(AdRequest request, string adUnitId) => Load();
    public void Show() { if (Play()) OnAdRewarded?.Invoke(this, new Reward()); }
}

public class AdSize { public static readonly AdSize SmartBanner = new AdSize(); }
public enum AdPosition { Bottom }

public class BannerView(string adUnitId, AdSize adSize, AdPosition position)
{
    public void LoadAd(AdRequest request) { }
    public void Show() { }
}
