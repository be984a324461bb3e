/*
 * Spawns the configured numbers of customers and kids at one spawn point when the scene starts;
 * only customers are placed under parent. TaskManager also calls SpawnCustomer to add one customer
 * per finished task.
 */
using UnityEngine;

public class CustomerSpawner : MonoBehaviour
{
    [SerializeField] private int customerAmount = 1;
    [SerializeField] private GameObject customerPrefab;
    [SerializeField] private int kidsAmount = 10;
    [SerializeField] private GameObject kidsPrefab;
    [SerializeField] private Transform spawnPosition;
    [SerializeField] private Transform parent;


    void Start()
    {
        for (int i = 0; i < customerAmount; i++)
        {
            SpawnCustomer();
        }

        for (int i = 0; i < kidsAmount; i++)
        {
            Instantiate(kidsPrefab, spawnPosition.position, Quaternion.identity);
        }
    }

    public void SpawnCustomer()
    {
        GameObject customer = Instantiate(customerPrefab, spawnPosition.position, Quaternion.identity);
        customer.transform.parent = parent;
    }
}
