/*
 * Switches cameraFix off and on at start, re-running its OnDisable and OnEnable.
 */
using UnityEngine;

public class CameraFix : MonoBehaviour
{
    [SerializeField] private GameObject cameraFix;

    public void Start()
    {
        cameraFix.SetActive(false);
        cameraFix.SetActive(true);
    }
}
