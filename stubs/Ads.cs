// Plain stand-ins for the three ad services that GamePlay.ShowRewardedAd tries in turn. Unity Ads
// is always ready and its video ends as ShowResult says (Finished, unless a test sets another);
// AppLovin and Vungle never have an ad.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions { public System.Action<ShowResult> resultCallback; }

    public static class Advertisement
    {
        /// <summary>How the next video ends; only a test sets it.</summary>
        public static ShowResult Result = ShowResult.Finished;
        public static bool IsReady(string placementId) => true;
        public static void Show(string placementId, ShowOptions options) => options.resultCallback(Result);
    }
}

public static class AppLovin
{
    public static bool IsIncentInterstitialReady() => false;
    public static void ShowRewardedInterstitial() { }
}

public static class Vungle
{
    public static bool isAdvertAvailable(string placementId) => false;
    public static void playAd(string placementId) { }
}
