/*
 * Collects every Waypoint in the scene on Awake and hands out one at random.
 */
using UnityEngine;

public class WaypointManager : MonoBehaviour
{
    private Waypoint[] waypoints;
    private void Awake()
    {
        waypoints = FindObjectsOfType<Waypoint>();
    }

    public Waypoint GetRandomWaypoint()
    {
        return waypoints[Random.Range(0, waypoints.Length)];
    }
}
