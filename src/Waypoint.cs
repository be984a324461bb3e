/*
 * Exposes its position and a look time randomised between 2 and 6 seconds at Start.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{
    private float lookTime = 3;
    
    void Start()
    {
        lookTime = Random.Range(2f, 6f);
    }

    public float GetLookTime()
    {
        return lookTime;
    }
    public Vector3 GetPosition()
    {
        return transform.position;
    }
}
