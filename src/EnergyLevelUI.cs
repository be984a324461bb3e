/*
 * Shows the player's energy level as text at start and again on each OnTalkCustomer, which Player
 * raises after lowering the energy.
 */
using TMPro;
using UnityEngine;

public class EnergyLevelUI : MonoBehaviour
{
    [SerializeField] private Player player;
    [SerializeField] private TMP_Text energyText;

    public void Start()
    {
        UpdateUI();
    }

    public void UpdateUI()
    {
        energyText.text = player.GetEnergyLevel().ToString();
    }

    private void OnEnable()
    {
        player.OnTalkCustomer += UpdateUI;
    }


    private void OnDisable()
    {
        player.OnTalkCustomer -= UpdateUI;
    }
}
