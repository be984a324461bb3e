/*
 * Handles the player's tablet. Q toggles its raised pose through the Animator's IsActive bool.
 * ReceiveTask shows a notification prompt, writes the task text and plays a notification sound
 * three times. The two-argument overload also hands an announcement clip to LautsprecherManager,
 * whose events Customer uses for muting.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class IPadController : MonoBehaviour
{
    [SerializeField] private Transform ipadActivePosition;
    [SerializeField] private Transform ipadDeactivPosition;
    [SerializeField] private GameObject ipad;
    [SerializeField] private TMP_Text ipadAnzeige;
    [SerializeField] private Rigidbody ipadRigi;
    private bool isActivePosition;
    [SerializeField] private Animator animator;
    private float lerpSpeed = 20.0f;
    [SerializeField] private AudioClip clip;
    [SerializeField] private AudioSource source;
    [SerializeField] private GameObject ui;
    private AudioClip currentNotification;
    [SerializeField] private LautsprecherManager lautsprecher;
    

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            // Any Q press hides the notification prompt, whether raising or lowering.
            DisableUI();
            if (isActivePosition)
            {
                isActivePosition = false;
                animator.SetBool("IsActive", isActivePosition);
            }else
            {
                isActivePosition = true;
                animator.SetBool("IsActive", isActivePosition);
                // The tablet object is switched on when raised; lowering only changes the animator
                // bool.
                ipad.SetActive(true);
                
            }
        }
    }


    public void ReceiveTask(string text)
    {
        ShowUIIPad();
        ipadAnzeige.text = text;
        StartCoroutine("PlayNotification");
    }

    public void ReceiveTask(AudioClip clip, string text)
    {
        ShowUIIPad();
        ipadAnzeige.text = text;
        currentNotification = clip;
        // The clip parameter shadows the field and goes only to the loudspeaker; PlayNotification
        // plays the serialized field clip.
        lautsprecher.StartSoundDurchsage(clip);
        StartCoroutine("PlayNotification");
    }

    private IEnumerator PlayNotification()
    {
        // Each of the three plays starts one clip length after the last; a 0.5 s clip starts at 0,
        // 0.5 and 1.0 s.
        float clipLength = clip.length;
        source.PlayOneShot(clip);
        yield return new WaitForSeconds(clipLength);
        source.PlayOneShot(clip);
        yield return new WaitForSeconds(clipLength);
        source.PlayOneShot(clip);
    }

    public void ShowUIIPad()
    {
        ui.SetActive(true);
    }

    public void DisableUI()
    {
        ui.SetActive(false);
    }
}
