// The start: does the engine's part for the mission scene. It builds the scene in code, the way
// loading it would (blank placeholders for art and sound), steps frames and passes on the
// player's input from standard input, one command a line; after each line it prints the state.
using System;
using System.Globalization;
using System.Linq;
using SolvoVik;
using Stores;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class MissionScene
{
    /// <summary>
    /// Scene names given to Engine.Register and LoadScene. PrintState compares Engine.ActiveScene
    /// with Mission to tell the menu from the mission.
    /// </summary>
    public const string Mission = "Mission", Menu = "FPS_Menu";
    /// <summary>
    /// Length of every table PerLevel builds. The hand-written level tables in Build also have six
    /// entries, so selectedlevel can run from 0 to 5.
    /// </summary>
    const int Levels = 6;

    /// <summary>
    /// Build sets these on each load of the mission, so after a reload they point at the new
    /// objects; Command, PrintState and the tests reach the scene through them.
    /// </summary>
    public static GamePlay Game;
    public static LevelHandler Level;
    public static FPSPlayer Player;
    public static TouchController Touch;
    public static WeaponBehavior Launcher;
    public static AudioSource Voice;
    public static GameObject Enemy;

    public static void Main(string[] args)
    {
        // The optional first argument is the 0-based level; a non-numeric one makes int.Parse
        // throw before anything loads.
        Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        PrintState();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Command(line);
            PrintState();
        }
    }

    /// <summary>Registers the scenes, sets the level as the menu would and loads the mission.</summary>
    public static void Start(int level)
    {
        // The menu builds nothing, so loading it leaves an empty scene. Register removes a name
        // before appending it, so a repeated Start keeps the order Menu then Mission, which
        // Application.LoadLevel by index relies on.
        Engine.Register(Menu, () => { });
        Engine.Register(Mission, Build);
        GlobalConstant.selectedlevel = level;
        // Load destroys the old objects and routines, runs Build and sends OnEnable. Start and
        // Update come only with the first Engine.Step, so the level is not set up until a wait.
        SceneManager.LoadScene(Mission);
    }

    public static void Command(string line)
    {
        // Empty entries are dropped, so an empty line has no w[0] and a missing argument has no
        // w[1]; either IndexOutOfRangeException is reported by the catch below.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (w[0])
            {
                case "wait":
                    // Rounded to tenths and stepped 0.1 s at a time: wait 1.5 gives 15 frames, and
                    // wait 0.04 gives none. Step scales each frame by Time.timeScale, so while
                    // paused the frames still run Update but pass no game time.
                    for (int i = (int)Math.Round(Number(w[1]) * 10); i > 0; i--) Engine.Step(0.1f);
                    break;
                case "click": Game.BtnClick(w[1]); break;
                case "c4":
                    if (w[1] == "down") Game.C4buttonDown(); else if (w[1] == "up") Game.C4buttonUp(); else throw new FormatException();
                    break;
                // Held is what Input.GetButton reads; a button stays held across waits until
                // release.
                case "press": Engine.Held.Add(w[1]); break;
                case "release": Engine.Held.Remove(w[1]); break;
                // Only the value is set and no change event fires, so the game sees it only when
                // its own code reads the slider on a later frame.
                case "slider": Game.senstivity.value = Number(w[1]); break;
                case "control": Object.FindObjectOfType<InputControl>().control = Enum.Parse<InputControl.Control>(w[1]); break;
                case "enter":
                    // A throwaway object stands for whatever touched the trigger, with the tag in
                    // w[2]. For example, enter HeliZone heli sends OnTriggerEnter with a collider
                    // tagged heli to each behaviour on the first object named HeliZone.
                    var toucher = new GameObject("toucher").AddComponent<Collider>();
                    toucher.tag = w[2];
                    Engine.Objects.First(o => o.name == w[1]).SendMessage("OnTriggerEnter", toucher);
                    // Destroyed again so it stays out of Engine.Objects and Count.
                    Object.Destroy(toucher.gameObject);
                    break;
                // Send passes null only to a method that takes a parameter, so event methods
                // without one work too.
                case "event": Game.gameObject.SendMessage(w[1], null); break;
                case "set":
                    // GlobalConstant is searched first, then GunHanddle. An unknown name leaves
                    // field null, and SetValue then throws, which the catch reports.
                    var field = typeof(GlobalConstant).GetField(w[1]) ?? typeof(GunHanddle).GetField(w[1]);
                    // Converted with the invariant culture to the field's type: set C4DestroyTime
                    // 1.5 stores 1.5f, and set coinsBoxTrigger true stores true.
                    field.SetValue(null, Convert.ChangeType(w[2], field.FieldType, CultureInfo.InvariantCulture));
                    break;
                default: Console.WriteLine("Unknown command: " + line); break;
            }
        }
        catch (Exception e)
        {
            // Exceptions thrown inside the game's own methods during a step land here too. For
            // wait, the frames left in that command are then skipped.
            Console.WriteLine($"Cannot do '{line}': {e.Message}");
        }
    }

    /// <summary>
    /// Invariant culture, so 0.8 parses the same on any locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Checks activeSelf, not the parents. The inactive templates that Drop makes are left out,
    /// while copies from Instantiate start active and count.
    /// </summary>
    public static int Count(string name) => Engine.Objects.Count(o => o.name == name && o.activeSelf);

    public static void PrintState()
    {
        // The menu scene has none of the mission's objects, so the static fields would point at
        // destroyed ones.
        if (Engine.ActiveScene != Mission)
        {
            Console.WriteLine($"scene {Engine.ActiveScene}: the main menu is shown");
            return;
        }
        GamePlay g = Game;
        var panels = new[] { g.gameOn, g.pauseMenu, g.gameOver, g.gameSuccess, g.recoverHealthPannel, g.recoverGarnadePannel,
            g.recoverStingerPannel, g.coinsAddedSplash, g.TimerObj }.Where(o => o.activeSelf).Select(o => o.name);
        var partners = new[] { Level.partner_1, Level.partner_2, Level.partner_3 }
            .Select(p => $"{p.activeSelf}/{p.GetComponent<AI>().followPlayer}/{p.GetComponent<AI>().leadPlayer}");
        Console.WriteLine($"scene {Mission} level {GlobalConstant.selectedlevel} timeScale {Time.timeScale} panels: {string.Join(" ", panels)}");
        Console.WriteLine($"kills {g.totalKillText.text}/{g.targetKillText.text} charges {g.totalC4Text.text}/{g.targetC4Text.text} "
            + $"grenades {g.garnadText.text} timer {g.timerText.text} code '{g.txt.text}' controls {(Touch.sticks[0].enableGetAxis ? "free" : "locked")}");
        Console.WriteLine($"coins {GameData.Instance.GetCoins()} UnlockLevel {PlayerPrefs.GetInt("UnlockLevel", 1)} hitPoints {Player.hitPoints} "
            + $"launcher ammo {Launcher.ammo} CanUseStinger {GlobalConstant.CanUseStinger}");
        // A wall reads True when all its pieces are kinematic, so a blown wall shows False.
        Console.WriteLine($"walls kinematic {string.Join(",", g.Walls.Select(w => w.GetComponentsInChildren<Rigidbody>().All(b => b.isKinematic)))} "
            + $"partners active/follow/lead {string.Join(" ", partners)} player at {Player.transform.position} camera Y {Level.FpsMain.rotation.eulerAngles.y}");
        // Build gives the voice no clip, and the enemy can lose its parent, so both fall back to
        // none.
        Console.WriteLine($"voice {Voice.clip?.name ?? "none"} volume {Voice.volume} spawned drops {Count("drop")} charges {Count("C4")} "
            + $"parachute enemy AI {Enemy.GetComponent<AI>().enabled} parent {Enemy.transform.parent?.gameObject.name ?? "none"} "
            + $"bodies {string.Join(",", Enemy.GetComponentsInChildren<Rigidbody>().Select(b => b.tag))}");
    }

    /// <summary>
    /// The new object joins Engine.Objects at once. SetActive here sends no OnEnable, because a new
    /// object is already active and switching it off sends nothing.
    /// </summary>
    static GameObject Obj(string name, bool active = true, GameObject parent = null)
    {
        var o = new GameObject(name);
        o.SetActive(active);
        o.transform.parent = parent?.transform;
        return o;
    }

    static T Add<T>(string name, bool active = true, GameObject parent = null) where T : Component, new() => Obj(name, active, parent).AddComponent<T>();

    /// <summary>
    /// The component is added switched off, so Engine gives it no Start, Update or OnEnable.
    /// Enabled is a plain field, so switching it on later sends no OnEnable either.
    /// </summary>
    static T Off<T>(GameObject o) where T : Behaviour, new()
    {
        var b = o.AddComponent<T>();
        b.enabled = false;
        return b;
    }

    static T[] PerLevel<T>(Func<int, T> make) => Enumerable.Range(0, Levels).Select(make).ToArray();

    /// <summary>
    /// One point per level, 100 apart along x at the given z. Level 5's player point is (500, 0,
    /// 0), and partner 1's is (500, 0, 2).
    /// </summary>
    static Transform[] Points(float z) => PerLevel(i =>
    {
        Transform t = Obj("position").transform;
        t.position = new Vector3(i * 100, 0, z);
        return t;
    });

    static GameObject Partner(int i)
    {
        var p = Obj("partner " + i, false);
        p.AddComponent<AI>().followPlayer = true;
        return p;
    }

    static GameObject Wall(int i)
    {
        var wall = Obj("wall " + i);
        for (int k = 0; k < 3; k++) Add<Rigidbody>("wall piece", true, wall).isKinematic = true;
        return wall;
    }

    /// <summary>
    /// Each drop gets its own inactive template and point; the two built below allow 2 and 3
    /// copies, five in all.
    /// </summary>
    static HeliGenObj.Obj Drop(int count) => new HeliGenObj.Obj { genObject = Obj("drop", false), genposition = Obj("drop point").transform, numOfObject = count };

    /// <summary>
    /// Runs on every load of the mission, so each reload gets all-new objects and static
    /// references.
    /// </summary>
    static void Build()
    {
        var player = Obj("Player");
        player.tag = "Player";
        Player = player.AddComponent<FPSPlayer>();
        // The hand-held charge is a hidden child of the player, which PlayerWeapons.C4On shows.
        player.AddComponent<PlayerWeapons>().C4anim = Add<Animator>("C4 in hand", false, player);
        player.AddComponent<InputControl>();
        var camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraControl>().playerObj = player;
        var sounds = Add<AudioSource>("Sounds");
        sounds.clip = new AudioClip { name = "click" };
        // SoundManager plays through GetComponent, so it must sit on the object that holds the
        // click source.
        sounds.gameObject.AddComponent<SoundManager>();
        Touch = Add<TouchController>("Touch controls");
        Touch.sticks = new[] { new TouchStick() };
        Touch.touchZones = Enumerable.Range(0, 7).Select(i => new TouchZone()).ToArray();

        var game = Obj("GameControll");
        // GamePlay's fields are filled after AddComponent. This works because no message reaches
        // the component until Load's OnEnable pass, which comes after Build returns.
        GamePlay g = Game = game.AddComponent<GamePlay>();
        g.gameOn = Obj("gameOn");
        g.pauseMenu = Obj("pauseMenu", false);
        g.gameOver = Obj("gameOver", false);
        g.gameSuccess = Obj("gameSuccess", false);
        g.recoverHealthPannel = Obj("recoverHealthPannel", false);
        g.recoverGarnadePannel = Obj("recoverGarnadePannel", false);
        g.recoverStingerPannel = Obj("recoverStingerPannel", false);
        g.coinsAddedSplash = Obj("coinsAddedSplash", false);
        g.TimerObj = Obj("TimerObj", false);
        g.garnadText = Add<Text>("garnadText");
        g.timerText = Add<Text>("timerText");
        g.totalKillText = Add<Text>("totalKillText");
        g.targetKillText = Add<Text>("targetKillText");
        g.totalC4Text = Add<Text>("totalC4Text");
        g.targetC4Text = Add<Text>("targetC4Text");
        g.senstivity = Add<Slider>("senstivity");
        g.c4ReadyBtn = Obj("c4ReadyBtn");
        g.c4ActivationBtn = Obj("c4ActivationBtn", false);
        g.btnChangeToGunControll = Obj("btnChangeToGunControll");
        g.playerUI = Obj("playerUI");
        g.txt = Add<TextMesh>("code");
        g.typeSoundClip = new AudioClip { name = "type" };
        g.audioSourceType = Add<AudioSource>("type sound");
        g.anim = Add<Animator>("C4 drop");
        g.C4Model = Obj("C4", false);
        g.StingerMessile = Obj("Stinger missile", false);
        // Two charge points and two walls, matched by index through GlobalConstant.c4pointId.
        g.C4PointList = new[] { Obj("C4 point 0"), Obj("C4 point 1") };
        g.Walls = new[] { Wall(0), Wall(1) };
        g.touchController = Touch;

        Level = Add<LevelHandler>("LevelHandler");
        Level.player = player;
        Level.gameControll = game;
        Level.partner_1 = Partner(1);
        Level.partner_2 = Partner(2);
        Level.partner_3 = Partner(3);
        Level.Envirement = Obj("Envirement", false);
        Level.playerPosition = Points(0);
        Level.partner_1_Pos = Points(2);
        Level.partner_2_Pos = Points(4);
        Level.partner_3_Pos = Points(6);
        Level.waypointGrop = PerLevel(i => Add<WaypointGroup>("waypoints " + i));
        Level.levelObjectList = PerLevel(i => Obj("level objects " + i, false));
        // Indexed by level. Level 1 gets 4 kills and 1 charge; level 5 gets a turn of 135, 10
        // kills and 2 charges.
        Level.Y_RotaionPlayer = new float[] { 0, 90, 180, 270, 45, 135 };
        Level.tagetkill = new[] { 3, 4, 5, 6, 8, 10 };
        Level.Numc4explosion = new[] { 1, 1, 2, 1, 2, 2 };
        Level.FpsMain = camera.transform;

        var instructions = Obj("Instructions").AddComponent<InstructionController>();
        Voice = instructions.source = instructions.gameObject.AddComponent<AudioSource>();
        instructions.instructionclip = Enumerable.Range(1, 3).Select(i => new AudioClip { name = "instruction " + i }).ToArray();

        Add<HeliGenObj>("HeliZone").ObjectActive = new[] { Drop(2), Drop(3) };

        // The enemy hangs under the parachute carrier with its navigation, AI, damage and attack
        // parts switched off. Its two body pieces start Untagged, and PrintState lists their tags.
        var carrier = Obj("Parachute");
        var parachute = carrier.AddComponent<ParachuteController>();
        parachute.rigidBody = carrier.AddComponent<Rigidbody>();
        parachute.collider = carrier.AddComponent<BoxCollider>();
        parachute.parachute = Obj("parachute", true, carrier);
        Enemy = Obj("Enemy", true, carrier);
        parachute.Enemy = Enemy.transform;
        parachute.agent = Off<NavMeshAgent>(Enemy);
        parachute.ai = Off<AI>(Enemy);
        parachute.characterDamage = Off<CharacterDamage>(Enemy);
        parachute.npcAttack = Off<NPCAttack>(Enemy);
        for (int k = 0; k < 2; k++) Add<Rigidbody>("body", true, Enemy);

        var launcher = Obj("Launcher");
        Launcher = launcher.AddComponent<WeaponBehavior>();
        Launcher.ammo = 3;
        // WeaponController finds WeaponBehavior with GetComponent, so the ammo it spends is this
        // object's.
        launcher.AddComponent<GunHanddle>().weapon = launcher.AddComponent<WeaponController>();
    }
}
