/*
 * Loads scenes by build index behind a transition animation. Every public method starts LoadLevel,
 * which may wait 0.3 s and play a click, then fires the Animator's Start trigger and waits
 * transitionTime before loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
    [SerializeField] public float transitionTime = 1.0f;
    [SerializeField] public Animator transition;

    [SerializeField] public AudioClip buttonClip;
    [SerializeField] public AudioSource source;


    public void LoadNextLevel()
    {
        StartCoroutine(LoadLevel(SceneManager.GetActiveScene().buildIndex + 1, true));
    }

    public void LoadNextLevelNoButton()
    {
        StartCoroutine(LoadLevel(SceneManager.GetActiveScene().buildIndex + 1, false));
    }

    public void ReloadLevel()
    {
        StartCoroutine(LoadLevel(SceneManager.GetActiveScene().buildIndex, false));
    }

    public void LoadWinLevel()
    {
        Debug.Log("Loaded");
        // Skips one index; from build index 1 this loads 3.
        StartCoroutine(LoadLevel(SceneManager.GetActiveScene().buildIndex + 2, false));

    }
    public void LoadMainMenu()
    {
        StartCoroutine(LoadLevel(0, true));
    }



    IEnumerator LoadLevel(int levelIndex, bool isButton)
    {
        if (isButton)
        {
            // With a button the default total delay is 0.3 + 1.0 = 1.3 s before loading.
            yield return new WaitForSeconds(0.3f);
            source.PlayOneShot(buttonClip);

        }
        
        transition.SetTrigger("Start");
        yield return new WaitForSeconds(transitionTime);

        SceneManager.LoadScene(levelIndex);
    }

}
