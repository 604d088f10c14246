/// <summary>
/// A static placement ID and a rewarded-ad flag, shared state with no behaviour of its own.
/// </summary>
public static class VungleScript
{
    public static string vunglePlacementID;
    public static bool rewardedAd;
}
