/*
 * Starts a customer's chase when a Player-tagged collider enters this trigger, unless it is
 * already chasing; Customer itself ignores the request while stunned.
 */
using UnityEngine;

public class DetectPlayer : MonoBehaviour
{
    [SerializeField] private Customer customer;

    private void OnTriggerEnter(Collider other)
    {
        if(customer.GetCurrentState() == CustomerState.ChasePlayer)
        {
            return;
        }
        if (other.tag == "Player")
        {
           
            customer.SetStateToChasePlayer();



        }
    }

    private void OnTriggerExit(Collider other)
    {
    }
}
