// The engine's part in the example: builds each scene by its build index and wires it as its scene file would.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;

public static class Scenes
{
    /// <summary>
    /// Kids are put on this layer, and the player's pick-up mask is 1 &lt;&lt; 8 = 256, which
    /// selects only this layer.
    /// </summary>
    private const int PickUpLayer = 8;
    /// <summary>
    /// Holds every object Make creates in the current scene, keyed by name; a later object with the
    /// same name replaces the earlier entry.
    /// </summary>
    public static readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();
    private static readonly (float x, float z)[] zoneSpots = { (30, 8), (35, 4), (40, 8), (35, 14), (28, 14), (22, 10) };
    private static readonly string[] taskTexts =
    {
        "Bring three boxes to the storage", "Check the freezer", "Refill the shelf", "Clean up the spill", "Close the till",
        "All tasks done: the shop is closing"
    };

    /// <summary>
    /// Loads the shop scene at once and returns the name map so a caller can reach its objects;
    /// setting Builder first makes Host.Load call Build.
    /// </summary>
    public static Dictionary<string, GameObject> StartShop()
    {
        Host.Builder = Build;
        Host.Load(1);
        return Objects;
    }

    /// <summary>
    /// Host.Load calls this with the build index after destroying the old objects. Index 1 builds
    /// the shop, 0 the main menu, 2 the Lost screen and any other index the Won screen, each of
    /// those being one object with ActivateMouse and a LevelLoader.
    /// </summary>
    public static void Build(int index)
    {
        Objects.Clear();
        if (index == 1)
        {
            BuildShop();
            return;
        }
        GameObject menu = Make(index == 0 ? "Main menu" : index == 2 ? "Lost" : "Won");
        menu.AddComponent<ActivateMouse>();
        Loader(menu);
    }

    private static void BuildShop()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        GameObject hud = Make("HUD");
        // The camera is a child at local (0, 1.6, 0), so with the player at (25, 0, 0) the eye
        // sits at (25, 1.6, 0) and moves with the player.
        GameObject player = Make("Player", 25, 0, 0);
        player.tag = "Player";
        // This is a solid sphere. Trigger messages need one sphere of the pair to be a trigger, so
        // the player sets off the trigger zones built below.
        Sphere(player, 0.5f, false);
        AudioSource voice = player.AddComponent<AudioSource>();
        GameObject camera = Make("Camera", 0, 1.6f, 0, player);
        Add<CameraFix>(camera, ("cameraFix", camera));
        var pickDrop = Add<PlayerPickDrop>(player, ("playerCameraTransform", camera.transform),
            ("grabTransform", Make("GrabPoint", 0, 0, 1.5f, camera).transform), ("pickUpLayerMask", (LayerMask)(1 << PickUpLayer)));
        // The tablet starts hidden, so Map, Pulse and Display beneath it stay inactive in the
        // hierarchy until it is shown.
        GameObject tablet = Hidden(Make("Tablet", 0, -0.2f, 0.6f, camera));
        GameObject map = Make("Map", parent: tablet);
        Add<RadarPulse>(map, ("pulseTransform", Make("Pulse", parent: map).transform));

        GameObject speakerObject = Make("Loudspeaker", 30, 4, 0);
        speakerObject.AddComponent<AudioSource>();
        // Fields are named as strings and set by reflection through Host.Set; a name that matches
        // no field makes First throw.
        var speaker = Add<LautsprecherManager>(speakerObject, ("durchsagenBeginn", Clip("Jingle", 1.5f)),
            ("durchsagenClips", new[] { Clip("Offers", 3), Clip("Lost child", 2), Clip("Closing soon", 2.5f) }));
        var ipad = Add<IPadController>(player, ("ipad", tablet), ("ipadAnzeige", Text("Display", tablet)), ("animator", tablet.AddComponent<Animator>()),
            ("clip", Clip("Chime", 0.5f)), ("source", voice), ("ui", Hidden(Make("Notification", parent: hud))), ("lautsprecher", speaker));

        var breathing = new AudioClip[5];
        for (int i = 0; i < breathing.Length; i++)
        {
            breathing[i] = Clip("Breathing " + (i + 1), 4);
        }
        var hero = Add<Player>(player, ("yetSounds", new[] { Clip("Yeet", 0.5f) }), ("atmungsSounds", breathing), ("onHitSound", Clip("Hit", 0.3f)),
            ("audioSource", voice), ("atmungAudioSource", Make("Breath", parent: player).AddComponent<AudioSource>()), ("pickDrop", pickDrop),
            ("loader", Loader(Make("Transition"))), ("taskText", Text("TaskCounter", hud)), ("energyLevelText", Text("LifeText", hud)),
            ("shaker", camera.AddComponent<CameraShake>()));
        Add<EnergyLevelUI>(hud, ("player", hero), ("energyText", Text("Energy", hud)));
        Add<InputUI>(hud, ("pickUpUI", Hidden(Make("PickUpPrompt", parent: hud))), ("dropThrowUI", Hidden(Make("DropThrowPrompt", parent: hud))),
            ("pickDrop", pickDrop));

        GameObject waypoints = Make("Waypoints");
        waypoints.AddComponent<WaypointManager>();
        foreach (var (x, z) in new[] { (15f, 0f), (-15f, 0f), (0f, 15f), (0f, -15f), (11f, 11f) })
        {
            Make("Waypoint " + x + " " + z, x, 0, z, waypoints).AddComponent<Waypoint>();
        }
        // Both prefabs are hidden objects built in this scene, passed with the amounts 2 and 3.
        var spawner = Add<CustomerSpawner>(Make("Spawner"), ("customerAmount", 2), ("customerPrefab", CustomerPrefab()), ("kidsAmount", 3),
            ("kidsPrefab", KidPrefab()), ("spawnPosition", Make("SpawnPoint").transform), ("parent", Make("Customers").transform));

        GameObject box = Hidden(Make("Box"));
        box.tag = "Box";
        box.AddComponent<Rigidbody>();
        Sphere(box, 0.3f, false);
        GameObject dispenser = Make("Dispenser", 35, 0, 0);
        // The trigger radius 1.5 plus the player's 0.5 means the player must come within 2 units
        // of (35, 0, 0); from the start at (25, 0, 0) it is 10 away.
        Sphere(dispenser, 1.5f, true);
        Add<InteractAble>(dispenser, ("ui", Hidden(Make("DispenserPrompt", parent: hud))), ("prefab", box),
            ("spawnPosition", Make("Spout", 35, 1, 1.5f).transform), ("dropSound", Clip("Thud", 0.3f)), ("source", dispenser.AddComponent<AudioSource>()));

        // All six tasks exist, disabled, before the second loop runs, so each can be linked to the
        // one after it.
        var tasks = new TaskManager[6];
        for (int i = 0; i < tasks.Length; i++)
        {
            tasks[i] = Make("Task " + (i + 1)).AddComponent<TaskManager>();
            tasks[i].enabled = false;
        }
        for (int i = 0; i < tasks.Length; i++)
        {
            var (x, z) = zoneSpots[i];
            GameObject zone = Hidden(Make("Zone " + (i + 1), x, 0, z));
            Sphere(zone, 1.5f, true);
            TaskTrigger trigger = tasks[i].trigger = zone.AddComponent<TaskTrigger>();
            // Only the second task counts objects tagged Box with moreThanOne set; the rest react
            // to the Player tag, and all of them get amount 2.
            trigger.tagTrigger = i == 1 ? "Box" : "Player";
            trigger.moreThanOne = i == 1;
            trigger.amount = 2;
            trigger.ui = Hidden(Make("Marker " + (i + 1), x, 3, z));
            // Zone 1 is nobody's nextTriggerZone, so the first task lists it beside its marker.
            tasks[i].objectsToActivate = i == 0 ? new List<GameObject> { trigger.ui, zone } : new List<GameObject> { trigger.ui };
            if (i > 0)
            {
                tasks[i - 1].nextTriggerZone = zone;
            }
            // Min keeps the index in range: tasks[5] gets itself as nextTask.
            tasks[i].nextTask = tasks[System.Math.Min(i + 1, 5)];
            tasks[i].nextTaskText = taskTexts[i];
            tasks[i].nextTaskdurchsage = Clip("Call " + (i + 2), 2);
            tasks[i].ipad = ipad;
            tasks[i].spawner = spawner;
            tasks[i].player = hero;
        }
        // The last task's next zone is a hidden Exit at (20, 0, 0), and the task is flagged
        // isLast.
        tasks[5].nextTriggerZone = Hidden(Make("Exit", 20, 0, 0));
        tasks[5].isLast = true;
        // At 4 units from the player's start, this trigger is not touched at once, since touching
        // needs a distance under 1.5 + 0.5 = 2.
        GameObject first = Make("FirstTask", 25, 0, 4);
        Sphere(first, 1.5f, true);
        first.AddComponent<FirstTask>().nextTask = tasks[0];
    }

    private static GameObject CustomerPrefab()
    {
        GameObject customer = Hidden(Make("Customer"));
        customer.tag = "Customer";
        Sphere(customer, 0.5f, false);
        customer.AddComponent<NavMeshAgent>();
        customer.AddComponent<AttackPlayer>();
        customer.AddComponent<AudioSource>();
        var script = Add<Customer>(customer, ("meshRenderer", customer.AddComponent<SkinnedMeshRenderer>()), ("normalEyeMat", new Material("Normal eyes")),
            ("chaseMaterial", new Material("Chase eyes")), ("idleSounds", new[] { Clip("Idle hum", 0.5f), Clip("Idle sigh", 1) }),
            ("startChasingSounds", new[] { Clip("Hey you", 0.5f) }));
        // The detection sphere of radius 4 is a trigger child. It moves with the customer and
        // reaches a 0.5-radius player closer than 4.5 units.
        GameObject detection = Make("Detection", parent: customer);
        Sphere(detection, 4, true);
        Add<DetectPlayer>(detection, ("customer", script));
        return customer;
    }

    private static GameObject KidPrefab()
    {
        GameObject kid = Hidden(Make("Kid"));
        kid.tag = "Kid";
        kid.layer = PickUpLayer;
        Sphere(kid, 0.5f, true);
        kid.AddComponent<Rigidbody>();
        kid.AddComponent<AudioSource>();
        kid.AddComponent<NavMeshAgent>().speed = 1;
        kid.AddComponent<GrabAble>();
        Add<Kid>(kid, ("screamSounds", new[] { Clip("Scream", 0.8f) }));
        return kid;
    }

    private static LevelLoader Loader(GameObject owner)
    {
        LevelLoader loader = owner.AddComponent<LevelLoader>();
        loader.transition = owner.AddComponent<Animator>();
        loader.buttonClip = Clip("Click", 0.1f);
        loader.source = owner.AddComponent<AudioSource>();
        return loader;
    }

    /// <summary>
    /// The parent is set before the local position, so the coordinates count from the parent;
    /// without a parent they are world coordinates.
    /// </summary>
    private static GameObject Make(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null)
    {
        var made = new GameObject(name);
        made.transform.parent = parent?.transform;
        made.transform.localPosition = new Vector3(x, y, z);
        return Objects[name] = made;
    }

    private static GameObject Hidden(GameObject made)
    {
        made.SetActive(false);
        return made;
    }

    /// <summary>
    /// During Host.Load, Awake and OnEnable wait until the builder has finished, so the fields set
    /// here are in place before the script first runs.
    /// </summary>
    private static T Add<T>(GameObject owner, params (string field, object value)[] fields) where T : Component, new()
    {
        T component = owner.AddComponent<T>();
        foreach (var (field, value) in fields)
        {
            Host.Set(component, field, value);
        }
        return component;
    }

    private static void Sphere(GameObject owner, float radius, bool trigger)
    {
        SphereCollider sphere = owner.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = trigger;
    }

    /// <summary>
    /// The sample count is seconds × 44100 at 44100 Hz, so the clip's length gives the seconds
    /// back: 1.5 s makes 66150 samples.
    /// </summary>
    private static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    private static TMP_Text Text(string name, GameObject parent)
    {
        return Make(name, parent: parent).AddComponent<TMP_Text>();
    }
}
