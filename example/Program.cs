// The program's start: plays the engine's part. It saves the DualMode setting as the menu would,
// builds the scene that the scripts expect, then runs frames while the headset pitches the view.
using UnityEngine;

// With no argument the setting is "True", which DualModeSettingPicksTheView ties to the split view
// alone.
PlayerPrefs.SetString("DualMode", args.Length > 0 ? args[0] : "True");
Engine.NewScene();
var enemies = new List<GameObject>();

// Boxes are centred at height y, 1 by default like the player's centre, so a 2-high trigger there
// spans the player's body.
GameObject Thing(string name, float x, float z, Vector3 size, bool isTrigger = false, float y = 1)
{
    var g = new GameObject(name);
    g.transform.position = new Vector3(x, y, z);
    var c = g.AddComponent<Collider>();
    (c.size, c.isTrigger) = (size, isTrigger);
    return g;
}

GameObject Vampire(string name, float x, float z, GameObject wave = null)
{
    var v = new GameObject(name);
    v.transform.position = new Vector3(x, 0, z);
    v.transform.parent = wave?.transform;
    v.AddComponent<Animation>();
    v.AddComponent<AudioSource>();
    v.AddComponent<CapsuleCollider>().size = new Vector3(1, 2, 1);
    v.AddComponent<playVampiresound>().vampireSound = new AudioClip { name = "vampire scream" };
    var s = v.AddComponent<skeletonbite>();
    (s.attackAnim, s.deathAnim, s.roarAnim, s.idleAnim) = (new() { name = "attack" }, new() { name = "death" }, new() { name = "roar" }, new() { name = "idle" });
    // The enemies list feeds the status line, which shows only those active in the hierarchy.
    enemies.Add(v);
    return v;
}

new GameObject("game").AddComponent<GameManager>();
var player = new GameObject("player") { tag = "Player" };
player.transform.position = new Vector3(0, 1, 0);
var body = player.AddComponent<CharacterController>();
body.size = new Vector3(1, 2, 1);
player.AddComponent<CharacterMotor>();
player.AddComponent<AudioSource>();
var cam = new GameObject("camera") { tag = "MainCamera" };
cam.AddComponent<Camera>();
cam.transform.parent = player.transform;
GameObject plane = new("stop sign"), plane2 = new("walk sign");
plane.SetActive(false);
plane2.SetActive(false);
var fps = player.AddComponent<FPSInputController>();
var walk = player.AddComponent<walknstop>();
(fps.cam, fps.myPlane, fps.myPlane2, walk.cam, walk.myPlane, walk.myPlane2) = (cam, plane, plane2, cam, plane, plane2);
(fps.vampireUndead, fps.vampireUndead2) = (Vampire("vampire", 1.5f, 16), Vampire("vampire2", 4, 6));
// These stay hidden until the player enters vampiretrigger and creatureTrigger respectively.
fps.vampireUndead.SetActive(false);
fps.vampireUndead2.SetActive(false);
fps.vampireSound = new AudioClip { name = "vampire scream" };
fps.eric2 = new GameObject("eric2");
fps.eric2.AddComponent<Animation>();

// The bridge spans z 0 to 100 below the player's feet and is tagged bridges for the downward gaze.
Thing("bridge", 0, 50, new Vector3(4, .2f, 100), y: -.5f).tag = "bridges";
var trigger = new Vector3(4, 2, .5f);
// The path's triggers lie at z 4, 6, 8 and 9 and the solid hurdle at 19, all on the player's line
// x 0.
Thing("creatureTrigger", 0, 4, trigger, true);
Thing("trigger", 0, 6, trigger, true);
Thing("vampiretrigger", 0, 8, trigger, true);
Thing("trigger2", 0, 9, trigger, true);
Thing("eric2hurdleAnim", 0, 19, trigger);

var waves = Enumerable.Range(1, 3).Select(n => new GameObject("wave" + n)).ToArray();
foreach (var w in waves)
{
    // Only wave1 starts active. Each wave's two enemies stand at x 30, off the path, and enemysets
    // brings in the next wave once one is cleared.
    w.SetActive(w == waves[0]);
    Vampire(w.name + "a", 30, 0, w);
    Vampire(w.name + "b", 30, 5, w);
}
var sets = new GameObject("waves").AddComponent<enemysets>();
sets.enemyCollection = waves;

var views = new GameObject("views").AddComponent<multipref>();
(views.multiplayerfps, views.singleplayerfps, views.Joystick) = (new("split view"), new("single view"), new("joystick"));

string Shown(GameObject g) => g.activeSelf ? g.name : "-";
// 1200 frames of 0.02 s make 24 seconds, with a status line every 50 frames, once a second.
for (int frame = 1; frame <= 24 * 50; frame++)
{
    // The headset looks down at the bridge at 2 s (stop) and at 4 s (walk on).
    float t = frame * Time.deltaTime;
    // t % 2 < .5 within 1 < t < 5 leaves the windows 2–2.5 s and 4–4.5 s, each half a second at 45
    // degrees down.
    player.transform.eulerAngles = new Vector3(t % 2 < .5f && t > 1 && t < 5 ? 45 : 0, 0, 0);
    // Parenting doesn't carry the camera, so each frame sets it 0.6 above the player's centre with
    // the player's rotation.
    cam.transform.position = player.transform.position + new Vector3(0, .6f, 0);
    cam.transform.rotation = player.transform.rotation;
    Engine.Run();
    // By the end of the first frame, multipref's Start has picked the view.
    if (frame == 1)
        Console.WriteLine($"view: {Shown(views.multiplayerfps)}, {Shown(views.singleplayerfps)}, {Shown(views.Joystick)}");
    if (frame % 50 == 0)
        Console.WriteLine($"{t:F0}s at {player.transform.position} walking={FPSInputController.isMove} signs={Shown(plane)},{Shown(plane2)} " +
            $"health={GameManager.MAX_HEALTH} over={GameManager.GameOver} slope={body.slopeLimit} eric2=[{string.Join(",", fps.eric2.animation.playing)}] " +
            $"wave={sets.EnemyCollectionActive} enemies: " + string.Join(" ", enemies.Where(e => e.activeInHierarchy).Select(e => $"{e.name}[{string.Join(",", e.animation.playing)}]")));
}
