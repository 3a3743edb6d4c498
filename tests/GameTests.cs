using System.Linq;
using Torrotro.Scenes;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in's world is static: one test at a time, each in a new world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Seconds per frame; FramesOf divides durations by it and rounds, so a 0.5 s duration becomes
    /// 5 frames.
    /// </summary>
    private const float Dt = 0.1f;

    /// <summary>
    /// xUnit builds a new instance for every test, so this reset runs before each one.
    /// </summary>
    public GameTests() => Host.Reset();

    private static void Frames(int n) { for (int i = 0; i < n; i++) Host.Frame(Dt); }

    // The frames that one of the layout's animations lasts.
    private static int FramesOf(float seconds) => (int)System.MathF.Round(seconds / Dt);

    // Boots the example's layout, then presses the menu's Play button.
    private static void Play(params SceneType[] worlds)
    {
        // With no arguments all three worlds load; passing a subset lets a test run without
        // Cursed2.
        Level.Load(worlds.Length > 0 ? worlds : new[] { SceneType.Normal, SceneType.Cursed1, SceneType.Cursed2 });
        // Boot_loads_the_menu shows that after these two frames the menu is the active world and
        // PlayButton exists, so LoadGame has something to act on.
        Frames(2);
        GameManager.instance.LoadGame();
        Frames(2);
    }

    /// <summary>
    /// These properties search by name on every access, so they reach the current objects after
    /// scene loads and unloads.
    /// </summary>
    private static GameManager Game => GameManager.instance;
    private static Transform Player => GameObject.Find("Player").transform;
    private static Transform Camera => GameObject.Find("Main Camera").transform;

    private static void Move(float x, float y, int frames)
    {
        // The value stays set until changed, so Move(0, 0, n) is what releases movement.
        Host.SetInput("Move", new Vector2(x, y));
        Frames(frames);
    }

    // A mask press, then the frames that the mask animation takes.
    private static void PressMask()
    {
        // Releasing after one frame makes this a single press; some tests instead keep Mask held
        // to check that holding does not switch again.
        Host.SetInput("Mask", 1f);
        Frames(1);
        Host.SetInput("Mask", 0f);
        // Waits the animation's length in frames plus one more.
        Frames(FramesOf(Level.MaskAnimation) + 1);
    }

    private static void Until(System.Func<bool> done)
    {
        // Polls for at most 100 frames and never fails on its own; the asserts that follow catch a
        // condition that never held.
        for (int i = 0; i < 100 && !done(); i++) Frames(1);
    }

    // Exactly that world's roots are active (a button door hides itself unless it is open).
    private static void AssertShown(string world)
    {
        // Only world scenes are checked; the Main and Untitled scenes are skipped.
        foreach (var s in Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt).Where(s => s.name != "Main" && s.name != "Untitled"))
        {
            var roots = s.GetRootGameObjects();
            // A world counts as shown when all its non-door roots are active and at least one root
            // is; this must hold for the named world and fail for every other.
            Assert.Equal(s.name == world, roots.Where(g => g.GetComponent<DoorControl>() == null).All(g => g.activeSelf) && roots.Any(g => g.activeSelf));
        }
    }

    private static void AssertAt(float x, float y, Transform t)
    {
        Assert.InRange(t.position.x, x - 0.01f, x + 0.01f);
        Assert.InRange(t.position.y, y - 0.01f, y + 0.01f);
    }

    /// <summary>
    /// Counts plays since the last reset; one test clears the list first to count from that point.
    /// </summary>
    private static int Plays(string clip) => AudioSource.played.Count(c => c == clip);

    /// <summary>
    /// Counts entries into the animator state it is attached to, so a test can check that Restart
    /// was entered exactly once.
    /// </summary>
    private class Entered : StateMachineBehaviour
    {
        public int times;
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) => times++;
    }

    [Fact]
    public void Boot_loads_the_menu()
    {
        // Booting alone leaves the menu active, with no Play press.
        Level.Load(SceneType.Normal, SceneType.Cursed1);
        Frames(2);
        Assert.Equal(SceneType.Menu, Game._ActiveWorld);
        Assert.NotNull(GameObject.Find("PlayButton"));
    }

    [Fact]
    public void Play_loads_the_level_and_shows_the_normal_world()
    {
        Play();
        Assert.Null(GameObject.Find("PlayButton"));
        Assert.Equal(SceneType.Normal, Game._ActiveWorld);
        AssertShown("Normal");
        Assert.Equal("CamPoints", Camera.GetComponent<CamFollow>().target.gameObject.name);
        // Ambience starts once when the level loads.
        Assert.Equal(1, Plays("ambience"));
    }

    [Fact]
    public void Walk_sets_velocity_and_animation_and_footsteps_sound()
    {
        Play();
        var body = Player.GetComponent<Rigidbody2D>();
        var animator = Player.GetComponent<Animator>();
        Move(1, 1, 1);
        // A diagonal input gives (5, 5), so each axis moves at speed 5 with no normalising.
        Assert.Equal(new Vector2(5, 5), body.linearVelocity);
        // On a diagonal the animator gets VelX 0 and VelY 1.
        Assert.Equal((0f, 1f, true), (animator.GetFloat("VelX"), animator.GetFloat("VelY"), animator.GetBool("Moving")));
        Move(-1, 0, 1);
        Assert.Equal(-1f, animator.GetFloat("VelX"));
        Move(0, 0, 2);
        Assert.Equal(Vector2.zero, body.linearVelocity);
        Assert.False(animator.GetBool("Moving"));
        // The step is triggered by hand, so this checks only that a step plays the walking clip.
        Player.GetComponent<StepPlayer>().playStep();
        Assert.Equal(1, Plays("walking"));
    }

    [Fact]
    public void Mask_pickup_unlocks_the_mask_key_and_shows_its_door()
    {
        Play();
        // Before the pickup a mask press leaves the world unchanged.
        PressMask();
        Assert.Equal(SceneType.Normal, Game._ActiveWorld);

        // Six frames of walking right reach the pickup, which removes it and shows MaskDoor.
        Move(1, 0, 6);
        Assert.Null(GameObject.Find("MaskPickUp"));
        Assert.True(GameObject.Find("MaskDoor").activeSelf);
        Assert.Equal(1, Plays("pickUp"));
        PressMask();
        Assert.Equal(SceneType.Cursed1, Game._ActiveWorld);
    }

    [Fact]
    public void Mask_cycles_Normal_Cursed1_Cursed2_Normal_after_each_animation()
    {
        Play();
        var told = new System.Collections.Generic.List<SceneType>();
        Game.changeReality.AddListener(told.Add);
        var profile = Game.globalVolume.profile;
        profile.TryGet(out Vignette vignette);
        profile.TryGet(out ChromaticAberration chromatic);
        var sign = GameObject.Find("Sign").GetComponent<SpriteRenderer>();
        // Unlocks the mask directly instead of walking to the pickup.
        Game.UnlockMask();

        Host.SetInput("Mask", 1f);
        Move(1, 0, 2);
        AssertShown("Normal");
        // While the mask animation runs, the player stays at the origin despite the move input,
        // and the vignette and chromatic effects are on.
        AssertAt(0, 0, Player);
        Assert.Equal((0.4f, true, 0.35f), (vignette.intensity.value, chromatic.active, chromatic.intensity.value));
        Frames(FramesOf(Level.MaskAnimation));
        AssertShown("Cursed1");
        Assert.Equal("cursed", sign.sprite.name);
        Move(0, 0, 1);
        // Mask is still held here, yet the player moves, so holding the key does not start another
        // switch.
        Move(1, 0, 2);
        Assert.True(Player.position.x > 0);

        // Both inputs are cleared so the next presses start from released.
        Host.SetInput("Move", Vector2.zero);
        Host.SetInput("Mask", 0f);
        PressMask();
        AssertShown("Cursed2");
        PressMask();
        AssertShown("Normal");
        Assert.Equal("normal", sign.sprite.name);
        Assert.Equal((false, 0f), (chromatic.active, chromatic.intensity.value));
        // One changeReality event per switch, in cycle order.
        Assert.Equal(new[] { SceneType.Cursed1, SceneType.Cursed2, SceneType.Normal }, told);
        // Three switches give one putMask and one offMask, so one switch plays neither.
        Assert.Equal((1, 1), (Plays("putMask"), Plays("offMask")));
    }

    [Fact]
    public void Doorway_moves_the_player_and_a_key_and_sets_respawn_and_camera()
    {
        Play();
        var key = Level.Make("Key", 10.5f, 0.5f, "Key");
        Level.Box(key, false);
        // Stepping onto the doorway at x 9.2 moves the player and the key 10 units right within
        // one frame and sets the respawn point and camera to (20, 0).
        Player.position = new Vector3(9.2f, 0);
        Frames(1);
        AssertAt(19.2f, 0, Player);
        AssertAt(20.5f, 0.5f, key.transform);
        Assert.Equal(new Vector2(20, 0), Game.playerRespawnPos);
        AssertAt(20, 0, Camera);
        Assert.Equal(1, Plays("changingRoom"));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Fall_in_Cursed1_respawns_in_the_normal_world_and_restarts_the_animator(bool withCursed2)
    {
        // Runs with and without Cursed2 loaded.
        if (withCursed2) Play(); else Play(SceneType.Normal, SceneType.Cursed1);
        var restart = new Entered();
        Player.GetComponent<Animator>().AddState("Restart", 0, restart);
        Game.UnlockMask();
        PressMask();
        AssertShown("Cursed1");

        // Walking right from x 23.8 in Cursed1 triggers the fall: velocity drops to zero and the
        // fall clip plays once.
        Player.position = new Vector3(23.8f, 0);
        Move(1, 0, 2);
        Assert.Equal(Vector2.zero, Player.GetComponent<Rigidbody2D>().linearVelocity);
        Assert.Equal(1, Plays("fall"));
        // After the fall animation the player is at the origin and the Normal world is shown.
        Frames(FramesOf(Level.FallAnimation));
        AssertAt(0, 0, Player);
        Assert.Equal(SceneType.Normal, Game._ActiveWorld);
        AssertShown("Normal");
        Frames(FramesOf(Level.MaskAnimation) + 1);
        // The Restart state is entered once, after a further mask-animation wait.
        Assert.Equal(1, restart.times);

        Move(0, 0, 1);
        Host.SetInput("Mask", 1f);
        Move(1, 0, 2);
        // After respawn a held mask press again keeps the player at the origin during the switch.
        AssertAt(0, 0, Player);
    }

    [Fact]
    public void Ghost_steps_toward_the_player_in_Cursed1_and_stops_in_Normal()
    {
        Play(SceneType.Normal, SceneType.Cursed1);
        var ghost = GameObject.Find("Ghost").transform;
        Game.UnlockMask();
        PressMask();
        Assert.Equal(1, Plays("ghostTransform"));
        // The ghost transforms when Cursed1 starts, then reaches (4, 2) after its second step.
        Until(() => Plays("ghostMove") == 2);
        AssertAt(4, 2, ghost);

        // Normal and back to Cursed1 while that step is under way: only the new chase steps.
        PressMask();
        PressMask();
        Frames(15);
        Assert.Equal(3, Plays("ghostMove"));
        // Back in Normal the ghost's position and step count stay the same over 30 frames.
        PressMask();
        Frames(30);
        var (at, steps) = (ghost.position, Plays("ghostMove"));
        Frames(30);
        Assert.Equal((at, steps), (ghost.position, Plays("ghostMove")));
    }

    [Fact]
    public void Ghost_goes_back_to_spawn_when_it_or_the_player_is_far()
    {
        Play(SceneType.Normal, SceneType.Cursed1);
        var ghost = GameObject.Find("Ghost").transform;
        var atChaseStart = new System.Collections.Generic.List<Vector3>();
        // Records the ghost's position at every world switch; index 1 is the switch to Normal and
        // is skipped below.
        Game.changeReality.AddListener(_ => atChaseStart.Add(ghost.position));
        Game.UnlockMask();
        // The ghost starts far from (4, 4) and later the player is moved far away; in both cases
        // the ghost is at (4, 4) when Cursed1 begins.
        ghost.position = new Vector3(4, -4);
        PressMask();
        PressMask();
        Frames(30);
        ghost.position = new Vector3(5, 4);
        Player.position = new Vector3(20, 0);
        PressMask();
        Frames(30);
        var at = ghost.position;
        Frames(30);
        Assert.Equal(new[] { new Vector3(4, 4), new Vector3(4, 4) }, atChaseStart.Where((_, i) => i != 1));
        Assert.Equal(at, ghost.position);
    }

    [Fact]
    public void Soldier_walks_to_a_player_near_its_spawn_else_back()
    {
        Play();
        var soldier = GameObject.Find("Soldier").transform;
        Player.position = new Vector3(20, 0);
        // With the player at (20, 0), ten frames bring the soldier to (20, -3).
        Frames(10);
        AssertAt(20, -3, soldier);
        Player.position = new Vector3(0, 0);
        // Once the player is back at the origin, the soldier heads down (MovY -1) and reaches (20,
        // -4), then stops moving a frame later.
        Frames(5);
        var animator = soldier.GetComponent<Animator>();
        Assert.Equal((0f, -1f), (animator.GetFloat("MovX"), animator.GetFloat("MovY")));
        Frames(5);
        AssertAt(20, -4, soldier);
        Frames(1);
        Assert.False(animator.GetBool("Moving"));
    }

    [Fact]
    public void Button_hides_its_door_until_the_last_object_leaves()
    {
        Play();
        var door = GameObject.Find("ButtonDoor");
        var box = Level.Make("Box", 3, -3, "Box");
        // The box on the button at (3, -3) hides the door.
        Level.Box(box, false);
        Frames(1);
        Assert.False(door.activeSelf);
        Player.position = new Vector3(3, -3);
        Frames(1);
        // The player stepping on and off does not show the door while the box remains.
        Player.position = new Vector3(0, 0);
        Frames(1);
        Assert.False(door.activeSelf);
        // Moving the box away, the last object, shows the door.
        box.transform.position = new Vector3(0, -10);
        Frames(1);
        Assert.True(door.activeSelf);
    }

    [Fact]
    public void Four_key_door_opens_after_the_fourth_key_and_ignores_keys_while_opening()
    {
        // Builds the door by hand without Play, with a one-second opening time and sprites estado1
        // to estado5 registered through With.
        var door = new GameObject("Door");
        var renderer = door.AddComponent<SpriteRenderer>();
        var control = door.AddComponent<DoorControllerAdvanced>();
        control.triggerCollider = Level.Box(door);
        control.normalCollider = door.AddComponent<Collider2D>();
        control.tiempoAbrir = 1;
        var sprites = Enumerable.Range(1, 5).Select(i => new Sprite { name = "estado" + i }).ToArray();
        for (int i = 0; i < 5; i++) control.With("estado" + (i + 1), sprites[i]);
        Frames(1);

        GameObject key = null;
        for (int i = 1; i <= 5; i++)
        {
            key = Level.Make("Key", 0, 0, "Key");
            Level.Box(key, false);
            Frames(1);
            // Keys one to three each advance the sprite and are consumed; the fourth leaves
            // estado4 and starts opening; the fifth stays because the door ignores keys while
            // opening.
            Assert.Equal(i < 4 ? "estado" + (i + 1) : "estado4", renderer.sprite.name);
            Assert.Equal(i == 5, GameObject.Find("Key") != null);
        }
        // Ten frames cover the one-second opening, after which the sprite is estado5 and both
        // colliders are off.
        Frames(10);
        Assert.Equal("estado5", renderer.sprite.name);
        Assert.False(control.triggerCollider.enabled || control.normalCollider.enabled);
        Assert.False(key == null);
    }

    [Fact]
    public void Cursed_platform_carries_a_box_through_worlds_and_drops_it_in_the_active_world()
    {
        Play();
        var platform = GameObject.Find("Platform").transform;
        var box = GameObject.Find("Box").transform;
        Game.UnlockMask();
        PressMask();
        Assert.True(box.gameObject.activeInHierarchy);
        // Moving the platform moves the box in the same step, with no frame in between.
        platform.position = new Vector3(-3, -3);
        AssertAt(-3, -3, box);

        // Off the platform, after one frame the box has no parent and sits in the active Cursed1
        // scene, so switching to Cursed2 hides it.
        box.position = new Vector3(-10, -3);
        Frames(1);
        Assert.Null(box.parent);
        Assert.Equal("Cursed1", box.gameObject.scene.name);
        PressMask();
        Assert.False(box.gameObject.activeInHierarchy);
    }

    [Fact]
    public void Camera_follows_CamPoints_which_survive_scene_unloads()
    {
        Play();
        // CamPoints still exists after Normal unloads, and the camera follows it the next frame at
        // z -10.
        SceneManager.UnloadSceneAsync("Normal");
        Frames(1);
        var points = GameObject.Find("CamPoints");
        points.transform.position = new Vector3(3, 4);
        Frames(1);
        Assert.Equal(new Vector3(3, 4, -10), Camera.position);
    }

    [Fact]
    public void Without_a_MusicManager_the_pickup_mask_and_doorway_still_work()
    {
        Play();
        Object.Destroy(GameObject.Find("MusicManager"));
        Frames(1);
        // The log is cleared after MusicManager is gone, so only later plays count.
        AudioSource.played.Clear();
        Move(1, 0, 6);
        Assert.Null(GameObject.Find("MaskPickUp"));
        PressMask();
        AssertShown("Cursed1");
        Player.position = new Vector3(9.2f, 0);
        Frames(1);
        Assert.Equal(new Vector2(20, 0), Game.playerRespawnPos);
        // Only ghost clips may play; the pickup, mask and doorway still work but play nothing.
        Assert.Empty(AudioSource.played.Where(c => c != "ghostMove" && c != "ghostTransform"));
    }
}
