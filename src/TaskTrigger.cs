/*
 * Finishes a task once enough objects with tagTrigger enter, raising OnFinishedTask and hiding its
 * UI and itself.
 */
using System;
using UnityEngine;

public class TaskTrigger : MonoBehaviour
{
    [SerializeField] public string tagTrigger;
    [SerializeField] public GameObject ui;
    public event Action OnFinishedTask;

    [SerializeField] public bool moreThanOne;
    [SerializeField] public int amount;
    private int currentAmount;

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == tagTrigger)
        {
            if(other.gameObject.tag != "Player")
                {
                     // Retagging stops a counted object from matching tagTrigger again.
                     other.gameObject.tag = "solved";
                
                }
            // With amount 2, the first two entries only count; the third finishes.
            if (moreThanOne&&currentAmount<amount)
            {
                currentAmount++;
                return;
            }
            
            OnFinishedTask?.Invoke();
            ui.SetActive(false);
            gameObject.SetActive(false);
        }

    }
}
