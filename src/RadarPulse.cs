/*
 * Grows a pulse's x and y scale by 150 per second and resets it to zero past 200, repeating about
 * every 1.33 seconds.
 */
using UnityEngine;

public class RadarPulse : MonoBehaviour
{
    private float range;
    private float rangeMax;
    [SerializeField] private Transform pulseTransform;

    private void Awake()
    {
        rangeMax = 200.0f;
    }

    void Update()
    {
        float speed = 150.0f;
        range += speed *  Time.deltaTime;
        if(range > rangeMax)
        {
            range = 0.0f;
        }
        pulseTransform.localScale = new Vector3(range, range);
    }
}
