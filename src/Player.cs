/*
 * Tracks the player's hits, task progress and sounds. Each TalkToCustomer costs one energy and one
 * life step, shakes the camera, raises OnTalkCustomer and switches the breathing loop to a heavier
 * clip. At five hits it raises OnDie and loads the next scene after three seconds. AddFinishedTask
 * updates the task counter and, on the last task, loads the win scene after three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour
{
    private float energyLevel = 10f;
    private int life = 5;
    private bool Isbeschäftigt;
    [SerializeField] private AudioClip[] yetSounds;
    [SerializeField] private AudioClip[] atmungsSounds;
    [SerializeField] private AudioClip onHitSound;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioSource atmungAudioSource;
    [SerializeField] private PlayerPickDrop pickDrop;
    [SerializeField] private LevelLoader loader;
    [SerializeField] private TMP_Text taskText;
    [SerializeField] private TMP_Text energyLevelText;
    [SerializeField] private CameraShake shaker;
    private int exhaustLevel;
    private int currentTaskFinished = 0;

    public event System.Action OnTalkCustomer;
    public event System.Action OnDie;

    private void Start()
    {
        PlayExhausted();
    }

    public void AddFinishedTask(bool isLast)
    {
        currentTaskFinished++;
        if (isLast)
        {
            StartCoroutine("WinCourtine");
        }
        taskText.text = "Tasks finished: " + currentTaskFinished.ToString() + " / 6";
    }

    private void OnEnable()
    {
        pickDrop.OnThrow += PlayThrowSound;

    }

    private void OnDisable()
    {
        pickDrop.OnThrow -= PlayThrowSound;

    }


    // Der Kunde spricht den Spieler an
    // Er verliert dafür an Energie
    public void TalkToCustomer()
    {
        energyLevel--;
        StartCoroutine(shaker.Shake(0.15f, 0.4f));
        audioSource.PlayOneShot(onHitSound);
        OnTalkCustomer?.Invoke();
        exhaustLevel++;
        // Shows the remaining life; after the second hit exhaustLevel is 2 and the text reads
        // Life: 3.
        energyLevelText.text = "Life: "+(life - exhaustLevel).ToString();
        if (exhaustLevel >= life)
        {
            // On death exhaustLevel becomes the last breathing clip index, so PlayExhausted below
            // stays within atmungsSounds.
            exhaustLevel = atmungsSounds.Length - 1;
            OnDie?.Invoke();
            StartCoroutine("DeathCourtine");
        }
        PlayExhausted();
    }

    public IEnumerator DeathCourtine()
    {
        yield return new WaitForSeconds(3.0f);
        loader.LoadNextLevelNoButton();
        
    }


    public IEnumerator WinCourtine()
    {
        yield return new WaitForSeconds(3.0f);
        loader.LoadWinLevel();
    }

    // Gibt das Energielevel zurück
    public float GetEnergyLevel()
    {
        return energyLevel;
    }

    // Methode zur pereiftstellung des Beschäftigungszustandes
    public bool IsBeschäftigt()
    {
        return Isbeschäftigt;
    }

    public void PlayExhausted()
    {
        atmungAudioSource.Stop();
        // exhaustLevel is the clip index, so atmungsSounds needs at least life entries for hits
        // before death.
        atmungAudioSource.clip = atmungsSounds[exhaustLevel];
        atmungAudioSource.Play();
    }

    public void PlayThrowSound()
    {
        AudioClip clip = GetRandomAudioClip(yetSounds);
        audioSource.PlayOneShot(clip);

    }

    public AudioClip GetRandomAudioClip(AudioClip[] clips)
    {
        return clips[UnityEngine.Random.Range(0, clips.Length)];

    }
}
