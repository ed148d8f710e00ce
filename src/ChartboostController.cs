using UnityEngine;

/// <summary>
/// All three methods have empty bodies, so calling them does nothing.
/// </summary>
public class ChartboostController  {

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
