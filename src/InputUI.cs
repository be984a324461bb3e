/*
 * Shows the pick-up prompt while PlayerPickDrop sees a grabbable object and the drop/throw prompt
 * while one is held, by subscribing to its events while enabled. A throw also raises OnDrop, so
 * that hides the drop prompt too.
 */
using UnityEngine;

public class InputUI : MonoBehaviour
{
    [SerializeField] private GameObject pickUpUI;
    [SerializeField] private GameObject dropThrowUI;
    [SerializeField] private PlayerPickDrop pickDrop;

    private void OnEnable()
    {
        pickDrop.OnDetectGrab += ActivatePickUpUI;
        pickDrop.OnUnDetectGrab += DeactivatePickUpUI;
        pickDrop.OnGrab += ActivateDropUI;
        pickDrop.OnDrop += DeactivateDropUI;
    }

    private void OnDisable()
    {
        pickDrop.OnDetectGrab -= ActivatePickUpUI;
        pickDrop.OnUnDetectGrab -= DeactivatePickUpUI;
        pickDrop.OnGrab -= ActivateDropUI;
        pickDrop.OnDrop -= DeactivateDropUI;

    }

    private void ActivatePickUpUI()
    {
        pickUpUI.SetActive(true);
    }

    private void DeactivatePickUpUI()
    {
        pickUpUI.SetActive(false);
    }

    private void ActivateDropUI()
    {
        dropThrowUI.SetActive(true);
    }

    private void DeactivateDropUI()
    {
        dropThrowUI.SetActive(false);
    }
}
