/*
 * Drives the shop scene end to end through text commands, then checks customer states, positions,
 * UI text and the log of lines written by objects. Every test starts from a fresh shop: the
 * constructor clears the log, starts the shop and advances 0.02 s, and xUnit builds a new instance
 * per test. Do sends commands, Said and IdleSounds count log lines, and RunUntil steps time until
 * a condition holds. Many checks compare elapsed game time with an expected delay, within 0.03 s,
 * about one and a half 0.02 s steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class JobTests
{
    /// <summary>
    /// Objects of the started shop keyed by name, as returned by Scenes.StartShop; the tests read
    /// prompts, zones, UI and the camera from it.
    /// </summary>
    private readonly Dictionary<string, GameObject> shop;

    public JobTests()
    {
        Host.Lines.Clear();
        shop = Scenes.StartShop();
        Host.Run(0.02f);
    }

    /// <summary>
    /// Queried anew on each read, so it also sees customers spawned later, such as the third one
    /// after the second zone.
    /// </summary>
    private static Customer[] Customers => Object.FindObjectsOfType<Customer>();

    private static void Do(FormattableString command)
    {
        // Invariant formatting writes interpolated floats with a dot in every culture, so a
        // position such as 1.5 reaches the command parser unchanged.
        Game.Command(FormattableString.Invariant(command));
    }

    /// <summary>
    /// Matches a space plus the text at the end of a line, so "Life: 4" does not count "Life: 14";
    /// from skips lines logged before an action, so only later lines count.
    /// </summary>
    private static int Said(string text, int from = 0)
    {
        return Host.Lines.Skip(from).Count(line => line.EndsWith(" " + text));
    }

    private static int IdleSounds()
    {
        // Matches by substring, not suffix, unlike Said.
        return Host.Lines.Count(line => line.Contains("Customer(Clone): plays Idle"));
    }

    /// <summary>
    /// The condition is checked before each step, so an already true condition returns 0; otherwise
    /// it steps 0.02 s at a time and fails the test once the limit in seconds passes.
    /// </summary>
    private static float RunUntil(Func<bool> done, float seconds = 30)
    {
        float start = Time.time;
        while (!done())
        {
            Assert.True(Time.time - start < seconds, "timed out");
            Host.Run(0.02f);
        }
        return Time.time - start;
    }

    /// <summary>
    /// Texts start out null, so tests can wait for a first write by checking against null.
    /// </summary>
    private string Text(string name)
    {
        return shop[name].GetComponent<TMP_Text>().text;
    }

    /// <summary>
    /// Walks the player away, waits until the two customers are more than 6 apart, then stands 3
    /// units from the first on the side away from the second; with customers at x 10 and x 4, near
    /// is x 13.
    /// </summary>
    private static Customer Approach()
    {
        Do($"go 25 0");
        RunUntil(() => Vector3.Distance(Customers[0].transform.position, Customers[1].transform.position) > 6, 90);
        Vector3 at = Customers[0].transform.position;
        Vector3 near = at + (at - Customers[1].transform.position).normalized * 3;
        Do($"go {near.x} {near.z}");
        return Customers[0];
    }

    /// <summary>
    /// Clicks a level loader method and checks the delay, the click sound and one Start trigger;
    /// the click sound is expected only when the delay is over 1.1 s, as with the 1.3 s loads.
    /// </summary>
    private static void Load(string method, int scene, float seconds)
    {
        // Log count before the click, so Said counts only lines from this load.
        int from = Host.Lines.Count;
        Do($"click {method}");
        Assert.Equal(seconds, 0.02f + RunUntil(() => Said("scene " + scene + " loaded", from) > 0), 0.03);
        Assert.Equal(seconds > 1.1f ? 1 : 0, Said("plays Click", from));
        Assert.Equal(1, Said("trigger Start", from));
    }

    [Fact]
    public void ShopStartPutsTheCustomersUnderTheirParentAndTheKidsAtTheSpawnPoint()
    {
        Kid[] kids = Object.FindObjectsOfType<Kid>();
        Assert.Equal(2, Customers.Length);
        Assert.Equal(3, kids.Length);
        Assert.All(Customers, c => Assert.Same(shop["Customers"].transform, c.transform.parent));
        // Concat<Component> puts customers and kids under one element type, so one Assert.All
        // covers both.
        Assert.All(Customers.Concat<Component>(kids), c => Assert.Equal(shop["SpawnPoint"].transform.position, c.transform.position));
    }

    [Fact]
    public void CustomersRunToARandomWaypointLookThereForItsLookTimeAndGoOn()
    {
        Customer customer = Customers[0];
        NavMeshAgent agent = customer.GetComponent<NavMeshAgent>();
        Host.Run(0.02f);
        Assert.Equal(CustomerState.Run, customer.GetCurrentState());
        RunUntil(() => customer.GetCurrentState() == CustomerState.Looking);
        // Looking starts 0.8 to 1 before the waypoint, not on it, and arriving plays an Idle
        // sound.
        Assert.InRange(agent.remainingDistance, 0.8f, 1);
        Assert.True(IdleSounds() > 0);
        // The waypoint nearest the customer is taken as the one it went to; how long Looking lasts
        // must equal that waypoint's look time.
        Waypoint waypoint = Object.FindObjectsOfType<Waypoint>().OrderBy(w => Vector3.Distance(w.GetPosition(), customer.transform.position)).First();
        Assert.InRange(waypoint.GetLookTime(), 2, 6);
        Assert.Equal(waypoint.GetLookTime(), RunUntil(() => customer.GetCurrentState() != CustomerState.Looking), 0.03);
        Assert.Equal(CustomerState.Idle, customer.GetCurrentState());
        Host.Run(0.02f);
        Assert.Equal(CustomerState.Run, customer.GetCurrentState());
    }

    [Fact]
    public void APlayerInsideTheDetectionIsChasedAndHit()
    {
        Customer customer = Approach();
        Assert.Equal(CustomerState.ChasePlayer, customer.GetCurrentState());
        Assert.Equal("Chase eyes", customer.GetComponent<SkinnedMeshRenderer>().material.name);
        Assert.True(Said("Customer(Clone): plays Hey you") > 0);

        // LifeText is null until the first hit writes it, so this waits for the hit; after it the
        // customer is back to Idle.
        RunUntil(() => Text("LifeText") != null);
        Assert.Equal(1, Said("LifeText: text Life: 4"));
        Assert.Equal(1, Said("Energy: text 9"));
        Assert.True(Said("Player: plays Hit") > 0);
        Assert.Equal(1, Said("Breath: plays Breathing 2"));
        Assert.Equal(CustomerState.Idle, customer.GetCurrentState());
        Transform camera = shop["Camera"].transform;
        // The hit shakes the camera off its rest position 0, 1.6, 0, and it is back there 0.2 s
        // later.
        Assert.NotEqual(new Vector3(0, 1.6f, 0), camera.localPosition);
        Host.Run(0.2f);
        Assert.Equal(new Vector3(0, 1.6f, 0), camera.localPosition);
    }

    [Fact]
    public void TheFifthHitRaisesOnDieAndLoadsTheLostScene()
    {
        float died = -1;
        // Keeps only the first OnDie time, so a later call leaves died unchanged.
        shop["Player"].GetComponent<Player>().OnDie += () => died = died < 0 ? Time.time : died;
        // Each round makes one hit: it approaches a customer and waits until LifeText changes;
        // life runs from 5 down to 0, as the first hit shows Life: 4.
        while (died < 0)
        {
            Approach();
            string life = Text("LifeText");
            RunUntil(() => Text("LifeText") != life);
        }
        Assert.Equal(1, Said("LifeText: text Life: 0"));
        // The lost scene, build index 2, is expected 4 s after the final hit.
        Assert.Equal(4, RunUntil(() => SceneManager.GetActiveScene().buildIndex == 2), 0.03);
    }

    [Fact]
    public void EGrabsAndDropsAGrabAbleAndFThrowsIt()
    {
        // Three seconds let the kids walk off the spawn point.
        Host.Run(3);
        Vector3 k = Object.FindObjectsOfType<Kid>()[0].transform.position;
        // Standing 2 units behind the kid and looking away shows no pick-up prompt; looking at it
        // does.
        Do($"go {k.x} {k.z - 2}");
        Do($"look {k.x} 0 {k.z + 5}");
        Assert.False(shop["PickUpPrompt"].activeSelf);
        Do($"f");
        Do($"look {k.x} 0 {k.z}");
        Assert.True(shop["PickUpPrompt"].activeSelf);
        Do($"e");
        // Grabbing turns gravity off and dropping turns it on again, so the held kid is the single
        // body without gravity.
        Rigidbody body = Object.FindObjectsOfType<Rigidbody>().Single(b => !b.useGravity);
        Transform kid = body.transform;
        Assert.True(shop["DropThrowPrompt"].activeSelf);
        Assert.False(shop["PickUpPrompt"].activeSelf);
        Host.Run(0.5f);
        Assert.True(Vector3.Distance(shop["GrabPoint"].transform.position, kid.position) < 0.05f);

        Do($"e");
        Assert.True(body.useGravity);
        Assert.False(shop["DropThrowPrompt"].activeSelf);
        Host.Run(1);
        Do($"look {kid.position.x} 0 {kid.position.z}");
        Do($"e");
        Do($"look {k.x} 1.6 100");
        Host.Run(0.5f);
        Vector3 from = kid.position;
        Do($"f");
        Host.Run(0.02f);
        // One 0.02 s step moves the thrown kid 0.2 along z, about 10 units per second straight
        // ahead, with no sideways drift.
        Assert.Equal(0.2f, kid.position.z - from.z, 0.01);
        Assert.Equal(0, kid.position.x - from.x, 0.01);
        Assert.Equal(1, Said("Player: plays Yeet"));
    }

    [Fact]
    public void KidsWalkStopWhenGrabbedRecoverFromADropAndStunTheCustomerTheyAreThrownAt()
    {
        Host.Run(3);
        Transform kid = Object.FindObjectsOfType<Kid>()[0].transform;
        NavMeshAgent agent = kid.GetComponent<NavMeshAgent>();
        Assert.True(agent.enabled);
        // Three seconds after spawn the kid is 2.9 to 3.01 away, about one unit per second, and
        // its remaining distance matches the distance to a waypoint.
        Assert.InRange(Vector3.Distance(kid.position, shop["SpawnPoint"].transform.position), 2.9f, 3.01f);
        Assert.Contains(Object.FindObjectsOfType<Waypoint>(), w => Math.Abs(Vector3.Distance(w.GetPosition(), kid.position) - agent.remainingDistance) < 0.01f);
        Do($"go {kid.position.x} {kid.position.z - 2}");
        Do($"look {kid.position.x} 0 {kid.position.z}");
        Do($"e");
        kid = Object.FindObjectsOfType<Rigidbody>().Single(b => !b.useGravity).transform;
        Assert.False(kid.GetComponent<NavMeshAgent>().enabled);

        Do($"go -5.09 -5.09");
        Do($"look 0 1.6 0");
        Host.Run(0.5f);
        Do($"f");
        Host.Run(0.3f);
        Assert.Equal(1, Said("Kid(Clone): plays Scream"));
        Host.Run(0.5f);
        // Entering the first two zones spawns another customer; the last one found is expected to
        // be stunned at once, and stunned records that time.
        Do($"go 25 4");
        Do($"go 30 8");
        Host.Run(0.02f);
        Customer customer = Customers.Last();
        float stunned = Time.time;
        Assert.Equal(CustomerState.Stunned, customer.GetCurrentState());
        Do($"go 2 0");
        // The player coming close does not end the stun.
        Assert.Equal(CustomerState.Stunned, customer.GetCurrentState());

        Do($"look {kid.position.x} 0 {kid.position.z}");
        Do($"e");
        // Grab and drop right away; dropped is the time of the drop.
        Do($"e");
        float dropped = Time.time;
        Do($"go 25 0");
        Host.Run(1);
        Vector3 fallen = kid.position;
        // Still stunned 3.9 s after the stun and no longer 0.2 s later, so the stun lasts about 4
        // s.
        Host.Run(stunned + 3.9f - Time.time);
        Assert.Equal(CustomerState.Stunned, customer.GetCurrentState());
        Host.Run(0.2f);
        Assert.NotEqual(CustomerState.Stunned, customer.GetCurrentState());
        // The dropped kid lies still until about 5 s after the drop, then turns its agent back on
        // and walks again.
        Host.Run(dropped + 4.9f - Time.time);
        Assert.Equal(fallen, kid.position);
        Host.Run(0.2f);
        Assert.True(kid.GetComponent<NavMeshAgent>().enabled);
        Assert.NotEqual(fallen, kid.position);
    }

    [Fact]
    public void AStunnedCustomerOnItsWayResumesThatRouteAfterFourSeconds()
    {
        Host.Run(1);
        Customer customer = Customers[0];
        var distraction = new GameObject("Distraction");
        // A trigger sphere with Ablenkung placed on the customer stuns it on the next step.
        distraction.AddComponent<SphereCollider>().isTrigger = true;
        distraction.AddComponent<Ablenkung>();
        distraction.transform.position = customer.transform.position;
        Host.Run(0.02f);
        Assert.Equal(CustomerState.Stunned, customer.GetCurrentState());
        Vector3 at = customer.transform.position;
        Host.Run(3.9f);
        Assert.Equal(at, customer.transform.position);
        // It stays in place 3.9 s, leaves Stunned about 0.1 s later, then runs on to its earlier
        // target.
        Assert.Equal(0.1f, RunUntil(() => customer.GetCurrentState() != CustomerState.Stunned), 0.03);
        Assert.Equal(CustomerState.Run, customer.GetCurrentState());
    }

    [Fact]
    public void TheTaskChainRunsFromTheFirstZoneToTheWinScene()
    {
        // Entering the first zone shows its task, turns on Task 1 and plays three chimes within
        // 1.1 s.
        Do($"go 25 4");
        Assert.Equal("Find the overview map", Text("Display"));
        Assert.True(shop["Notification"].activeSelf);
        Assert.True(shop["Task 1"].GetComponent<TaskManager>().enabled);
        Host.Run(1.1f);
        Assert.Equal(3, Said("Player: plays Chime"));

        // The second zone ends Task 1, starts Task 2, spawns a third customer and calls over the
        // loudspeaker 1.6 s later.
        Do($"go 30 8");
        Assert.True(shop["Zone 2"].activeSelf);
        Assert.Equal("Bring three boxes to the storage", Text("Display"));
        Assert.False(shop["Task 1"].GetComponent<TaskManager>().enabled);
        Assert.True(shop["Task 2"].GetComponent<TaskManager>().enabled);
        Assert.Equal(3, Customers.Length);
        Assert.Equal("Tasks finished: 1 / 6", Text("TaskCounter"));
        Host.Run(1.6f);
        Assert.Equal(1, Said("Loudspeaker: plays Call 2"));

        Do($"go 35 -1");
        // Each e at the dispenser gives one box; the counter moves to 2 / 6 only after the third.
        for (int box = 1; box <= 3; box++)
        {
            Do($"e");
            Host.Run(1);
            Assert.Equal(box < 3 ? "Tasks finished: 1 / 6" : "Tasks finished: 2 / 6", Text("TaskCounter"));
        }
        // The remaining four zones finish tasks 3 to 6, and the win scene, build index 3, follows
        // 4 s later.
        foreach (var (x, z) in new[] { (40, 8), (35, 14), (28, 14), (22, 10) })
        {
            Do($"go {x} {z}");
        }
        Assert.Equal("All tasks done: the shop is closing", Text("Display"));
        Assert.Equal("Tasks finished: 6 / 6", Text("TaskCounter"));
        Assert.Equal(4, RunUntil(() => SceneManager.GetActiveScene().buildIndex == 3), 0.03);
    }

    [Fact]
    public void QRaisesAndLowersTheTabletAndHidesTheNotification()
    {
        // Q sets IsActive on the tablet animator and hides the notification; a new zone shows it
        // again until the next Q.
        Animator animator = shop["Tablet"].GetComponent<Animator>();
        Do($"go 25 4");
        Do($"q");
        Assert.True(animator.GetBool("IsActive"));
        Assert.True(shop["Tablet"].activeSelf);
        Assert.False(shop["Notification"].activeSelf);
        Do($"go 30 8");
        Assert.True(shop["Notification"].activeSelf);
        Do($"q");
        Assert.False(animator.GetBool("IsActive"));
        Assert.False(shop["Notification"].activeSelf);
    }

    [Fact]
    public void TheLoudspeakerSilencesTheCustomersWhileItsAnnouncementsRun()
    {
        // The jingle comes after 5 s and stops the sound of both customers; the next announcement
        // follows 1.5 s later.
        Assert.Equal(5, RunUntil(() => Said("Loudspeaker: plays Jingle") > 0), 0.03);
        Assert.Equal(2, Said("Customer(Clone): sound stops"));
        Assert.Equal(1.5f, RunUntil(() => Host.Lines.Count(line => line.Contains("Loudspeaker: plays")) == 2), 0.03);
        Host.Run(3.1f);

        Customer arriving = null;
        // A running customer 1.3 to 2.5 from its waypoint reaches Looking within the 1.4 s wait,
        // and arrival would play an Idle sound.
        RunUntil(() => (arriving = Customers.FirstOrDefault(c => c.GetCurrentState() == CustomerState.Run
            && c.GetComponent<NavMeshAgent>().remainingDistance is > 1.3f and < 2.5f)) != null);
        Do($"go 25 4");
        Do($"go 30 8");
        int idle = IdleSounds();
        Host.Run(1.4f);
        // The announcement started by the second zone keeps it silent; Idle sounds are expected
        // again after Call 2 has played.
        Assert.Equal(CustomerState.Looking, arriving.GetCurrentState());
        Assert.Equal(idle, IdleSounds());
        Host.Run(0.2f);
        Assert.Equal(1, Said("Loudspeaker: plays Call 2"));
        Host.Run(2);
        RunUntil(() => IdleSounds() > idle);
    }

    [Fact]
    public void TheDispenserDropsAnItemOnlyWhileThePlayerStandsInIt()
    {
        Do($"go 35 -1");
        Assert.True(shop["DispenserPrompt"].activeSelf);
        Do($"e");
        Transform box = Object.FindObjectsOfType<Rigidbody>().Single(b => b.gameObject.name == "Box(Clone)").transform;
        // The box appears at 35, 1, 1.5 and moves 0.1 along z in one 0.02 s step, about 5 units
        // per second.
        Assert.Equal(new Vector3(35, 1, 1.5f), box.position);
        Assert.Equal(1, Said("Dispenser: plays Thud"));
        Host.Run(0.02f);
        Assert.Equal(1.6f, box.position.z, 0.001);

        Do($"go 25 0");
        Assert.False(shop["DispenserPrompt"].activeSelf);
        // Away from the dispenser, E makes no second box.
        Do($"e");
        Assert.Single(Object.FindObjectsOfType<Rigidbody>(), b => b.gameObject.name == "Box(Clone)");
    }

    [Fact]
    public void LevelLoaderLoadsByBuildOrderWithTheClickOnlyForButtons()
    {
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Load("LoadWinLevel", 3, 1);
        Load("LoadMainMenu", 0, 1.3f);
        Host.Run(0.02f);
        // The shop locks the cursor; the main menu frees it and shows it.
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Load("LoadNextLevel", 1, 1.3f);
        Load("ReloadLevel", 1, 1);
        Load("LoadNextLevelNoButton", 2, 1);
    }

    [Fact]
    public void TheCameraShakesAndIsFixedAndTheRadarPulses()
    {
        Assert.Equal(1, Said("Camera: hidden"));
        Assert.Equal(1, Said("Camera: shown"));
        CameraShake shaker = shop["Camera"].GetComponent<CameraShake>();
        // The first offset stays within 0.4 of rest, and after 0.12 s the camera is back at 0,
        // 1.6, 0.
        shaker.StartCoroutine(shaker.Shake(0.1f, 0.4f));
        Assert.InRange(shaker.transform.localPosition.y, -0.4f, 0.4f);
        Host.Run(0.12f);
        Assert.Equal(new Vector3(0, 1.6f, 0), shaker.transform.localPosition);

        Transform pulse = shop["Pulse"].transform;
        Do($"q");
        Host.Run(0.02f);
        float last = pulse.localScale.x;
        Host.Run(0.02f);
        // The radar pulse grows 3 per 0.02 s step.
        Assert.Equal(last + 3, pulse.localScale.x, 0.001);
        // The assignment stores each scale in last and never makes the condition true, so the loop
        // stops when the scale drops; last then holds the peak, 197 to 200, and the scale is back
        // at zero.
        RunUntil(() => pulse.localScale.x < last || (last = pulse.localScale.x) < 0);
        Assert.InRange(last, 197, 200);
        Assert.Equal(new Vector3(0, 0, 0), pulse.localScale);
    }
}
