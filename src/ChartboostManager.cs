using UnityEngine;
using System;
using ChartboostSDK;

/// <summary>
/// The game's wrapper over the Chartboost SDK: caches interstitials, rewarded videos and the
/// "more games" page by location name, shows them, and hands a watched video's reward to the
/// pending EventAnalysis.CB_Callback.
/// </summary>
public class ChartboostManager  {

    private static ChartboostManager cm;

    private static CBLocation moreGamesLocation = CBLocation.locationFromName("Default");

    public static ChartboostManager CM
    {
        get
        {
            if (cm == null)
            {
                cm = new ChartboostManager();
            }
            return cm;
        }
    }

    /// <summary>
    /// False from a cache request until the SDK answers it.
    /// </summary>
    public bool IsUpdate { get; private set; }

    /// <summary>
    /// Raised when the "more games" page has loaded.
    /// </summary>
    public event Action eventLoadMoreGames;

    private ChartboostManager()
    {
        Chartboost.didCacheInterstitial += OnCached;
        Chartboost.didCacheRewardedVideo += OnCached;
        Chartboost.didCacheMoreApps += OnCachedMoreApps;
        Chartboost.didCompleteRewardedVideo += OnCompleteRewardedVideo;
    }

    public void CacheInterstitial(string location)
    {
        IsUpdate = false;
        Chartboost.cacheInterstitial(CBLocation.locationFromName(location));
    }

    public void CacheRewardedVideo(string location)
    {
        IsUpdate = false;
        Chartboost.cacheRewardedVideo(CBLocation.locationFromName(location));
    }

    public void CacheMoreAds()
    {
        Chartboost.cacheMoreApps(moreGamesLocation);
    }

    public void ShowMoreAds()
    {
        Chartboost.showMoreApps(moreGamesLocation);
    }

    public void ShowVideo(CBLocation location)
    {
        Chartboost.showRewardedVideo(location);
    }

    private void OnCached(CBLocation location)
    {
        IsUpdate = true;
    }

    private void OnCachedMoreApps(CBLocation location)
    {
        if (eventLoadMoreGames != null)
        {
            eventLoadMoreGames();
        }
    }

    /// <summary>
    /// The pending reward runs once and is then cleared, so it cannot fire twice.
    /// </summary>
    private void OnCompleteRewardedVideo(CBLocation location, int reward)
    {
        Debug.Log("Chartboost video watched: " + location);
        Action callback = EventAnalysis.CB_Callback;
        EventAnalysis.CB_Callback = null;
        if (callback != null)
        {
            callback();
        }
    }

    // The three methods below have empty bodies, so calling them does nothing.

    public void InitiateController()
    {
    }

    public void CacheInterstitial()
    {
    }

    public void ShowInterstitial()
    {
    }
}
