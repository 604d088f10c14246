/// <summary>
/// Holds one static flag recording whether an ad is currently showing.
/// </summary>
public static class AppController
{
    public static bool adShowing;
}
