using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// shared/JOBS.md's jobs on the stand-ins; one class, so one at a time.
public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this resets the scene and GameState's statics
    /// before every one; SteamVR devices outlive NewScene, which is why Hand clears them.
    /// </summary>
    public JobTests() { Engine.NewScene(); GameState.RoundTime = 0; GameState.ghostsLeft = 25; }

    static void Run(int frames) { for (int i = 0; i < frames; i++) Engine.Frame(); }

    /// <summary>
    /// Debug.Log writes to the console, so swapping Console.Out captures what scripts log; finally
    /// restores the writer even if Run throws.
    /// </summary>
    static string Log(int frames)
    {
        var (output, log) = (Console.Out, new StringWriter());
        Console.SetOut(log);
        try { Run(frames); return log.ToString(); } finally { Console.SetOut(output); }
    }

    /// <summary>
    /// The name carries x, so x 3 gives At3, the name Gaze expects in its message.
    /// </summary>
    static GameObject At(float x, float z, string tag = "Untagged")
    {
        var placed = new GameObject("At" + x) { tag = tag };
        placed.transform.position = new Vector3(x, 0, z);
        return placed;
    }

    static Ghost NewGhost(float x, float z, bool spotted = true)
    {
        var ghost = At(x, z, "Ghost").AddComponent<Ghost>();
        ghost.gameObject.AddComponent<CapsuleCollider>();
        ghost.isSpotted = spotted;
        new GameObject("Mesh").AddComponent<MeshRenderer>().transform.parent = ghost.transform;
        return ghost;
    }

    /// <summary>
    /// GetComponentsInChildren skips inactive objects, so on an inactive ghost the array is empty
    /// and indexing it throws.
    /// </summary>
    static float Alpha(Component ghost) => ghost.GetComponentsInChildren<MeshRenderer>()[0].material.color.a;
    /// <summary>
    /// FindObjectOfType sees only objects still in the scene, and Destroy removes them at the end
    /// of a frame, so a frame must run before this is true.
    /// </summary>
    static bool Gone<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>() == null;
    static Text NewGameState() => new GameObject("State").AddComponent<GameState>().catchText = new GameObject("Text").AddComponent<Text>();

    /// <summary>
    /// Devices are static and shared between tests, so stale pulses and held buttons are cleared
    /// here.
    /// </summary>
    static SteamVR_Controller.Device Hand(int index, out GameObject hand)
    {
        (hand = new GameObject("Hand")).AddComponent<SteamVR_TrackedObject>().index = index;
        var device = SteamVR_Controller.Input(index);
        device.pulses.Clear();
        device.buttons = 0;
        return device;
    }

    [Fact]
    public void CatchCountAndWin()
    {
        var text = NewGameState();
        Run(1);
        Assert.Equal("25", text.text);
        // After 25 catches one frame runs, then the clock reading is kept and one more frame must
        // leave it unchanged.
        for (int i = 0; i < 25; i++) GameState.CatchGhost();
        Run(1);
        float stopped = GameState.RoundTime;
        Run(1);
        Assert.Equal((1, "0", stopped), (GameState.State, text.text, GameState.RoundTime));
    }

    [Fact]
    public void RoundTimerAndTimeUp()
    {
        NewGameState();
        var timer = new GameObject("Timer").AddComponent<UITimer>();
        var text = timer.gameObject.AddComponent<Text>();
        (timer.timeLimit, timer.enabled) = (300, false);
        Run(5);
        // Five frames of 0.02 make 0.1.
        Assert.Equal(0.1f, GameState.RoundTime, 3);
        // One step of 0.02 takes 299.99 past the 300 limit.
        GameState.RoundTime = 299.99f;
        Run(1);
        float stopped = GameState.RoundTime;
        Run(1);
        Assert.Equal((2, stopped), (GameState.State, GameState.RoundTime));
        (GameState.State, GameState.RoundTime, timer.enabled) = (0, 75.4f, true);
        // 300 minus 75.4 leaves about 224.6 seconds, shown as 3:44.
        Run(1);
        Assert.Equal(("3:44", 0), (text.text, GameState.State));
        GameState.RoundTime = 299.5f;
        Run(1);
        Assert.Equal(("0:00", 2), (text.text, GameState.State));
    }

    [Fact]
    public void GhostSpawning()
    {
        var spawner = new GameObject("Spawner").AddComponent<GhostSpawnScript>();
        var prefab = Engine.Prefab(At(0, 0));
        var material = prefab.AddComponent<MeshRenderer>().material;
        (spawner.ghostPrefabs, spawner.spawnTransforms, spawner.spawnRate) = (new[] { prefab }, new[] { At(2, 9) }, 1f);
        // A 90 degree yaw turns forward to (1, 0, 0), so a copy with forward.x 1 shows the spawn
        // point's rotation was carried over.
        spawner.spawnTransforms[0].transform.rotation = Quaternion.Euler(0, 90, 0);
        Run(1);
        var copy = spawner.transform.GetChild(0);
        Assert.Equal((2f, 9f, 1f), (copy.position.x, copy.position.z, MathF.Round(copy.forward.x, 3)));
        // MeshRenderer.Clone gives each copy its own Material, so changing a ghost's colour leaves
        // the template alone.
        Assert.NotSame(material, copy.GetComponent<MeshRenderer>().material);
        Run(55);
        Assert.Equal(2, spawner.transform.childCount);
    }

    [Fact]
    public void GhostLife()
    {
        var ghost = NewGhost(0, 0);
        Run(50);
        Assert.InRange(ghost.transform.position.z, 0.99f, 4.01f);
        Assert.Equal(0f, Alpha(ghost));
        // After 252 frames in all, the ghost is expected gone while ghostsLeft stays 25, since it
        // was never caught.
        Run(202);
        Assert.True(Gone<Ghost>() && GameState.ghostsLeft == 25);

        var shown = NewGhost(0, 0, spotted: false);
        var mesh = shown.transform.GetChild(0).gameObject;
        mesh.SetActive(false);
        shown.Show();
        Assert.True(shown.isSpotted && mesh.active);
        // This sphere's box spans z 0 to 1 and the ghost's box z -0.5 to 0.5, so they overlap and,
        // neither being a trigger, collision messages go out.
        At(0, 0.5f, "Sonar").AddComponent<SphereCollider>();
        Assert.Contains("Picked up on Sonar.", Log(2));
    }

    [Fact]
    public void SuctionAndCatch()
    {
        var ghost = At(0, 0).AddComponent<Ghost>();
        ghost.Suck(100);
        Assert.Equal(20f, ghost.durability);
        ghost.isSpotted = true;
        ghost.Suck(20);
        Run(1);
        Assert.True(Gone<Ghost>() && GameState.ghostsLeft == 24);
    }

    [Fact]
    public void SonarReveal()
    {
        var device = Hand(1, out var hand);
        hand.AddComponent<SteamVR_TrackedController>();
        // The cone box spans x -1 to 1 and z 2 to 8: the ghost at x 0 overlaps it, the one at x 5
        // (box 4.5 to 5.5) does not.
        var cone = At(0, 5).AddComponent<MeshCollider>();
        (cone.size, cone.enabled) = (new Vector3(2, 2, 6), false);
        var (inside, outside) = (NewGhost(0, 6, spotted: false), NewGhost(5, 6, spotted: false));
        var parent = new GameObject("Ghosts").transform;
        inside.transform.parent = outside.transform.parent = parent;
        var sonar = hand.AddComponent<SonarInput>();
        (sonar.controllerObj, sonar.spawnTransform, sonar.ghostParent, sonar.activeTime) = (hand, cone.transform, parent, 0.1f);
        // One frame first lets Start run; the press is then set before the next frame, so that
        // frame sees the press-down.
        Run(1);
        device.buttons = SteamVR_Controller.ButtonMask.Trigger;
        Run(1);
        Assert.Equal((true, false, true, 3000), (inside.isSpotted, outside.isSpotted, cone.enabled, (int)device.pulses[0]));
        // activeTime 0.1 is five frames, so seven more are past it.
        Run(7);
        Assert.False(cone.enabled);
    }

    [Fact]
    public void Vacuum()
    {
        var device = Hand(2, out var hand);
        var vacuum = hand.AddComponent<VacuumInput>();
        (vacuum.controllerObj, vacuum.spawnTransform) = (hand, hand.transform);
        hand.transform.rotation = Quaternion.Euler(0, 180, 0);
        var ghost = NewGhost(0, 10, spotted: false);
        ghost.durability = 3;
        device.buttons = SteamVR_Controller.ButtonMask.Trigger;
        Run(2);
        Assert.Equal((3f, 1000), (ghost.durability, (int)device.pulses[1]));
        ghost.isSpotted = true;
        Run(3);
        Assert.True(Gone<Ghost>() && GameState.ghostsLeft == 24);
    }

    [Fact]
    public void SonarGunFeedback()
    {
        var device = Hand(1, out var hand);
        hand.AddComponent<Sonargun>();
        device.buttons = SteamVR_Controller.ButtonMask.Trigger;
        Run(5);
        // Holding the trigger five frames is expected to give a single pulse; the device reports a
        // press-down only in the frame its buttons were set.
        Assert.Equal(new ushort[] { 700 }, device.pulses);
    }

    static GameObject Blip(float z, float growspeed)
    {
        At(0, 0).AddComponent<AudioListener>();
        var blip = At(0, z);
        blip.AddComponent<BlipBehavior>().growspeed = growspeed;
        blip.AddComponent<AudioSource>();
        blip.AddComponent<Rigidbody>();
        blip.AddComponent<SphereCollider>().isTrigger = true;
        blip.AddComponent<Light>();
        return blip;
    }

    [Fact]
    public void SoundBlip()
    {
        var blip = Blip(4, 2);
        var sound = blip.GetComponent<AudioSource>();
        Run(1);
        GameState.RoundTime = 1;
        Run(1);
        // Simulate moves a body by velocity times 0.02 each frame, so z 4.008 is 0.008 past its
        // start.
        Assert.Equal((0.25f, true, 3f, 2f, 4.008f), (sound.volume, sound.isPlaying, blip.GetComponent<SphereCollider>().radius,
            blip.GetComponent<Light>().range, MathF.Round(blip.transform.position.z, 3)));
        GameState.RoundTime = 2.1f;
        Run(1);
        Assert.True(Gone<BlipBehavior>());
    }

    [Fact]
    public void BlipReveal()
    {
        var near = NewGhost(0, 1.2f).gameObject.AddComponent<BlipRenderer>();
        var far = NewGhost(0, 10).gameObject.AddComponent<BlipRenderer>();
        Blip(0, 10);
        Run(1);
        GameState.RoundTime = 1.2f;
        Run(2);
        Assert.Equal((true, 1f, false), (near.spotted, Alpha(near), far.spotted));
        Assert.InRange(Alpha(far), 0.1f, 0.75f);
    }

    [Fact]
    public void ConeTracking()
    {
        var cone = At(0, 0).AddComponent<MeshCollider>();
        cone.gameObject.AddComponent<ConeTracker>();
        var ghost = NewGhost(0, 0.5f);
        Run(1);
        Assert.Same(ghost.gameObject, ConeTracker.ghosts[0]);
        cone.enabled = false;
        Run(1);
        Assert.NotSame(ghost.gameObject, ConeTracker.ghosts[0]);
        ghost.enabled = false;
        // The cone starts disabled and is flipped before each of the 19 frames, so it is enabled
        // in 10 of them while the ghost's collider stays enabled.
        for (int i = 0; i < 19; i++, Run(1)) cone.enabled = !cone.enabled;
        Assert.Same(ghost.gameObject, ConeTracker.ghosts[10]);
    }

    [Fact]
    public void Gaze()
    {
        var head = At(0, 0).AddComponent<GazeInput>();
        foreach (var x in new[] { -3, 3 })
        {
            var target = At(x, 3, "Interactable");
            target.AddComponent<SphereCollider>();
            target.AddComponent<GazeInteractable>();
        }
        head.transform.rotation = Quaternion.Euler(0, -45, 0);
        Assert.DoesNotContain("interacted", Log(1));
        // A yaw of 45 turns forward to (0.707, 0, 0.707), straight at the target at (3, 0, 3).
        head.transform.rotation = Quaternion.Euler(0, 45, 0);
        Assert.Equal("At3 was interacted with.", Log(1).Trim());

        Engine.NewScene();
        At(0, 0).AddComponent<InteractionRaycaster>();
        // An unmasked ray along z would meet this layer 0 sphere at z 2 first, so the expected hit
        // on the layer 8 object at z 4 rests on the layer mask.
        At(0, 2).AddComponent<SphereCollider>();
        var layered = At(0.1f, 4);
        layered.layer = 8;
        layered.AddComponent<SphereCollider>();
        layered.AddComponent<GazeInteractable>();
        Assert.Equal("At0.1 was interacted with.", Log(1).Trim());
    }

    [Fact]
    public void GhostAnimations()
    {
        var ghost = new GameObject("Mini");
        var animator = ghost.AddComponent<Animator>();
        var mini = ghost.AddComponent<MiniGhostBehavior>();
        var boo = ghost.AddComponent<Animation>();
        ghost.AddComponent<BooAnimation>();
        Run(3);
        Assert.Equal(("Take 001", "take1", 0f), (animator.state, boo.clip, mini.animationStart));
        GameState.RoundTime = 0.917f;
        Run(1);
        Assert.Equal(0.917f, mini.animationStart);
    }

    [Fact]
    public void ScreenEffect()
    {
        var effect = new GameObject("Camera").AddComponent<SagoMasterScript>();
        effect.mat = new Material { color = new Color(0.5f, 0.25f, 1, 1) };
        Run(1);
        // A white frame times the material colour is that colour, so each screen pixel should
        // equal it.
        Assert.All(Engine.Screen.pixels, pixel => Assert.Equal(effect.mat.color, pixel));
    }
}
