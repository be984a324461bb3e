/*
 * Unlocks the mouse cursor and makes it visible when this component starts.
 */
using UnityEngine;

public class ActivateMouse : MonoBehaviour
{
    private void Start()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
}
