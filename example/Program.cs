// The start: does the engine's part of starting the game and no more. Level stands for the scene files
// (laid out in code, with blank sprites and clips), Program for the keyboard (standard input).
using System;
using System.Linq;
using System.Reflection;
using Torrotro.Scenes;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;

public static class Level
{
    public const float MaskAnimation = 0.5f, FallAnimation = 0.5f;
    private static Transform room2;

    // Registers the scenes and loads the first one, whose GameManager lists the given worlds.
    public static void Load(params SceneType[] worlds)
    {
        SceneManager.Register("Main", () => First(worlds));
        SceneManager.Register("Menu", () => new GameObject("PlayButton"));
        SceneManager.Register("Normal", Normal);
        SceneManager.Register("Cursed1", Cursed1);
        SceneManager.Register("Cursed2", Rooms);
        SceneManager.LoadSceneAsync("Main", LoadSceneMode.Additive);
    }

    public static GameObject Make(string name, float x, float y, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.position = new Vector3(x, y);
        return g;
    }

    public static Collider2D Box(GameObject g, bool isTrigger = true, float size = 1)
    {
        var c = g.AddComponent<Collider2D>();
        c.isTrigger = isTrigger;
        c.size = new Vector2(size, size);
        return c;
    }

    private static SceneGroup Group(SceneType type) =>
        new SceneGroup { sceneField = new SceneField().With("sceneName", type.ToString()), sceneType = type };

    private static void First(SceneType[] worlds)
    {
        var manager = new GameObject("GameManager");
        var volume = manager.AddComponent<Volume>();
        volume.profile = new VolumeProfile();
        volume.profile.components.Add(new Vignette());
        volume.profile.components.Add(new ChromaticAberration());

        var camera = Make("Main Camera", 0, 0);
        camera.transform.position = new Vector3(0, 0, -10);

        manager.AddComponent<GameManager>()
            .With("menuScene", Group(SceneType.Menu))
            .With("SceneList", worlds.Select(Group).ToList())
            .With("camFollow", camera.AddComponent<CamFollow>())
            .globalVolume = volume;

        var music = new GameObject("MusicManager");
        var musicManager = music.AddComponent<MusicManager>()
            .With("musicSource", music.AddComponent<AudioSource>())
            .With("effectsSource", music.AddComponent<AudioSource>());
        foreach (var f in typeof(MusicManager).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(musicManager, new AudioClip { name = f.Name });

        var player = Make("Player", 0, 0, "Player");
        player.AddComponent<Rigidbody2D>();
        Box(player, false);
        var animator = player.AddComponent<Animator>();
        animator.AddState("ChangeMask", MaskAnimation, new PB_ChangeMask());
        animator.AddState("HasFallen", FallAnimation, new PB_Fall());
        player.AddComponent<PlayerMovement>().With("spd", 5);
        player.AddComponent<StepPlayer>();

        var sign = Make("Sign", -3, 3);
        sign.AddComponent<SpriteRenderer>();
        sign.AddComponent<ChangeWorldSprite>()
            .With("normalSprite", new Sprite { name = "normal" })
            .With("cursedSprite", new Sprite { name = "cursed" });
    }

    // The normal world: the camera points, the mask, a pressure button with its door, the soldier.
    private static void Normal()
    {
        var points = new GameObject("CamPoints");
        points.AddComponent<CameraPoints>();
        room2 = Make("Room2", 20, 0).transform;
        room2.SetParent(points.transform);
        Rooms();

        Box(Make("MaskPickUp", 3, 0)).gameObject.AddComponent<PickUpMask>().With("doorToAppear", Door("MaskDoor", 6, 3, false));
        Door("ButtonDoor", 3, -6, true);

        var soldier = Make("Soldier", 20, -4, "Enemy");
        Box(soldier, false);
        soldier.AddComponent<Animator>();
        soldier.AddComponent<StepSoldier>();
        var ai = soldier.AddComponent<SoldierAI>();
        ai.speed = 1;
        ai.spawn = soldier.transform.position;
    }

    // A door with its pressure button three units below it.
    public static DoorControl Door(string name, float x, float y, bool isActive)
    {
        var button = Make(name + "Button", x, y + 3);
        Box(button);
        var door = Make(name, x, y);
        Box(door, false);
        var control = door.AddComponent<DoorControl>().With("ButtonConnect", button.AddComponent<TriggerButtonHoldMulti>());
        control.isActive = isActive;
        return control;
    }

    // The first cursed world: the ghost and the cursed platform with a box on it.
    private static void Cursed1()
    {
        Rooms();
        var ghost = Make("Ghost", 4, 4, "Enemy");
        Box(ghost, false);
        ghost.AddComponent<Animator>();
        ghost.AddComponent<Enemyfollow>().spawn = ghost.transform.position;

        Box(Make("Platform", -4, -3), true, 3).gameObject.AddComponent<CursedPlatform>();
        Box(Make("Box", -4, -3, "Box"), false);
    }

    // What every world has: the doorway into the second room and, there, a fall zone.
    private static void Rooms()
    {
        Box(Make("Doorway", 10, 0)).gameObject.AddComponent<Doorway>()
            .With("newPlayerPos", new Vector2(10, 0))
            .With("nextLevelPos", new Vector2(20, 0))
            .With("nextCamTransform", room2);
        Box(Make("FallZone", 25, 0, "Fall"));
    }
}

public static class Program
{
    private static bool playHeld;

    public static void Main()
    {
        Level.Load(SceneType.Normal, SceneType.Cursed1, SceneType.Cursed2);
        Step("");
        Step("");
        string line;
        while ((line = Console.ReadLine()) != null) Step(line);
    }

    // One frame of 0.1 s with the keys held: w a s d to move, m for the mask, p for the menu's Play button.
    private static void Step(string keys)
    {
        int Held(char c) => keys.Contains(c) ? 1 : 0;
        Host.SetInput("Move", new Vector2(Held('d') - Held('a'), Held('w') - Held('s')));
        Host.SetInput("Mask", (float)Held('m'));
        if (Held('p') == 1 && !playHeld) GameManager.instance.LoadGame();
        playHeld = Held('p') == 1;
        Host.Frame(0.1f);
        Console.WriteLine($"t={Time.time:F1} world={GameManager.instance._ActiveWorld} " +
            $"player={GameObject.Find("Player").transform.position} camera={GameObject.Find("Main Camera").transform.position}");
    }
}
