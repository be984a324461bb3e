/*
 * Plays the durchsagenBeginn clip, then, after that clip's length, either a given clip or a random
 * one from durchsagenClips. OnStartDurchsage is raised first and OnFinishDurchsage once the second
 * clip ends. Start schedules one random run after five seconds. Every delay uses Invoke with the
 * method name as a string, so renaming those methods breaks the chain.
 */
using UnityEngine;

public class LautsprecherManager : MonoBehaviour
{
    public event System.Action OnStartDurchsage;
    public event System.Action OnFinishDurchsage;

    [SerializeField] private AudioClip[] durchsagenClips;
    [SerializeField] private AudioClip durchsagenBeginn;


    private AudioSource audioSource;
    private AudioClip currentDurchsage;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        Invoke("StartRandomDurchsage", 5);

    }

    private void StartRandomDurchsage()
    {
        StartSoundDurchsage(null);
    }

    private void DurchsageBeginnen()
    {
        OnStartDurchsage?.Invoke();
    }

    private void DurchsageBeendet()
    {
        OnFinishDurchsage?.Invoke();
        currentDurchsage = null;
    }

    public void StartSoundDurchsage(AudioClip durchsageClip)
    {
        DurchsageBeginnen();

        // A null value here makes PlayDurchsageSound fall back to a random clip.
        currentDurchsage = durchsageClip;

        audioSource.PlayOneShot(durchsagenBeginn);

        Invoke("PlayDurchsageSound", durchsagenBeginn.length);
    }

    public void PlayDurchsageSound()
    {
        AudioClip clip = GetRandomAudioClip(durchsagenClips);

        if (currentDurchsage != null)
        {
            clip = currentDurchsage;
        }

        audioSource.PlayOneShot(clip);
        Invoke("DurchsageBeendet", clip.length);
    }

    public AudioClip GetRandomAudioClip(AudioClip[] clips)
    {
        // The integer overload of Random.Range excludes the upper bound, so three clips give index
        // 0, 1 or 2.
        return clips[Random.Range(0, clips.Length)];
    }
}
