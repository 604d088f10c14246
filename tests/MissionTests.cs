/*
 * Drives the example mission through MissionScene's commands and then checks scene objects,
 * GlobalConstant and PlayerPrefs with xUnit. Each test calls Start, which clears statics an
 * earlier test may have left set, reloads the mission at the given level and steps one frame. The
 * scene, GlobalConstant and PlayerPrefs are static, and PlayerPrefs is never cleared. So tests run
 * one at a time and compare coins with what they read first.
 */
using System;
using System.IO;
using System.Linq;
using SolvoVik;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The scene and GlobalConstant are shared static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the example's mission scene afresh and drives it with the example's commands.</summary>
public abstract class MissionTest
{
    /// <summary>
    /// Read through properties because each reload replaces MissionScene's references.
    /// </summary>
    protected static GamePlay Game => MissionScene.Game;
    protected static LevelHandler Level => MissionScene.Level;

    protected static void Start(int level = 0)
    {
        // These statics outlive a reload. So a held C4 button, used grenades, a ready launcher,
        // held keys or a failing ad result left by an earlier test are cleared first.
        GlobalConstant.isC4buttonPress = false;
        GlobalConstant.numOfGarnadUsed = 0;
        GunHanddle.canLounchWeapon = false;
        Engine.Held.Clear();
        Advertisement.Result = ShowResult.Finished;
        MissionScene.Start(level);
        // One 0.1 s frame sends Start and the first Update, so the level is set up before the test
        // asserts.
        Run("wait 0.1");
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) MissionScene.Command(command);
    }

    protected static bool Locked => !MissionScene.Touch.sticks[0].enableGetAxis;
}

public class LevelTests : MissionTest
{
    [Fact]
    public void Level5SetsUpTheLevelAndPartnersLead()
    {
        // Set before loading, so the test can see the level start put it back to 0.
        GlobalConstant.totalKill = 7;
        // Level 5 reads the sixth entry of Build's tables: 10 kills, 2 charges, a turn of 135 and
        // the point (500, 0, 0).
        Start(5);
        foreach (GameObject partner in new[] { Level.partner_1, Level.partner_2, Level.partner_3 })
        {
            var ai = partner.GetComponent<AI>();
            Assert.True(partner.activeSelf && ai.leadPlayer && !ai.followPlayer);
            Assert.Same(Level.waypointGrop[5], ai.waypointGroup);
        }
        Assert.Equal((10, 2), (GlobalConstant.targetKill, GlobalConstant.targetc4exploded));
        Assert.True(Level.levelObjectList[5].activeSelf);
        Assert.Equal(Level.playerPosition[5].position, MissionScene.Player.transform.position);
        Assert.Equal(135, Level.FpsMain.rotation.eulerAngles.y);
        Assert.Equal(0, GlobalConstant.totalKill);
        Assert.True(Game.gameOn.activeSelf);
    }

    [Fact]
    public void RetryReloadsMainMenuLoadsTheMenuAndNextSetsUpTheNextLevel()
    {
        Start(1);
        GamePlay before = Game;
        // The charge set to 5 s gets 6 s of frames after the retry. The total of exploded charges
        // staying 0 shows the charge did not carry into the new run.
        Run("set totalKill 2", "set C4DestroyTime 5", "click btnRetry", "wait 6");
        Assert.NotSame(before, Game);
        Assert.Equal((0, 0), (GlobalConstant.totalKill, GlobalConstant.totalc4exploded));
        Assert.True(Level.partner_1.GetComponent<AI>().followPlayer);

        // From level 1, next gives level 2, whose tables say 5 kills and 2 charges.
        Run("click btnNext", "wait 0.1");
        Assert.Equal((2, 5, 2), (GlobalConstant.selectedlevel, GlobalConstant.targetKill, GlobalConstant.targetc4exploded));
        Assert.Equal("5", Game.targetKillText.text);

        Run("click btnMainMenu");
        Assert.Equal(MissionScene.Menu, Engine.ActiveScene);
    }
}

public class GamePlayTests : MissionTest
{
    [Fact]
    public void PauseStopsTheCountdownAndResumeSavesTheSlider()
    {
        Start();
        // While paused, Time.timeScale is 0, so the ten frames of wait 1 pass no time and the
        // countdown stays at 10.
        Run("set C4DestroyTime 10", "click btnPasue", "slider 0.8", "wait 1");
        Assert.True(Game.pauseMenu.activeSelf && !Game.gameOn.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(10, GlobalConstant.C4DestroyTime);
        Assert.Equal(0.8f, GlobalConstant.senstivity);

        // After resuming, ten 0.1 s frames should take about 1 s off; the 9.5 bound leaves slack.
        Run("click btnResume", "wait 1");
        Assert.Equal(0.8f, GameData.Instance.GetSenstivty());
        Assert.True(GlobalConstant.C4DestroyTime < 9.5f);
        Assert.False(Game.pauseMenu.activeSelf);
    }

    [Fact]
    public void HoldingTheC4ButtonTypesTheCodeAndDropsTheCharge()
    {
        Start();
        Run("click btnC4Ready");
        Assert.True(Locked && GlobalConstant.isInC4State);

        // After 30 frames with the button held, the code reaches 9 characters. One active object
        // named C4 exists, since Count skips the inactive model, the controls come back and the
        // countdown sits between 14.5 and 15 s.
        Run("c4 down", "wait 3");
        Assert.Equal(9, Game.txt.text.Length);
        Assert.Equal(1, MissionScene.Count("C4"));
        Assert.False(Locked);
        Assert.InRange(GlobalConstant.C4DestroyTime, 14.5f, 15);
    }

    [Fact]
    public void ReleasingEarlyStartsTheCodeOver()
    {
        Start();
        Run("click btnC4Ready", "c4 down", "wait 1");
        // Ten frames held give 4 characters. Letting go empties the code, and holding again starts
        // over from one character.
        Assert.Equal(4, Game.txt.text.Length);
        Run("c4 up", "wait 0.1");
        Assert.Equal("", Game.txt.text);
        Run("c4 down", "wait 0.1");
        Assert.Equal(1, Game.txt.text.Length);
        Run("wait 3");
        Assert.Equal(1, MissionScene.Count("C4"));
    }

    [Fact]
    public void ChangeToGunGivesTheControlsBackOnlyWhenTheC4ButtonIsUp()
    {
        Start();
        // Switching to the gun while the button is held is ignored; once the button is up, the
        // same click unlocks the controls.
        Run("click btnC4Ready", "c4 down", "wait 0.1", "click btnChangeToGunControll");
        Assert.True(Locked && GlobalConstant.isInC4State);

        Run("c4 up", "wait 0.1", "click btnChangeToGunControll");
        Assert.False(Locked || GlobalConstant.isInC4State);
    }

    [Fact]
    public void TheChargeBlowsOnceAtZero()
    {
        Start();
        // Point 1 with 1 s left: within 15 frames point 1 hides, wall 1's pieces fall free and
        // wall 0 stays kinematic. A further second adds no second explosion.
        Run("set c4pointId 1", "set C4DestroyTime 1", "wait 1.5");
        Assert.Equal(1, GlobalConstant.totalc4exploded);
        Assert.False(Game.C4PointList[1].activeSelf);
        Assert.All(Game.Walls[1].GetComponentsInChildren<Rigidbody>(), b => Assert.False(b.isKinematic));
        Assert.All(Game.Walls[0].GetComponentsInChildren<Rigidbody>(), b => Assert.True(b.isKinematic));
        Assert.True(GlobalConstant.isPartnerAIActive);
        Run("wait 1");
        Assert.Equal(1, GlobalConstant.totalc4exploded);
    }

    [Theory]
    [InlineData(2, 3)]
    [InlineData(5, 5)]
    public void SuccessShows2sAfterTheTargetsAndUnlocksOnlyTheNextLevel(int unlocked, int after)
    {
        Start(1);
        PlayerPrefs.SetInt("UnlockLevel", unlocked);
        int coins = GameData.Instance.GetCoins();
        Run("set coinsBoxTrigger true", "wait 0.1", "set totalKill 4", "set totalc4exploded 1", "wait 1.9");
        Assert.False(Game.gameSuccess.activeSelf);
        Run("wait 0.2");
        Assert.True(Game.gameSuccess.activeSelf && GlobalConstant.isSuccess);
        Assert.Equal(after, PlayerPrefs.GetInt("UnlockLevel", 1));
        Assert.Equal(coins + 1000, GameData.Instance.GetCoins());
    }

    [Fact]
    public void GameOverShows2sLaterAndSavesTheRunsCoinsOnce()
    {
        Start();
        int coins = GameData.Instance.GetCoins();
        // The panel is hidden 1.9 s after isGameOver and shown by 2.1 s. Three more seconds still
        // leave the coins exactly 1000 higher.
        Run("set coinsBoxTrigger true", "wait 0.1", "set isGameOver true", "wait 1.9");
        Assert.False(Game.gameOver.activeSelf);
        Run("wait 0.2");
        Assert.True(Game.gameOver.activeSelf);
        Run("wait 3");
        Assert.Equal(coins + 1000, GameData.Instance.GetCoins());
    }

    [Fact]
    public void CoinBoxShowsTheSplashUntilItsAnimationEvent()
    {
        Start();
        // The splash stays up after the trigger flag is consumed and goes only when the animation
        // event method is called.
        Run("set coinsBoxTrigger true", "wait 0.1");
        Assert.True(Game.coinsAddedSplash.activeSelf);
        Assert.False(GlobalConstant.coinsBoxTrigger);
        Run("event AnimEventCoinsSplash");
        Assert.False(Game.coinsAddedSplash.activeSelf);
    }

    [Fact]
    public void HudShowsTheTotalsAgainstTheTargets()
    {
        Start(1);
        // Level 1 targets 4 kills and 1 charge, and three grenades used shows as 3.
        Run("set totalKill 2", "set numOfGarnadUsed 3", "wait 0.1");
        Assert.Equal(("2", "4", "0", "1", "3"), (Game.totalKillText.text, Game.targetKillText.text,
            Game.totalC4Text.text, Game.targetC4Text.text, Game.garnadText.text));
    }
}

public class RecoveryOfferTests : MissionTest
{
    [Fact]
    public void WatchingTheVideoRestoresHealthAndClosesTheOffer()
    {
        Start();
        MissionScene.Player.hitPoints = 10;
        // The near-death offer stops time with timeScale 0.
        Run("set isNearToDie true", "wait 0.1");
        Assert.True(Game.recoverHealthPannel.activeSelf);
        Assert.Equal(0, Time.timeScale);

        // The ad stub calls back at once with Finished, so the reward, the closed panel and
        // timeScale 1 all come within the click.
        Run("click btnWatchVideoHealth");
        Assert.Equal(100, MissionScene.Player.hitPoints);
        Assert.False(Game.recoverHealthPannel.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void HealthIsOfferedOnceAMissionGrenadesEveryTimeAndNotNowGivesTimeBack()
    {
        Start();
        // After not now, the health offer does not return this mission, while the grenade offer
        // opens each time its flag is set.
        Run("set isNearToDie true", "wait 0.1", "click btnNotNow");
        Assert.False(Game.recoverHealthPannel.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Run("set isNearToDie true", "wait 0.1");
        Assert.False(Game.recoverHealthPannel.activeSelf);

        for (int i = 0; i < 2; i++)
        {
            Run("set isGarnadeFinished true", "wait 0.1");
            Assert.True(Game.recoverGarnadePannel.activeSelf);
            Run("click btnNotNow");
        }
    }

    [Fact]
    public void GrenadeAndLauncherVideosGrantTheirRewards()
    {
        Start();
        // The grenade video resets the used count to 0. The launcher video is clicked without its
        // panel open and still grants the stinger.
        Run("set numOfGarnadUsed 3", "set isGarnadeFinished true", "wait 0.1", "click btnWatchVideoGranade");
        Assert.Equal(0, GlobalConstant.numOfGarnadUsed);
        Assert.False(Game.recoverGarnadePannel.activeSelf);

        Run("set CanUseStinger false", "click btnWatchVideoStinger");
        Assert.True(GlobalConstant.CanUseStinger);
    }

    [Theory]
    [InlineData(ShowResult.Skipped)]
    [InlineData(ShowResult.Failed)]
    public void AVideoNotWatchedToTheEndGrantsNothing(ShowResult result)
    {
        Start();
        Advertisement.Result = result;
        MissionScene.Player.hitPoints = 10;
        Run("set isNearToDie true", "wait 0.1", "click btnWatchVideoHealth");
        Assert.Equal(10, MissionScene.Player.hitPoints);
        Assert.True(Game.recoverHealthPannel.activeSelf);
    }
}

public class SceneObjectTests : MissionTest
{
    [Fact]
    public void HelicopterDropSpawnsOnePerEntryUntilTheCountReachesIt()
    {
        Start();
        // Drops of 2 and 3: each entry adds one copy of each drop not yet at its count, so the
        // totals go 2, 4, 5 and then stay at 5.
        int[] spawned = Enumerable.Range(0, 4).Select(i =>
        {
            Run("enter HeliZone heli");
            return MissionScene.Count("drop");
        }).ToArray();
        Assert.Equal(new[] { 2, 4, 5, 5 }, spawned);
    }

    [Fact]
    public void InstructionsPlayInOrderAndWrap()
    {
        Start();
        var played = Enumerable.Range(0, 5).Select(i =>
        {
            // The first clip is playing after 3 s, each next one 12 s later, and after the third
            // the list starts over. Split takes the number from names such as instruction 1.
            Run(i == 0 ? "wait 3" : "wait 12");
            return MissionScene.Voice.clip.name;
        });
        Assert.Equal(new[] { "1", "2", "3", "1", "2" }, played.Select(n => n.Split(' ')[1]));
    }

    [Fact]
    public void InstructionsAreMutedWhilePausedAndPlayOnAfterResume()
    {
        Start();
        // While paused the voice is muted, and 20 s of paused frames do not move on from
        // instruction 1. After resuming, it plays at full volume and the next clip follows 12 s
        // later.
        Run("wait 3", "click btnPasue", "wait 0.1");
        Assert.Equal(0, MissionScene.Voice.volume);
        Run("wait 20", "click btnResume", "wait 0.1");
        Assert.Equal((1f, "instruction 1"), (MissionScene.Voice.volume, MissionScene.Voice.clip.name));
        Run("wait 12");
        Assert.Equal("instruction 2", MissionScene.Voice.clip.name);
    }

    [Fact]
    public void LandingHandsTheParachutingEnemyOver()
    {
        Start();
        // A collider tagged scene counts as landing: the enemy's AI is on, it is unparented, its
        // body pieces are tagged Flesh and the carrier is gone.
        Run("enter Parachute scene");
        GameObject enemy = MissionScene.Enemy;
        Assert.True(enemy.GetComponent<AI>().enabled);
        Assert.Null(enemy.transform.parent);
        Assert.All(enemy.GetComponentsInChildren<Rigidbody>(), b => Assert.Equal("Flesh", b.tag));
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Parachute");
    }

    [Fact]
    public void TriggersTouchedByAnotherTagDoNothing()
    {
        Start();
        // A toucher tagged Player is ignored by both triggers.
        Run("enter HeliZone Player", "enter Parachute Player");
        Assert.Equal(0, MissionScene.Count("drop"));
        Assert.False(MissionScene.Enemy.GetComponent<AI>().enabled);
    }

    [Fact]
    public void LauncherFiresTakesAFreeShotLocksThenOpensTheOffer()
    {
        Start();
        // Debug.Log writes to Console here, so the redirected output can be searched for launches.
        var log = new StringWriter();
        Console.SetOut(log);
        Run("set canLounchWeapon true", "press Fire", "wait 0.4");
        Assert.Equal(0, MissionScene.Launcher.ammo);
        Run("wait 1", "release Fire", "press Fire2", "wait 0.1");
        // WeaponController logs every call but stops the ammo at 0. So four launches are counted,
        // while the ammo ran from 3 to 0 within the first 0.4 s.
        Assert.Equal(4, log.ToString().Split("Missile launched").Length - 1);
        Assert.False(GlobalConstant.CanUseStinger);
        // The run ends with CanUseStinger false, the launcher offer open and time stopped.
        Assert.True(Game.recoverStingerPannel.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Weapon switched", log.ToString());
    }

    [Fact]
    public void UnderTouchControlsTheLauncherFiresFromTheTouchFireButton()
    {
        Start();
        // Under touch controls, one frame of Fire takes one shot, from 3 to 2. Some 1.5 s later
        // the offer is open and time is stopped.
        Run("control Mobile", "set canLounchWeapon true", "press Fire", "wait 0.1");
        Assert.Equal(2, MissionScene.Launcher.ammo);
        Run("wait 1.5");
        Assert.True(Game.recoverStingerPannel.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }
}
