/*
 * Shows an interstitial ad and reports its start, naming the network, to GameAnalytics.
 */
using CyneVik.Utils;

namespace CyneVik.Ads
{
    public class AdManager : SingletonPrefab<AdManager>
    {
        public void ShowFull()
        {
            AdService.ShowInterstitial();
            GameAnalytics.OnAdStart(AdService.Network, "full");
        }
    }
}
