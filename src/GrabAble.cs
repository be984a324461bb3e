/*
 * Makes a rigidbody carriable: while a grab point is set, FixedUpdate pulls the body toward it,
 * and Throw releases it with an impulse. Grab, Drop and Throw raise events, which Kid uses to stun
 * itself.
 */
using UnityEngine;

public class GrabAble : MonoBehaviour
{

    public event System.Action OnThrow;
    public event System.Action OnGrab;
    public event System.Action OnDrop;


    [SerializeField] private GrabType type;
    private Rigidbody rigi;
    private Transform objectGrabPointTransform;

    private float forceSpeed = 10.0f;

    private void Awake()
    {
        rigi = this.GetComponent<Rigidbody>();
    }


    private void FixedUpdate()
    {
        if(objectGrabPointTransform != null)
        {
            //Zum Grab-Point bewegen und die Position aktualisieren
            float lerpSpeed = 10.0f;
            // Each physics step covers 10 times the step time of the remaining gap; with a 0.02 s
            // step that is 20%, so an object 1 m away moves 0.2 m.
            rigi.MovePosition(Vector3.Lerp(transform.position, objectGrabPointTransform.position, Time.deltaTime * lerpSpeed));
        }
        
    }

    //Gibt den TYPE des Items zurück
    public GrabType GetGrabType()
    {
        return type;
    }

    //Bei den Grab-Point Transform wechseln
    public void Grab(Transform grabTransform)
    {
        this.objectGrabPointTransform = grabTransform;
        rigi.useGravity = false;

        OnGrab?.Invoke();
    }

    //GrabPointer Null setzen
    public void Drop()
    {
        this.objectGrabPointTransform = null;
        rigi.useGravity = true;

        OnDrop?.Invoke();
    }

    public void Throw()
    {
        // Read before Drop, which clears the grab point, so Throw needs a prior Grab.
        Vector3 vector = objectGrabPointTransform.forward * forceSpeed;
        Drop();
        rigi.AddForce(vector, ForceMode.Impulse);

        OnThrow?.Invoke();
    }
}
