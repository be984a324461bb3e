/*
 * Lists the two grab modes an item can have: throwItem and carryItme.
 */
using UnityEngine;

public enum GrabType
{
    throwItem,
    carryItme
}
