/*
 * Lets the player pick up, drop and throw GrabAble objects found by a ray from the camera, and
 * reports each step as events for InputUI and Player. Only one object is held at a time, in
 * currentGrab; E toggles grab and drop, and F throws.
 */
using UnityEngine;

public class PlayerPickDrop : MonoBehaviour
{
    [SerializeField] private float pickUpDistance = 3;
    [SerializeField] private Transform playerCameraTransform;
    [SerializeField] private Transform carryTransform;
    [SerializeField] private Transform grabTransform;
    [SerializeField] private LayerMask pickUpLayerMask;



    private GrabAble currentGrab;


    public event System.Action OnDetectGrab;
    public event System.Action OnUnDetectGrab;
    public event System.Action OnGrab;
    public event System.Action OnDrop;

    public event System.Action OnThrow;

    private void Update()
    {
        // While empty-handed the ray is cast every frame, so the detect or undetect event fires
        // each frame, not only on change.
        if(currentGrab == null)
        {
            if(GetGrabAble() != null)
            {
                OnDetectGrab?.Invoke();
            }else
            {
                OnUnDetectGrab?.Invoke();

            }
        }




        if (Input.GetKeyDown(KeyCode.E))
        {
            if (currentGrab == null)
            {
                currentGrab = GetGrabAble();
                if (currentGrab != null)
                {
                    currentGrab.Grab(grabTransform);

                    OnGrab?.Invoke();
                    // Hides the pick-up prompt, since detection is skipped while something is
                    // held.
                    OnUnDetectGrab?.Invoke();
                }
            }
            else
            {
                currentGrab.Drop();
                currentGrab = null;
                OnDrop?.Invoke();
            }
        }

        if (Input.GetKeyDown(KeyCode.F)) {
            if (currentGrab != null) {
                currentGrab.Throw();
                currentGrab = null;
                // A throw counts as a drop for listeners, then OnThrow lets Player play its throw
                // sound.
                OnDrop?.Invoke();
                OnThrow?.Invoke();
            }
        }
    }

    public GrabAble GetGrabAble()
    {
        // Only colliders on pickUpLayerMask within pickUpDistance count, and a hit without
        // GrabAble returns null.
        if(Physics.Raycast(playerCameraTransform.position, playerCameraTransform.forward, out RaycastHit hitInfo, pickUpDistance, pickUpLayerMask)){
            if(hitInfo.transform.TryGetComponent<GrabAble>(out GrabAble grabAble)){
                return grabAble;
            }
        }
        return null;
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawLine(playerCameraTransform.position, playerCameraTransform.position + playerCameraTransform.forward * pickUpDistance);
    }
}
