/*
 * Runs the same Idle, Run, Looking and Stunned cycle as Customer, but inline in Update and without
 * chasing. While stunned its NavMeshAgent is disabled, so the GrabAble rigidbody can be carried or
 * thrown. Grabbing holds the stun indefinitely and dropping cuts it to five seconds. Throwing also
 * adds an Ablenkung and a delayed scream.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Walks between waypoints like a customer; its GrabAble events stun it.
/// </summary>
public class Kid : MonoBehaviour
{
    
    private CustomerState currentState = CustomerState.Idle;
    [SerializeField] private AudioClip[] screamSounds;
    private AudioSource audioSource;
    private GrabAble grab;
    private WaypointManager waypointManager;
    private Waypoint currentWaypoint;
    private NavMeshAgent agent;
    private float currentLookTime;
    private float stunDuration;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        audioSource = GetComponent<AudioSource>();
        grab = GetComponent<GrabAble>();
        waypointManager = FindObjectOfType<WaypointManager>();


    }

    private void OnEnable()
    {
        grab.OnThrow += ThrowKid;
        grab.OnGrab += SetGrabed;
        grab.OnDrop += SetStateToStunned;
    }

    private void OnDisable()
    {
        grab.OnThrow -= ThrowKid;
        grab.OnGrab -= SetGrabed;
        grab.OnDrop -= SetStateToStunned;
    }

    



    private void Update()
    {
        switch (currentState)
        {
            case CustomerState.Idle:
                SearchForNewWaypoint();
                // The waypoint's position is read immediately, and switching to Run means this
                // branch runs for one frame only.
                SetAgentDestination(currentWaypoint.GetPosition());
                currentState = CustomerState.Run;
                break;
            case CustomerState.Run:
                if (HasArrivedAtWaypoint() == true)
                {
                    currentState = CustomerState.Looking;
                    currentLookTime = currentWaypoint.GetLookTime();
                }
                break;
            case CustomerState.Looking:
                currentLookTime -= Time.deltaTime;
                if (currentLookTime < 0)
                {
                    currentState = CustomerState.Idle;
                }
                break;
            case CustomerState.Stunned:
                stunDuration -= Time.deltaTime;
                if (stunDuration < 0)
                {
                    SetStateIdle();
                }
                break;
        }
    }


    public void SetStateIdle()
    {
        // The agent is enabled before Idle because that branch calls SetDestination on it next
        // frame.
        agent.enabled = true;
        currentState = CustomerState.Idle;
    }


    /// <summary>
    /// Also bound to GrabAble.OnDrop, so releasing a held kid replaces the infinite stun from
    /// SetGrabed with 5 seconds.
    /// </summary>
    public void SetStateToStunned()
    {
        agent.enabled = false;
        currentState = CustomerState.Stunned;
        this.currentLookTime = 0.0f;
        this.stunDuration = 5.0f;
    }

    public void SetGrabed()
    {
        agent.enabled = false;
        currentState = CustomerState.Stunned;
        this.currentLookTime = 0.0f;
        // An infinite duration never counts below zero, so the kid stays stunned while held.
        this.stunDuration = Mathf.Infinity;
    }

    private bool HasArrivedAtWaypoint()
    {
        //https://stackoverflow.com/questions/47598069/unity-what-determines-how-close-is-navmeshagent-from-destination-before-invokin
        //Ankommen, wenn die Wegpunkte nahe genug sind
        if (agent.remainingDistance != Mathf.Infinity &&
            agent.pathStatus == NavMeshPathStatus.PathComplete &&
            agent.remainingDistance <= 2)
        {
            // Same arrival test as Customer, but with a 2-unit radius.
            return true;
        }
        return false;

    }

   

    private void SetAgentDestination(Vector3 target)
    {
        agent.SetDestination(target);
    }

    private void SearchForNewWaypoint()
    {
        currentWaypoint = waypointManager.GetRandomWaypoint();
    }

    /// <summary>
    /// GrabAble.Throw raises OnDrop before OnThrow, so the stun is already set; calling it again
    /// restarts the 5 seconds. Each throw adds one more Ablenkung.
    /// </summary>
    public void ThrowKid()
    {
        SetStateToStunned();
        gameObject.AddComponent<Ablenkung>();
        StartCoroutine("PlayThrowSoundCouriten");
    }
    
    public IEnumerator PlayThrowSoundCouriten()
    {
        yield return new WaitForSeconds(0.25f);
        AudioClip clip = GetRandomAudioClip();
        audioSource.PlayOneShot(clip);
    }

    public AudioClip GetRandomAudioClip()
    {
        return screamSounds[UnityEngine.Random.Range(0, screamSounds.Length)];

    }
}
