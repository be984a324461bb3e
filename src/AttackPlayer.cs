/*
 * Tests whether a position is strictly closer than attackDistance to this object, by straight-line
 * distance.
 */
using UnityEngine;

public class AttackPlayer : MonoBehaviour
{
    [SerializeField] public float attackDistance = 1.5f;

    public bool IsInRange(Vector3 playerPos)
    {
        return CheckPlayerDistance(playerPos) < attackDistance;
    }


    public float CheckPlayerDistance(Vector3 playerPos)
    {
        return Vector3.Distance(transform.position, playerPos);
    }
}
