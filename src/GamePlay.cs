/*
 * Runs one mission's HUD and flow. Start resets the static GlobalConstant state and picks a digit
 * string to type out. Each frame, Update counts down a planted C4 charge and detonates it,
 * refreshes the kill and charge counters, raises the recovery offers, and schedules the success or
 * game-over panel. While the C4 button is held, the PlayText coroutine types the string one
 * character at a time, then drops the charge and starts a 15-second countdown; releasing the
 * button early stops it. BtnClick handles UI buttons by name. Coins from coin boxes collect in a
 * field and are saved once, when either end panel opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.Serialization;

public class GamePlay : MonoBehaviour
{

    public GameObject gameOn;
    public GameObject pauseMenu;
    public GameObject gameOver;
    public GameObject gameSuccess;

    public GameObject recoverHealthPannel;
    public GameObject recoverGarnadePannel;
    public GameObject recoverStingerPannel;

    /// <summary>
    /// Start picks one of these strings at random and PlayText types it while the C4 button is
    /// held. The hold time grows with its length at 0.3 s per character, so a nine-character entry
    /// needs about 2.7 s before the charge drops.
    /// </summary>
    string[] numberList = new string[] { "243678091", "443778091", "573678094", "743678080", "843678088", "554367800",
                                            "943698099",  "113618011",  "343673031",  "044678090"  };

    FPSPlayer FPSPlayerComponent;

    public Text garnadText;

    InputControl inputController;
    PlayerWeapons playerWeapons;

    /// <summary>
    /// Update sets this to false while the C4 button is held, and the "btnChangeToGunControll" case
    /// does nothing while it is false.
    /// </summary>
    bool switchControll = true;
    InputControl input;

    public GameObject c4ReadyBtn;
    public GameObject c4ActivationBtn;

    public GameObject playerUI;
    LevelLoadFade levelLoadFadeRef;

    public TextMesh  txt;
    string story;
    public GameObject C4Model;

    public GameObject StingerMessile;

    public AudioClip typeSoundClip;
    public AudioSource audioSourceType;

    public Animator anim;

    public Text timerText;
    public GameObject TimerObj;

    public Text totalKillText;
    public Text targetKillText;

    public Text totalC4Text;
    public Text targetC4Text;

    
    public GameObject[] C4PointList;
    public GameObject[] Walls;

    public GameObject btnChangeToGunControll;

    public TouchController touchController;

    SoundManager soundmanager;

    /// <summary>
    /// Stays 0 until the near-death panel has been shown, then becomes 1, so the health offer
    /// appears at most once per mission start.
    /// </summary>
    int recoverhealthCount;

    public Slider senstivity;

    /// <summary>
    /// Makes PlayText start only once per press, and lets the release branch stop it only if it was
    /// started.
    /// </summary>
    bool isStarttext;

    [HideInInspector]
    public bool isExploded;

    bool isPress;

    public GameObject coinsAddedSplash;

    /// <summary>
    /// Keeps the game-over panel from being scheduled again on later frames.
    /// </summary>
    bool isRun;

    /// <summary>
    /// Shared by both end panels, so the mission's coins are added to the saved total only once,
    /// whichever panel opens.
    /// </summary>
    bool isRunSuccess;

    int coins;

    bool isClickOnC4;
    // Use this for initialization
    void Start()
    {

        GlobalConstant.senstivity = GameData.Instance.GetSenstivty();

        timerText.text = GlobalConstant.C4DestroyTime + string.Empty;
        // Finds the player through the main camera's CameraControl.playerObj, so the scene needs a
        // camera tagged MainCamera.
        FPSPlayerComponent = Camera.main.GetComponent<CameraControl>().playerObj.GetComponent<FPSPlayer>();
        playerWeapons = FindObjectOfType<PlayerWeapons>();
        input = FindObjectOfType<InputControl>();
        txt.text = numberList[Random.Range(0, numberList.Length)];

        // The chosen string is kept in story and the visible text is cleared, so PlayText can
        // rebuild it one character at a time.
        story = txt.text;
        txt.text = string.Empty;

        // GlobalConstant fields are static and survive scene loads. Every mission start has to
        // reset them, or a retry would carry over the last run's kills, charges, countdown and
        // game-over state.
        GlobalConstant.C4Exlosion = false;
        GlobalConstant.C4DestroyTime = 0;
        GlobalConstant.totalKill = 0;
        GlobalConstant.totalc4exploded = 0;

        GlobalConstant.isGameOver = false;
        GlobalConstant.isSuccess = false;

        GlobalConstant.isPause = false;

        GlobalConstant.isPartnerAIActive = false;
        GlobalConstant.isPartnerDie = false;


        GlobalConstant.deathCountPartner = 0;

        GlobalConstant.isInC4State = false;

        soundmanager = FindObjectOfType<SoundManager>();

        isRun = false;

        recoverhealthCount = 0;

        gameOn.SetActive(true);
        GlobalConstant.isNearToDie = false;

        recoverHealthPannel.SetActive(false);
        recoverGarnadePannel.SetActive(false);

        // Time.timeScale persists across scene loads, and pause and the recovery panels set it to
        // 0, so every mission start unfreezes time.
        Time.timeScale = 1;

        // The slider shows the saved sensitivity. While paused, Update copies the slider value
        // back.
        senstivity.value = GlobalConstant.senstivity;
    }

    /// <summary>
    /// Hides the coin splash that Update turns on when a coin box is collected.
    /// </summary>
    public void AnimEventCoinsSplash()
    {
        coinsAddedSplash.SetActive(false);
    }
    /// <summary>
    /// Reached through Invoke two seconds after both targets are met. Setting isSuccess stops the
    /// gameplay part of Update.
    /// </summary>
    void GameSuccessPannel()
    {
        GlobalConstant.isSuccess = true;
        gameSuccess.SetActive(true);
        playerUI.SetActive(false);
        gameOn.SetActive(false);

        if (!isRunSuccess)
        {
            isRunSuccess = true;
            GameData.Instance.SetCoins(GameData.Instance.GetCoins() + coins);
        }
    }

    /// <summary>
    /// Reached through Invoke two seconds after game over is first seen. It also hides the C4 and
    /// gun-control buttons along with the HUD.
    /// </summary>
    void GameOverPannel()
    {
        gameOver.SetActive(true);
        playerUI.SetActive(false);
        gameOn.SetActive(false);
        c4ReadyBtn.SetActive(false);
        c4ActivationBtn.SetActive(false);
        btnChangeToGunControll.SetActive(false);

        if (!isRunSuccess)
        {
            isRunSuccess = true;
            GameData.Instance.SetCoins(GameData.Instance.GetCoins() + coins);
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        // isRun is set here, so the Invoke is queued only once even though isGameOver stays true.
        if(GlobalConstant.isGameOver && !isRun)
        {
            isRun = true;
            Invoke("GameOverPannel", 2f);
        }

        // While paused, the slider writes the sensitivity every frame. It is saved to GameData on
        // resume, retry or main menu.
        if (GlobalConstant.isPause)
        {
            GlobalConstant.senstivity = senstivity.value;
        }

        if(!GlobalConstant.isPause)
        {
            // PlayText sets the countdown to 15. "F0" rounds for display, so 14.6 shows as "15".
            // Time.deltaTime is 0 at timeScale 0, so the timer also stands still under a frozen
            // panel.
            if (GlobalConstant.C4DestroyTime > 0)
            {
                timerText.text = GlobalConstant.C4DestroyTime.ToString("F0");
                GlobalConstant.C4DestroyTime -= Time.deltaTime;
                GlobalConstant.C4Exlosion = false;

                isExploded = true;
            }
            else if (isExploded)
            {

                print("ISFuckingcallig");
                // Runs once per charge. It counts the explosion, hides the charge point at
                // GlobalConstant.c4pointId, and makes every Rigidbody under the Walls entry with
                // the same index non-kinematic so physics brings it down. C4PointList and Walls
                // must line up index for index.
                isExploded = false;
                TimerObj.SetActive(false);
                GlobalConstant.C4Exlosion = true;
                GlobalConstant.totalc4exploded++;
                C4PointList[GlobalConstant.c4pointId].SetActive(false);
                GlobalConstant.isInC4State = false;
                Rigidbody[] bodies = Walls[GlobalConstant.c4pointId].GetComponentsInChildren<Rigidbody>();
                foreach (Rigidbody item in bodies)
                {
                    item.isKinematic = false;
                }
                // Partner AI becomes active after the first detonation and stays active until the
                // next Start.
                GlobalConstant.isPartnerAIActive = true;

            }
        }
        
        // Everything below is gameplay. The recovery panels freeze time through timeScale but do
        // not set isPause, so this part keeps running under them.
        if (GlobalConstant.isSuccess || GlobalConstant.isGameOver || GlobalConstant.isPause)
        {
            return;
        }

        // coinsBoxTrigger is a one-shot flag. Clearing it means each box adds 1000 only once, and
        // the total is saved later in GameSuccessPannel or GameOverPannel.
        if (GlobalConstant.coinsBoxTrigger)
        {
            GlobalConstant.coinsBoxTrigger = false;
            coinsAddedSplash.SetActive(true);
            coins += 1000;
        }

        // The near-death offer freezes time until a panel button restores it; "btnNotNow" sets
        // timeScale back to 1.
        if (GlobalConstant.isNearToDie && recoverhealthCount == 0)
        {

            recoverhealthCount = 1;
            GlobalConstant.isNearToDie = false;

            recoverHealthPannel.SetActive(true);
            Time.timeScale = 0;

        }

        // Unlike the health offer, the grenade offer has no count, so it opens every time the flag
        // is raised.
        if (GlobalConstant.isGarnadeFinished)
        {
            GlobalConstant.isGarnadeFinished = false;
            recoverGarnadePannel.SetActive(true);
            Time.timeScale = 0;
        }

        totalKillText.text = GlobalConstant.totalKill + string.Empty;
        targetKillText.text = GlobalConstant.targetKill + string.Empty;

        totalC4Text.text = GlobalConstant.totalc4exploded + string.Empty;
        targetC4Text.text = GlobalConstant.targetc4exploded + string.Empty;

        // Both targets must be met. For example, with targetKill 10 and targetc4exploded 2,
        // reaching 10 kills and 2 explosions schedules success. A target of 0 charges leaves kills
        // alone to decide. The check fires again each frame until GameSuccessPannel sets
        // isSuccess.
        if (GlobalConstant.totalKill >= GlobalConstant.targetKill && GlobalConstant.totalc4exploded >= GlobalConstant.targetc4exploded && !GlobalConstant.isGameOver)
        {
            Invoke("GameSuccessPannel", 2f);

            // The unlock advances only when the highest unlocked level is the one being played.
            // For example, with UnlockLevel 3 and selectedlevel 2, 3 == 3 saves 4. On later frames
            // 4 != 3, so it increments once. Replaying level 0 changes nothing.
            int UnlockLevel = PlayerPrefs.GetInt("UnlockLevel", 1);

            if(UnlockLevel == GlobalConstant.selectedlevel + 1)
            {
                PlayerPrefs.SetInt("UnlockLevel", UnlockLevel + 1);
            }
            
           

        }

        garnadText.text = GlobalConstant.numOfGarnadUsed + string.Empty;

        // While held and before the charge is placed (isC4buttonPress still false), the C4
        // animation runs and typing starts once.
        if (isClickOnC4)
        {
            switchControll = false;
            // C4 Animation Start
            if (!GlobalConstant.isC4buttonPress)
            {
                playerWeapons.C4anim.SetBool("Start", true);
                if (!isStarttext)
                {
                    playerWeapons.C4On();
                    isStarttext = true;
                    StartCoroutine("PlayText");
                }
            }

            
        }
        else
        {
            // Releasing stops the animation and typing and clears the partial text, so the next
            // press types the string again from its first character.
            switchControll = true;
            playerWeapons.C4anim.SetBool("Start", false);
            if (isStarttext)
            {
                isStarttext = false;
                StopCoroutine("PlayText");
            }
            txt.text = string.Empty;

        }

    }

    /// <summary>
    /// Plays a tap sound per character and waits 0.3 s of scaled time between characters, so
    /// pausing freezes the typing. At the end it drops the charge at the player's position and
    /// starts the 15-second countdown. It also sets isC4buttonPress, so holding the button no
    /// longer restarts anything.
    /// </summary>
    IEnumerator PlayText()
    {

      

        foreach (char c in story)
        {
            txt.text += c;
            audioSourceType.clip = typeSoundClip;
            audioSourceType.Play();
            yield return new WaitForSeconds(.3f);
        }
        c4ReadyBtn.SetActive(false);
        anim.SetBool("IsDrop", true);
        c4ActivationBtn.SetActive(false);
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Instantiate(C4Model, player.transform.position, Quaternion.identity);
        playerWeapons.C4Off();
        TimerObj.SetActive(true);
        GlobalConstant.C4DestroyTime = 15;
        GlobalConstant.isC4buttonPress = true;
        c4ActivationBtn.SetActive(false);
        btnChangeToGunControll.SetActive(false);



        // Restores the same stick 0 and touch zones 1 to 6 that "btnC4Ready" disables. Zone 0 is
        // left alone by both.
        touchController.sticks[0].disableGui = false;
        touchController.touchZones[1].disableGui = false;
        touchController.touchZones[2].disableGui = false;
        touchController.touchZones[3].disableGui = false;
        touchController.touchZones[4].disableGui = false;
        touchController.touchZones[5].disableGui = false;
        touchController.touchZones[6].disableGui = false;

        touchController.sticks[0].enableGetAxis = true;
        touchController.touchZones[1].enableGetKey = true;
        touchController.touchZones[2].enableGetKey = true;
        touchController.touchZones[3].enableGetKey = true;
        touchController.touchZones[4].enableGetKey = true;
        touchController.touchZones[5].enableGetKey = true;
        touchController.touchZones[6].enableGetKey = true;



    }

    /// <summary>
    /// Pointer handlers only record the button state. Update reads it each frame and does the work.
    /// </summary>
    public void C4buttonUp()
    {
        isClickOnC4 = false;
    }

    public void C4buttonDown()
    {
        isClickOnC4 = true;
    }

    /// <summary>
    /// Button names arrive as strings from the UI and must match a case exactly. Any other name
    /// does nothing.
    /// </summary>
    public void BtnClick(string name)
    {
        switch (name)
        {
            case "btnPasue":

                Time.timeScale = 0;
                pauseMenu.SetActive(true);
                gameOn.SetActive(false);

                soundmanager.btnClickSound();

                GlobalConstant.isPause = true;
                break;

            case "btnResume":
                Time.timeScale = 1;
                pauseMenu.SetActive(false);
                gameOn.SetActive(true);

                soundmanager.btnClickSound();

                GlobalConstant.isPause = false;
                GameData.Instance.SetSenstivty(GlobalConstant.senstivity);
                break;

            case "btnRetry":
                Time.timeScale = 1;
                // Reloading the active scene runs Start again, which resets the static mission
                // state.
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);

                soundmanager.btnClickSound();

                GlobalConstant.isPause = false;
                GameData.Instance.SetSenstivty(GlobalConstant.senstivity);
                break;

            case "btnMainMenu":
                // Loads the menu scene by name, so "FPS_Menu" must be in the build.
                Application.LoadLevel("FPS_Menu");

                soundmanager.btnClickSound();

                GlobalConstant.isPause = false;
                GameData.Instance.SetSenstivty(GlobalConstant.senstivity);

                break;
            case "btnNext":
                // selectedlevel advances before the current scene reloads. LevelHandler reads it
                // when enabled to lay out the next level.
                GlobalConstant.selectedlevel++;
                Application.LoadLevel(Application.loadedLevel);

                soundmanager.btnClickSound();

                GlobalConstant.isPause = false;

                break;

            case "btnC4Ready":

                // Entering C4 mode hides and disables the movement stick and touch zones 1 to 6
                // until PlayText or "btnChangeToGunControll" restores them.
                touchController.sticks[0].disableGui = true;
                touchController.touchZones[1].disableGui = true;
                touchController.touchZones[2].disableGui = true;
                touchController.touchZones[3].disableGui = true;
                touchController.touchZones[4].disableGui = true;
                touchController.touchZones[5].disableGui = true;
                touchController.touchZones[6].disableGui = true;

                touchController.sticks[0].enableGetAxis = false;
                touchController.touchZones[1].enableGetKey = false;
                touchController.touchZones[2].enableGetKey = false;
                touchController.touchZones[3].enableGetKey = false;
                touchController.touchZones[4].enableGetKey = false;
                touchController.touchZones[5].enableGetKey = false;
                touchController.touchZones[6].enableGetKey = false;

                c4ActivationBtn.SetActive(true);
                c4ReadyBtn.SetActive(false);
                GlobalConstant.isInC4State = true;
                soundmanager.btnClickSound();
                playerWeapons.C4On();

                break;

            case "btnChangeToGunControll":
																				  
                // Works only when the C4 button is not held. It leaves C4 mode and gives back the
                // movement and touch controls.
                if (switchControll)
                {
                    GlobalConstant.isInC4State = false;

                    c4ActivationBtn.SetActive(false);
                    playerWeapons.C4Off();
                    btnChangeToGunControll.SetActive(false);

                    touchController.sticks[0].disableGui = false;
                    touchController.touchZones[1].disableGui = false;
                    touchController.touchZones[2].disableGui = false;
                    touchController.touchZones[3].disableGui = false;
                    touchController.touchZones[4].disableGui = false;
                    touchController.touchZones[5].disableGui = false;
                    touchController.touchZones[6].disableGui = false;

                    touchController.sticks[0].enableGetAxis = true;
                    touchController.touchZones[1].enableGetKey = true;
                    touchController.touchZones[2].enableGetKey = true;
                    touchController.touchZones[3].enableGetKey = true;
                    touchController.touchZones[4].enableGetKey = true;
                    touchController.touchZones[5].enableGetKey = true;
                    touchController.touchZones[6].enableGetKey = true;
                    soundmanager.btnClickSound();

                }
                

                break;

            case "btnWatchVideoHealth":
                // The watchVideo code tags which reward the ad is for: 5 health, 6 grenade and 7
                // stinger.
                GlobalConstant.watchVideo = 5;
                ShowRewardedAd();
                break;
            case "btnWatchVideoGranade":
                GlobalConstant.watchVideo = 6;
                ShowRewardedAd();
                break;
            case "btnNotNow":
                // Closes all three offers and unfreezes time, whichever one was open.
                recoverHealthPannel.SetActive(false);
                recoverGarnadePannel.SetActive(false);
                recoverStingerPannel.SetActive(false);

                Time.timeScale = 1;
                GlobalConstant.isPause = false;
                break;
            case "btnWatchVideoStinger":
                GlobalConstant.watchVideo = 7;
                ShowRewardedAd();
                break;
        }
    }

    /// <summary>
    /// Tries each ad source in turn: the Unity Ads "rewardedVideo" placement with a result
    /// callback, then the two other SDKs. If none is ready, nothing happens and the open offer
    /// stays up with time frozen. The third path mutes all audio through AudioListener.volume.
    /// </summary>
    public void ShowRewardedAd()
    {

        if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show("rewardedVideo", options);
        }
        else if (AppLovin.IsIncentInterstitialReady())
        {
            AppLovin.ShowRewardedInterstitial();
        }
        else if (Vungle.isAdvertAvailable(VungleScript.vunglePlacementID))
        {
            Vungle.playAd(VungleScript.vunglePlacementID);
            VungleScript.rewardedAd = true;
            AppController.adShowing = true;
            AudioListener.volume = 0;
        }

    }

    /// <summary>
    /// Only a finished ad calls Data.RewardedAdWatched. Skipped and failed ads are only logged.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {

        switch (result)
        {
            case ShowResult.Finished:
                Data.RewardedAdWatched();
                Debug.Log("The ad was successfully shown.");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
}
