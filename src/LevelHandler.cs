/*
 * Lays out the scene for GlobalConstant.selectedlevel when enabled. Every per-level array is
 * indexed by that value, so each one needs an entry for every level. It places the player and
 * three partners, sets the kill and C4 targets that GamePlay's win check reads, turns on that
 * level's object group and sets the camera's yaw.
 */
using UnityEngine;

public class LevelHandler : MonoBehaviour
{
    [Tooltip("Level Objects")]
    [Header("Level References")]
    public GameObject player;
    public GameObject gameControll;

  
    /// <summary>
    /// Each partner needs an AI component; level 5 reads and changes it.
    /// </summary>
    public GameObject partner_1;
    public GameObject partner_2;
    public GameObject partner_3;



    public GameObject Envirement;

    [Tooltip("Level Positions of Player")]
    [Header("Level Positions")]
    // level positions for player , mobs
    public Transform[] playerPosition;

    //level positions for Partner AI
    [Tooltip("Level Positions of Partners")]
    public Transform[] partner_1_Pos;
    public Transform[] partner_2_Pos;
    public Transform[] partner_3_Pos;

    [Header("Level Settings")]

    // waypoint group for Ai
    public WaypointGroup[] waypointGrop;

    // active level objects
    public GameObject[] levelObjectList;

    // player Y rotation
    public float[] Y_RotaionPlayer;

    // levelwise total kill
    public int[] tagetkill;

    // levelwis total C4 explosion
    public int[] Numc4explosion;

    // Fpsmain rotation
    public Transform FpsMain;

    // Use this for initialization
    void OnEnable()
    {
        // The environment and game controller are turned on before anything is placed.
        Envirement.SetActive(true);
        gameControll.SetActive(true);

        // On level 5 the partners lead the player along that level's waypoint group instead of
        // following.
        if (GlobalConstant.selectedlevel == 5)
        {
            partner_1.GetComponent<AI>().followPlayer = false;
            partner_2.GetComponent<AI>().followPlayer = false;
            partner_3.GetComponent<AI>().followPlayer = false;

            partner_1.GetComponent<AI>().leadPlayer = true;
            partner_2.GetComponent<AI>().leadPlayer = true;
            partner_3.GetComponent<AI>().leadPlayer = true;

            partner_1.GetComponent<AI>().waypointGroup = waypointGrop[GlobalConstant.selectedlevel];
            partner_2.GetComponent<AI>().waypointGroup = waypointGrop[GlobalConstant.selectedlevel];
            partner_3.GetComponent<AI>().waypointGroup = waypointGrop[GlobalConstant.selectedlevel];
        }
        

        //Position of Partner AI
        partner_1.transform.position = partner_1_Pos[GlobalConstant.selectedlevel].position;
        partner_2.transform.position = partner_2_Pos[GlobalConstant.selectedlevel].position;
        partner_3.transform.position = partner_3_Pos[GlobalConstant.selectedlevel].position;

        // Partners are moved before they are activated, so they appear at their level positions.
        partner_1.SetActive(true);
        partner_2.SetActive(true);
        partner_3.SetActive(true);

        // Total Kill And total C4 explosion
        GlobalConstant.targetKill = tagetkill[GlobalConstant.selectedlevel];
        // A zero C4 target lets kills alone decide the win in GamePlay.
        GlobalConstant.targetc4exploded = Numc4explosion[GlobalConstant.selectedlevel];

        // Levelwise Active Object
        levelObjectList[GlobalConstant.selectedlevel].SetActive(true);

        //Main Camaera Rotation
        FpsMain.rotation = Quaternion.Euler(0, Y_RotaionPlayer[GlobalConstant.selectedlevel], 0f);

        //Position of player
        player.transform.position = playerPosition[GlobalConstant.selectedlevel].position;

    }

    void Update()
    {
        if (GlobalConstant.selectedlevel == 2 || GlobalConstant.selectedlevel == 0)
        {
            if (GlobalConstant.isPartnerAIActive)
            {
            }
        }

    }




}
