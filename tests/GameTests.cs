using UnityEngine;
using Xunit;

// The stand-in keeps one static scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static readonly AnimationClip attack = new() { name = "attack" }, death = new() { name = "death" },
        roar = new() { name = "roar" }, idle = new() { name = "idle" };

    static GameObject Box(string name, Vector3 position, Vector3 size, bool isTrigger = false)
    {
        var g = new GameObject(name);
        g.transform.position = position;
        var c = g.AddComponent<Collider>();
        c.size = size;
        c.isTrigger = isTrigger;
        return g;
    }

    /// <summary>
    /// The wave parent lets the wave's GetComponentsInChildren find this enemy until it is
    /// destroyed.
    /// </summary>
    static skeletonbite Enemy(Vector3 position, GameObject wave = null)
    {
        var e = new GameObject("vampire");
        e.transform.position = position;
        e.transform.parent = wave?.transform;
        e.AddComponent<Animation>();
        e.AddComponent<AudioSource>();
        e.AddComponent<CapsuleCollider>().size = new Vector3(1, 2, 1);
        var s = e.AddComponent<skeletonbite>();
        (s.attackAnim, s.deathAnim, s.roarAnim, s.idleAnim) = (attack, death, roar, idle);
        return s;
    }

    // The player stands with its centre one unit up; it carries the camera for the gaze and the signal planes.
    static GameObject Player(Vector3 position, string tag = "Player")
    {
        // Player clears the scene, so a test calls it before creating anything else.
        Engine.NewScene();
        // These statics outlive the scene: one test sets Horizontal to 1, and GameManager resets
        // its fields only in its own Start, which most tests never run.
        Input.axes["Horizontal"] = 0;
        (GameManager.isPause, GameManager.GameOver, GameManager.MAX_HEALTH) = (false, false, 100);
        var p = new GameObject("player") { tag = tag };
        p.transform.position = position;
        p.AddComponent<CharacterController>().size = new Vector3(1, 2, 1);
        p.AddComponent<CharacterMotor>();
        // Camera.main looks for the MainCamera tag, so only the gaze test, which tags the player
        // that way, makes it find this Camera.
        p.AddComponent<Camera>();
        return p;
    }

    /// <summary>
    /// dynamic is needed because walknstop and FPSInputController each declare their own cam,
    /// myPlane and myPlane2 with no common type; a type lacking them fails at run time, not at
    /// compile time.
    /// </summary>
    static T Signal<T>(GameObject player) where T : MonoBehaviour, new()
    {
        dynamic s = player.AddComponent<T>();
        (s.cam, s.myPlane, s.myPlane2) = (player, new GameObject("plane"), new GameObject("plane2"));
        return s;
    }

    static StringWriter Console()
    {
        var w = new StringWriter();
        System.Console.SetOut(w);
        return w;
    }

    static int Lines(StringWriter w, string text) => w.ToString().Split('\n').Count(l => l.Contains(text));

    [Fact]
    public void WaveClearsOnceItsEnemiesAreDestroyedAndTheNextComesTwoSecondsLater()
    {
        Player(new Vector3(50, 1, 0));
        var waves = new[] { new GameObject("wave1"), new GameObject("wave2"), new GameObject("wave3") };
        waves[1].SetActive(false);
        waves[2].SetActive(false);
        var enemies = new[] { Enemy(new Vector3(0, 0, 0), waves[0]), Enemy(new Vector3(0, 0, 5), waves[0]) };
        Enemy(new Vector3(0, 0, 10), waves[1]);
        var sets = new GameObject("enemies").AddComponent<enemysets>();
        sets.enemyCollection = waves;
        Engine.Run(5);
        enemies[0].death();
        // After 150 frames (3 s) the first enemy is gone, yet the wave stays current while its
        // second enemy lives.
        Engine.Run(150);
        Assert.Equal(0, sets.EnemyCollectionActive);
        enemies[1].death();
        // 115 frames (2.3 s) pass the second enemy's removal, which the roaring test places 105 to
        // 110 frames after death(), so the index is already 1 while the next wave stays hidden;
        // 100 more frames (2 s) bring it in.
        Engine.Run(115);
        Assert.Equal(1, sets.EnemyCollectionActive);
        Assert.False(waves[1].activeSelf);
        Assert.False(enemysets.checkpointclear);
        Engine.Run(100);
        Assert.True(waves[1].activeSelf);
        Assert.True(enemysets.checkpointclear);
    }

    [Theory]
    [InlineData("True", true, false, false)]
    [InlineData("False", false, true, true)]
    [InlineData("maybe", true, true, true)]
    public void DualModeSettingPicksTheView(string mode, bool split, bool single, bool joystick)
    {
        Engine.NewScene();
        PlayerPrefs.SetString("DualMode", mode);
        var m = new GameObject("views").AddComponent<multipref>();
        (m.multiplayerfps, m.singleplayerfps, m.Joystick) = (new GameObject("split"), new GameObject("single"), new GameObject("joystick"));
        Engine.Run();
        // Any value other than True or False leaves all three views active, as they were created.
        Assert.Equal((split, single, joystick), (m.multiplayerfps.activeSelf, m.singleplayerfps.activeSelf, m.Joystick.activeSelf));
    }

    [Fact]
    public void VampireSoundPlaysOnceAtVolumeTwoOnStart()
    {
        Engine.NewScene();
        var v = new GameObject("vampire");
        v.AddComponent<AudioSource>();
        v.AddComponent<playVampiresound>().vampireSound = new AudioClip { name = "scream" };
        var w = Console();
        // Ten frames, one line: the sound comes from Start, not from every Update.
        Engine.Run(10);
        Assert.Equal(1, Lines(w, "plays scream at volume 2"));
    }

    [Fact]
    public void EnemyFacesAndBitesThePlayerInReachButIdlesWhilePausedOrOver()
    {
        var player = Player(new Vector3(2, 1, 0));
        var enemy = Enemy(new Vector3(0, 0, 0));
        foreach (var (pause, over) in new[] { (true, false), (false, true) })
        {
            (GameManager.isPause, GameManager.GameOver) = (pause, over);
            Engine.Run(5);
            Assert.True(enemy.animation.IsPlaying("idle"));
            Assert.Equal(100, GameManager.MAX_HEALTH);
        }
        GameManager.GameOver = false;
        Engine.Run();
        Assert.True(enemy.animation.IsPlaying("attack"));
        Assert.Equal(4, enemy.animation["attack"].layer);
        Assert.Equal(97.5f, GameManager.MAX_HEALTH);
        // Each frame in reach takes 2.5, so 60 frames give 100 − 150 = −50: nothing stops the
        // bites at zero, and no GameManager in this scene sets GameOver.
        Engine.Run(59);
        Assert.Equal(100 - 60 * 2.5f, GameManager.MAX_HEALTH);
        // The enemy faces +x, towards the player, but stays level although the player's centre is
        // one unit higher.
        Assert.Equal(1, enemy.transform.forward.x, 3);
        Assert.Equal(0, enemy.transform.forward.y, 3);
    }

    [Fact]
    public void EnemyRoarsAtAnythingElseAndAfterDeathNeitherRoarsNorBitesAndGoes()
    {
        Player(new Vector3(2, 1, 0));
        var wave = new GameObject("wave");
        var enemy = Enemy(new Vector3(0, 0, 0), wave);
        // The wall at x 1 stands on the line from the enemy (x 0) to the player (x 2), so the
        // enemy roars at it instead of biting.
        var wall = Box("wall", new Vector3(1, 1, 0), new Vector3(.2f, 2, 2));
        Engine.Run();
        Assert.True(enemy.animation.IsPlaying("roar"));
        Assert.Equal(100, GameManager.MAX_HEALTH);
        enemy.death();
        Assert.False(enemy.gameObject.collider.enabled);
        Assert.False(enemy.audio.enabled);
        wall.SetActive(false);
        Engine.Run(105);
        Assert.Equal(new[] { "death" }, enemy.animation.playing);
        Assert.Equal(100, GameManager.MAX_HEALTH);
        // The enemy is still in the wave 105 frames after death() and gone 5 frames later, so its
        // removal comes between 2.1 and 2.2 s after that call.
        Assert.Single(wave.GetComponentsInChildren<CapsuleCollider>());
        Engine.Run(5);
        Assert.Empty(wave.GetComponentsInChildren<CapsuleCollider>());
    }

    // The same gaze drives walknstop and FPSInputController, each with its own copy of the code.
    [Fact]
    public void WalknstopGazeAtBridgeFlipsWalkingAndSignals() => Gaze<walknstop>(() => walknstop.isMove);

    [Fact]
    public void PlayerGazeAtBridgeFlipsWalkingAndSignals() => Gaze<FPSInputController>(() => FPSInputController.isMove);

    static void Gaze<T>(Func<bool> isMove) where T : MonoBehaviour, new()
    {
        var player = Player(new Vector3(0, 1, 0), "MainCamera");
        Box("bridge", new Vector3(0, -.5f, 0), new Vector3(4, .2f, 100)).tag = "bridges";
        dynamic gaze = Signal<T>(player);
        GameObject plane = gaze.myPlane, plane2 = gaze.myPlane2;
        void Look(float pitch, int frames, bool moving, bool shows, bool shows2)
        {
            player.transform.eulerAngles = new Vector3(pitch, 0, 0);
            Engine.Run(frames);
            Assert.Equal((moving, shows, shows2), (isMove(), plane.activeSelf, plane2.activeSelf));
        }
        // Each tuple is (walking, myPlane shown, myPlane2 shown). Looking down for 25 frames (0.5
        // s) stops the player under myPlane, 10 more frames swap to myPlane2, and a 20 degree look
        // hides both. Looking down again restarts walking within 15 frames with myPlane2, then
        // shows myPlane after 10 more frames and neither after 20 more.
        Look(0, 5, true, false, false);
        Look(45, 25, false, true, false);
        Look(45, 10, false, false, true);
        Look(20, 5, false, false, false);
        Look(45, 15, true, false, true);
        Look(45, 10, true, true, false);
        Look(45, 20, true, false, false);
    }

    [Fact]
    public void PlayerWalksOnBySteersAndStandsStillWhenStopped()
    {
        var player = Player(new Vector3(0, 1, 0));
        var motor = player.GetComponent<CharacterMotor>();
        Signal<FPSInputController>(player);
        // At z input 0.16, speed 6 and 0.02 s a frame, the step is 0.0192. The motor updates
        // before FPSInputController and so lags a frame, and 50 frames give 49 × 0.0192 ≈ 0.94.
        Engine.Run(50);
        Assert.Equal((0, .16f), (motor.inputMoveDirection.x, MathF.Round(motor.inputMoveDirection.z, 4)));
        Assert.InRange(player.transform.position.z, .9f, .96f);
        Assert.Equal(-1, Screen.sleepTimeout);
        // The asserted numbers fit an input of (Horizontal, 0.4) whose length is capped at 1 and
        // then squared: 0.4² gives the 0.16 above, and with Horizontal 1 the capped length 1
        // leaves (1, 0.4)/√1.16.
        Input.axes["Horizontal"] = 1;
        Engine.Run();
        Assert.Equal(1 / MathF.Sqrt(1.16f), motor.inputMoveDirection.x, 4);
        Assert.Equal(.4f / MathF.Sqrt(1.16f), motor.inputMoveDirection.z, 4);
        Engine.Run(10);
        Assert.InRange(player.transform.position.x, 1.1f, 1.12f);
        FPSInputController.isMove = false;
        Engine.Run();
        var stop = player.transform.position;
        Engine.Run(10);
        Assert.Equal(stop, player.transform.position);
    }

    [Fact]
    public void PathTriggersRevealSoundSetSlopesAndTheHurdleMakesEric2Talk()
    {
        var player = Player(new Vector3(0, 1, 0));
        player.AddComponent<AudioSource>();
        var fps = Signal<FPSInputController>(player);
        (fps.vampireUndead, fps.vampireUndead2, fps.eric2) = (new("vampire"), new("vampire2"), new("eric2"));
        fps.vampireUndead2.AddComponent<Animation>();
        fps.eric2.AddComponent<Animation>();
        fps.vampireUndead.SetActive(false);
        fps.vampireUndead2.SetActive(false);
        fps.vampireSound = new AudioClip { name = "scream" };
        var w = Console();
        GameObject Enter(string name, int z, bool isTrigger = true, int frames = 1)
        {
            // Placing the player at the box's centre makes the overlap, and its message, arrive in
            // the next frame.
            var g = Box(name, new Vector3(0, 1, z), new Vector3(4, 2, .5f), isTrigger);
            player.transform.position = g.transform.position;
            Engine.Run(frames);
            return g;
        }
        Assert.False(Enter("vampiretrigger", 10).activeSelf);
        Assert.True(fps.vampireUndead.activeSelf);
        // The creature trigger hides itself, reveals the second vampire and screams once through
        // the player's AudioSource; idleArmed starts 241 to 255 frames after entering.
        Assert.False(Enter("creatureTrigger", 20, true, 240).activeSelf);
        Assert.True(fps.vampireUndead2.activeSelf);
        Assert.Equal(1, Lines(w, "player plays scream at volume 2"));
        Assert.False(fps.vampireUndead2.animation.IsPlaying("idleArmed"));
        Engine.Run(15);
        Assert.True(fps.vampireUndead2.animation.IsPlaying("idleArmed"));
        var slope = player.GetComponent<CharacterController>();
        Enter("trigger", 30);
        Assert.Equal(80, slope.slopeLimit);
        Enter("trigger2", 40);
        Assert.Equal(60, slope.slopeLimit);
        // This box is solid, so it reaches the script as OnCollisionEnter rather than
        // OnTriggerEnter.
        Enter("eric2hurdleAnim", 50, false);
        Assert.True(fps.eric2.animation.IsPlaying("talk"));
        Assert.Equal(2, fps.eric2.animation["talk"].layer);
    }

    [Fact]
    public void GameIsOverOnceHealthRunsOut()
    {
        Engine.NewScene();
        (GameManager.isPause, GameManager.GameOver, GameManager.MAX_HEALTH) = (true, true, 0);
        // The statics start dirty so that the first frame shows GameManager's Start resetting
        // them.
        new GameObject("game").AddComponent<GameManager>();
        Engine.Run();
        Assert.Equal((false, false, 100f), (GameManager.isPause, GameManager.GameOver, GameManager.MAX_HEALTH));
        GameManager.MAX_HEALTH = 2.5f;
        Engine.Run();
        Assert.False(GameManager.GameOver);
        // Health of exactly 0 already ends the game.
        GameManager.MAX_HEALTH -= 2.5f;
        Engine.Run();
        Assert.True(GameManager.GameOver);
    }
}
