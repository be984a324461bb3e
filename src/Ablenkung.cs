/*
 * Stuns each Customer-tagged object with a Customer component that enters this object's trigger.
 */
using UnityEngine;

public class Ablenkung : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Customer")
        {
            if (other.gameObject.TryGetComponent<Customer>(out Customer customer))
            {
                customer.SetStateToStunned();
            }
        } 
    }
}
