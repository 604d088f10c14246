using UnityEngine;

/// <summary>
/// Pays the reward of a watched video, for the offer GlobalConstant.watchVideo names.
/// </summary>
public static class Data
{
    public static void RewardedAdWatched()
    {
        switch (GlobalConstant.watchVideo)
        {
            case 5:
                FPSPlayer player = Object.FindObjectOfType<FPSPlayer>();
                player.hitPoints = player.maximumHitPoints;
                break;
            case 6:
                GlobalConstant.numOfGarnadUsed = 0;
                break;
            case 7:
                GlobalConstant.CanUseStinger = true;
                break;
        }

        // Closes the offer and lets time run again, as "not now" does.
        Object.FindObjectOfType<GamePlay>().BtnClick("btnNotNow");
    }
}
