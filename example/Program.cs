// The start: does the engine's and the headset's part. It builds the scene in code from the real
// components, then plays it from commands on standard input, one a line.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Parents the object before setting position and rotation, so x, y, z and the yaw turn in degrees
// are world values, not offsets: SonarCone below sits at world z 5.3, five units past its hand at
// z 0.3.
GameObject Place(string name, Transform parent, float x, float y, float z, float turn = 0)
{
    var placed = new GameObject(name);
    placed.transform.parent = parent;
    placed.transform.position = new Vector3(x, y, z);
    placed.transform.rotation = Quaternion.Euler(0, turn, 0);
    return placed;
}

// Builds a ghost template from the given collider and behaviour types, with its renderer on a
// child named Mesh, then takes it out of the scene through Engine.Prefab so it acts only through
// its copies.
GameObject GhostPrefab<TCollider, TBehaviour>(string name) where TCollider : Collider, new() where TBehaviour : MonoBehaviour, new()
{
    var ghost = new GameObject(name) { tag = "Ghost" };
    ghost.AddComponent<Ghost>();
    ghost.AddComponent<TCollider>();
    ghost.AddComponent<BlipRenderer>();
    ghost.AddComponent<Animator>();
    ghost.AddComponent<TBehaviour>();
    Place("Mesh", ghost.transform, 0, 0, 0).AddComponent<MeshRenderer>();
    return Engine.Prefab(ghost);
}

var player = new GameObject("Player");
var head = Place("Head", player.transform, 0, 1.6f, 0);
head.AddComponent<AudioListener>();
head.AddComponent<GazeInput>();
head.AddComponent<InteractionRaycaster>();
head.AddComponent<SagoMasterScript>().mat = new Material { color = new Color(0.6f, 0.8f, 1f, 1f) };

var spawner = new GameObject("GhostSpawner").AddComponent<GhostSpawnScript>();
spawner.spawnRate = 2f;
// Three spawn points 8 units ahead at x -0.3, 0 and 0.3, each turned 180 degrees so its forward is
// (0, 0, -1), back toward the player at the origin.
spawner.spawnTransforms = new[] { -0.3f, 0f, 0.3f }.Select(x => Place("SpawnPoint", null, x, 1, 8, 180)).ToArray();
var wumbo = GhostPrefab<CapsuleCollider, WumboGhostBehavior>("WumboGhost");
// These are added after the template left the scene; copies still get them, since copying clones
// every component.
wumbo.AddComponent<Animation>();
wumbo.AddComponent<BooAnimation>();
spawner.ghostPrefabs = new[] { GhostPrefab<SphereCollider, MiniGhostBehavior>("MiniGhost"), GhostPrefab<CapsuleCollider, MidGhostBehavior>("MidGhost"), wumbo };

var sonarHand = Place("SonarController", player.transform, -0.2f, 1, 0.3f);
// Index 1 ties this hand to SteamVR_Controller.Input(1), the device the sonar command presses; the
// vacuum hand uses 2.
sonarHand.AddComponent<SteamVR_TrackedObject>().index = 1;
sonarHand.AddComponent<SteamVR_TrackedController>();
sonarHand.AddComponent<Sonargun>();
var cone = Place("SonarCone", sonarHand.transform, -0.2f, 1, 5.3f);
cone.tag = "Sonar";
// A 4 by 3 by 10 box, disabled so physics leaves it out until something enables it.
var coneCollider = cone.AddComponent<MeshCollider>();
(coneCollider.size, coneCollider.enabled) = (new Vector3(4, 3, 10), false);
cone.AddComponent<ConeTracker>();
var sonar = sonarHand.AddComponent<SonarInput>();
(sonar.controllerObj, sonar.spawnTransform, sonar.ghostParent) = (sonarHand, cone.transform, spawner.transform);

var vacuumHand = Place("VacuumController", player.transform, 0.2f, 1, 0.3f);
vacuumHand.AddComponent<SteamVR_TrackedObject>().index = 2;
var vacuum = vacuumHand.AddComponent<VacuumInput>();
(vacuum.controllerObj, vacuum.spawnTransform) = (vacuumHand, Place("Nozzle", vacuumHand.transform, 0.2f, 1, 0.4f, 180).transform);

var blip = Place("Blip", null, 0, 1, 4);
blip.AddComponent<BlipBehavior>().growspeed = 2f;
blip.AddComponent<AudioSource>();
blip.AddComponent<Rigidbody>();
blip.AddComponent<SphereCollider>().isTrigger = true;
blip.AddComponent<Light>();

foreach (var x in new[] { -4, 4 })
{
    // At head height, four units to each side: after turn 90 the head's forward is (1, 0, 0),
    // toward RightTarget.
    var target = Place(x < 0 ? "LeftTarget" : "RightTarget", null, x, 1.6f, 0);
    (target.tag, target.layer) = ("Interactable", 8);
    target.AddComponent<SphereCollider>();
    target.AddComponent<GazeInteractable>();
}

var catchText = new GameObject("CatchText").AddComponent<Text>();
new GameObject("GameState").AddComponent<GameState>().catchText = catchText;
var timerText = new GameObject("Timer").AddComponent<Text>();
timerText.gameObject.AddComponent<UITimer>().timeLimit = 300;

// The trigger bit is set before the first frame, so the device reports a press-down in that frame
// only; clearing it afterwards lets the next command press again.
void Run(int frames, SteamVR_Controller.Device held = null)
{
    if (held != null) held.buttons = SteamVR_Controller.ButtonMask.Trigger;
    for (int i = 0; i < frames; i++) Engine.Frame();
    if (held != null) held.buttons = 0;
}

string line;
while ((line = Console.ReadLine()) != null)
{
    // Dropping empty entries makes extra spaces harmless; each pattern needs the exact word count,
    // and an unparsable number falls to the usage line, whose continue skips the status line.
    switch (line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
    {
        case ["wait", var n] when int.TryParse(n, out int frames): Run(frames); break;
        case ["sonar"]: Run(1, SteamVR_Controller.Input(1)); break;
        case ["vacuum", var n] when int.TryParse(n, out int frames): Run(frames, SteamVR_Controller.Input(2)); break;
        case ["turn", var d] when float.TryParse(d, out float degrees):
            // Multiplying the new yaw on the left turns about the world's vertical and adds to the
            // old turn; head and hands follow, as their world pose comes from the player's.
            player.transform.rotation = Quaternion.Euler(0, degrees, 0) * player.transform.rotation;
            break;
        default:
            Console.WriteLine("commands: wait FRAMES | sonar | vacuum FRAMES | turn DEGREES");
            continue;
    }
    // The screen value is the first pixel, printed as RGBA with three decimals.
    Console.WriteLine($"catch {catchText.text} | timer {timerText.text} | state {GameState.State} | screen {Engine.Screen.pixels[0]}");
}
