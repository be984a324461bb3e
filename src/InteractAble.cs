/*
 * A trigger zone that shows a prompt while the player is inside and spawns a prefab, with a sound,
 * on each E press.
 */
using UnityEngine;

public class InteractAble : MonoBehaviour
{

    private bool playerIsInRange;
    [SerializeField] private GameObject ui;
    [SerializeField] private GameObject prefab;
    [SerializeField] private Transform spawnPosition;
    [SerializeField] private AudioClip dropSound;
    [SerializeField] private AudioSource source;

    private void Update()
    {
        // Key input is read only between OnTriggerEnter and OnTriggerExit of a Player-tagged
        // collider.
        if (playerIsInRange == false)
        {
            return;
        }else
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
               
                Interact();
            }
        }
    }


    public void Interact()
    {
        source.PlayOneShot(dropSound);
        GameObject dropItem = Instantiate(prefab, spawnPosition.position, Quaternion.identity);
        Rigidbody rigi = dropItem.GetComponent<Rigidbody>();
        // The spawned object has identity rotation, so its forward is world +Z and it gets an
        // impulse of 5 along it; the prefab needs a Rigidbody.
        rigi.AddForce(dropItem.transform.forward * 5, ForceMode.Impulse);
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log(other.gameObject.tag);
        if (other.gameObject.tag == "Player")
        {
            playerIsInRange = true;
            ui.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            playerIsInRange = false;
            ui.SetActive(false);

        }
    }
}
