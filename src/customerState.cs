/*
 * Lists the five states a customer can be in.
 */
using UnityEngine;

public enum CustomerState
{
    Run,
    Looking,
    ChasePlayer,
    Idle,
    Stunned
}
