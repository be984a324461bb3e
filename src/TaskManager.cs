/*
 * Chains tasks: the enabled manager listens to its TaskTrigger and activates its objects. On
 * completion it opens the next zone, sends the next task to the iPad, passes control to the next
 * manager, spawns a customer and reports progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskManager : MonoBehaviour
{
    [SerializeField] public TaskTrigger trigger;
    [SerializeField] public GameObject nextTriggerZone;
    [SerializeField] public TaskManager nextTask;
    [SerializeField] public string nextTaskText;
    [SerializeField] public AudioClip nextTaskdurchsage;
    [SerializeField] public IPadController ipad;
    [SerializeField] public List<GameObject> objectsToActivate;
    [SerializeField] public CustomerSpawner spawner;
    [SerializeField] public Player player;
    [SerializeField] public bool isLast;


    private void OnEnable()
    {
        trigger.OnFinishedTask += Finished;
        foreach (GameObject obj in objectsToActivate)
        {
            obj.SetActive(true);
        }
    }

    private void OnDisable()
    {
        Debug.Log("Beendet first task");
        trigger.OnFinishedTask -= Finished;
    }


    public void Finished()
    {
        nextTriggerZone.SetActive(true);
        ipad.ReceiveTask(nextTaskdurchsage, nextTaskText);
        // Enabling the next manager runs its OnEnable, which subscribes it and activates its
        // objects; disabling this one unsubscribes it.
        nextTask.enabled = true;
        this.enabled = false;
        spawner.SpawnCustomer();
        player.AddFinishedTask(isLast);
    }
}
