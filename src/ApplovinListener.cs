/*
 * Persists across scene loads and, on an AppLovin "REWARDAPPROVED" event, runs the pending reward
 * callback once, clears it, then reloads a rewarded ad.
 */
using UnityEngine;

public class ApplovinListener: MonoBehaviour {

    private void Awake()
    {
        GameObject.DontDestroyOnLoad(this);
    }

    private void onAppLovinEventReceived(string ev)
    {
        if (ev == "REWARDAPPROVED" && EventAnalysis.AL_Callback != null)
        {
            EventAnalysis.AL_Callback();
            EventAnalysis.AL_Callback = null;
            AppLovin.LoadRewardedInterstitial();
        }
    }
}
