/// <summary>
/// The state the mission's scripts share. Static, so it outlives a scene load; GamePlay.Start
/// resets what a new run must not carry over.
/// </summary>
public static class GlobalConstant
{
    public static float senstivity;

    // Seconds left on the armed charge; 0 until a charge is armed.
    public static float C4DestroyTime;
    public static bool C4Exlosion;

    public static int totalKill;
    public static int targetKill;
    public static int totalc4exploded;
    public static int targetc4exploded;

    // The charge point the player stands at, an index into GamePlay's C4PointList and Walls.
    public static int c4pointId;
    public static bool isC4buttonPress;
    public static bool isInC4State;

    public static bool isGameOver;
    public static bool isSuccess;
    public static bool isPause;

    public static bool isPartnerAIActive;
    public static bool isPartnerDie;
    public static int deathCountPartner;

    public static bool isNearToDie;
    public static bool isGarnadeFinished;
    public static int numOfGarnadUsed;

    public static bool coinsBoxTrigger;

    // 0-based level the menu chose.
    public static int selectedlevel;

    // Which offer a rewarded video pays: 5 health, 6 grenades, 7 stinger.
    public static int watchVideo;
    public static bool CanUseStinger;
}
