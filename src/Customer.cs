/*
 * Drives a shop customer through a per-frame state machine. It wanders between random waypoints
 * from WaypointManager and pauses at each for that waypoint's look time. It chases the player once
 * DetectPlayer reports them, and freezes for four seconds when SetStateToStunned is called. Update
 * dispatches on currentState, and each state method both acts and picks the next state. Idle
 * sounds are muted while LautsprecherManager runs an announcement, through the two events
 * subscribed in OnEnable.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class Customer : MonoBehaviour
{
    //Die Zustände des Kunden
    private CustomerState currentState = CustomerState.Idle;
    //Die aktuelle Zeit wie lange die einen gewissen Wegpunkt anschauen
    private float currentLookTime;
    //Die Stun Dauer in Sekunden
    private float stunDuration;

    private AudioSource audioSource;
    private Waypoint currentWaypoint;
    private NavMeshAgent agent;
    private WaypointManager waypointManager;
    private Player player;
    private AttackPlayer attackPlayer;
    private LautsprecherManager lautsprecher;
    [SerializeField] private Material chaseMaterial; 
    [SerializeField] private Material normalEyeMat; 
    [SerializeField] private SkinnedMeshRenderer meshRenderer; 
    [SerializeField] private AudioClip[] idleSounds;
    [SerializeField] private AudioClip[] startChasingSounds;
    [SerializeField] private AudioClip notificationSound;
    [SerializeField] private GameObject uiRufzeichen;
    /// <summary>
    /// Gates PlayIdleSound; DisableSound clears it while an announcement runs and EnableSound sets
    /// it again.
    /// </summary>
    private bool IsSoundActive;

    /// <summary>
    /// Awake runs before OnEnable on the same object, so lautsprecher is already found when
    /// OnEnable subscribes to it. EnableSound here lets idle sounds play before any announcement
    /// event arrives.
    /// </summary>
    void Awake()
    {
        waypointManager = FindObjectOfType<WaypointManager>();
        agent = GetComponent<NavMeshAgent>();
        player = FindObjectOfType<Player>();
        attackPlayer = GetComponent<AttackPlayer>();    
        audioSource = GetComponent<AudioSource>();
        lautsprecher = FindObjectOfType<LautsprecherManager>();
        EnableSound();
        
    }


    void OnEnable()
    {
        lautsprecher.OnStartDurchsage += DisableSound;
        lautsprecher.OnFinishDurchsage += EnableSound;
    }

    void OnDisable()
    {
        lautsprecher.OnStartDurchsage -= DisableSound;
        lautsprecher.OnFinishDurchsage -= EnableSound;
    }
    // Update is called once per frame
    void Update()
    {
        HandleState();
    }

    private void HandleState()
    {  
        switch (currentState)
        {
            case CustomerState.ChasePlayer:
                ChasePlayerState();
                break;
            case CustomerState.Idle:
                IdleState();
                break;
            case CustomerState.Run:
                RunState();
                break;
            case CustomerState.Looking:
                LookingState();
                break;
            case CustomerState.Stunned:
                StunnedState();
                break;
            
        }
    }

    //Der Zustand wenn der Kunde zu dem Spieler rennt
    private void ChasePlayerState()
    {
        // The destination is reset every frame so the agent keeps following the player as they
        // move.
        SetAgentDestination(player.transform.position);

        //Wenn der Spieler beschäftigt ist mit dem Tasks lösen, soll der Kunde wieder idlen
        if (player.IsBeschäftigt() == true)
        {
            currentWaypoint = null;
            currentState = CustomerState.Idle;
            //Zurüxk zum normalen Material
            meshRenderer.material = normalEyeMat;
            return;
        }

        // Reaching the player costs them one hit through TalkToCustomer, then the customer drops
        // the chase and wanders again; a new chase needs another DetectPlayer trigger entry.
        if (attackPlayer.IsInRange(player.transform.position) == true)
        {
            //Greift den Spieler an
            player.TalkToCustomer();
            //Zurüxk zum normalen Material
            meshRenderer.material = normalEyeMat;
            currentWaypoint = null;
            currentState = CustomerState.Idle;
            return;
        }

    }

    /// <summary>
    /// Runs for a single frame: picks a random waypoint, sends the agent there and switches to Run.
    /// WaypointManager must return a waypoint, because its position is read at once.
    /// </summary>
    private void IdleState()
    {
        //Holt einen neuen Wegpunkt
        SearchForNewWaypoint();


        //Rennt zu dem Wegpunkt
        SetAgentDestination(currentWaypoint.GetPosition());
        currentState = CustomerState.Run;
    }

    private void RunState()
    {
        // On arrival the look timer is loaded from the waypoint; for example, a look time of 3
        // keeps the customer in Looking for about 3 seconds.
        if (HasArrivedAtWaypoint() == true)
        {
            currentState = CustomerState.Looking;
            PlayIdleSound();
            currentLookTime = currentWaypoint.GetLookTime();
        }

    }

    private void LookingState()
    {
        // Counts down by frame time; once the timer is below zero the customer returns to Idle for
        // a new waypoint.
        currentLookTime -= Time.deltaTime;
        if (currentLookTime < 0)
        {
            currentWaypoint = null;
            currentState = CustomerState.Idle;
        }
    }

    /// <summary>
    /// Counts down the stun. Afterwards a customer that was walking or looking heads again for the
    /// same waypoint in Run, while one whose waypoint was cleared, as after a chase, goes to Idle.
    /// </summary>
    private void StunnedState()
    {

        stunDuration -= Time.deltaTime;
        if(stunDuration < 0)
        {
            if (currentWaypoint != null)
            {
                SetAgentDestination(currentWaypoint.GetPosition());
                currentState = CustomerState.Run;
            }else
            {
                currentState = CustomerState.Idle;

            }
        }


    }

    /// <summary>
    /// Stopping the source also cuts any clip already playing, not only new idle sounds.
    /// </summary>
    private void DisableSound()
    {
        IsSoundActive = false;
        audioSource.Stop();
        
        
       
    }

    private void EnableSound()
    {
        IsSoundActive = true;
    }

    private void SetAgentDestination(Vector3 target)
    {
        agent.SetDestination(target);
    }

    private void SearchForNewWaypoint()
    {
        currentWaypoint = waypointManager.GetRandomWaypoint();
    }

    //Prüft, ob der Kunde bei einem Wegpunkt angekommen ist
    private bool HasArrivedAtWaypoint()
    {
        //https://stackoverflow.com/questions/47598069/unity-what-determines-how-close-is-navmeshagent-from-destination-before-invokin
        //Ankommen, wenn die Wegpunkte nahe genug sind
        if (agent.remainingDistance != Mathf.Infinity &&
            agent.pathStatus == NavMeshPathStatus.PathComplete &&
            agent.remainingDistance <= 1)
        {
            // All three checks must hold: remainingDistance is Infinity while the agent does not
            // know it, the path must reach the destination, and within 1 unit counts as arrived.
            return true;
        }
        return false;

    }


    #region State Changes

    /// <summary>
    /// ResetPath halts the agent at once. currentWaypoint is kept so StunnedState can resume it
    /// after the 4 seconds.
    /// </summary>
    public void SetStateToStunned()
    {
        currentState = CustomerState.Stunned;
        agent.ResetPath();
        meshRenderer.material = normalEyeMat;
        this.currentLookTime = 0.0f;
        this.stunDuration = 4.0f;
    }

    // Methode um den Zustand zu ChasePlayer zu ändern
    public void SetStateToChasePlayer()
    {
        // A stunned customer ignores detection until the stun runs out.
        if(this.currentState == CustomerState.Stunned)
        {
            return;
        }
        PlayChaseSound();
        
        meshRenderer.material = chaseMaterial;
        this.currentState = CustomerState.ChasePlayer;
        this.currentLookTime = 0.0f;
        this.stunDuration = 0.0f;
    }

    // Methode um den Zustand zu Idle nach dem chasing zu ändern
    public void SetStateIdleAfterChase()
    {
        meshRenderer.material = normalEyeMat;
        this.currentState = CustomerState.Idle;
        this.currentLookTime = 0.0f;
        this.stunDuration = 0.0f;
    }

    #endregion

    #region Audio
    public void PlayChaseSound()
    {
        AudioClip clip = GetRandomAudioClip(startChasingSounds);
        audioSource.PlayOneShot(clip);
    }
    public void PlayIdleSound()
    {
        if (IsSoundActive == false)
        {
            return;
        }
        AudioClip clip = GetRandomAudioClip(idleSounds);
        audioSource.PlayOneShot(clip);
    }

    public AudioClip GetRandomAudioClip(AudioClip[] clips)
    {
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to Length - 1;
        // the array must hold at least one clip.
        return clips[UnityEngine.Random.Range(0, clips.Length)];
           
    }
    #endregion

    public CustomerState GetCurrentState() { return currentState; }

}
