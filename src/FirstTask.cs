/*
 * When an object tagged Player enters, sends it the first task, enables the next TaskManager, then
 * destroys this object.
 */
using UnityEngine;

public class FirstTask : MonoBehaviour
{
    [SerializeField] public TaskManager nextTask;
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {

        other.GetComponent<IPadController>().ReceiveTask("Find the overview map");
            nextTask.enabled=true;
            Destroy(gameObject);
        }

    }
}
