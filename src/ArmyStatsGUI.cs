/*
 * Shows an army's stats on screen. When ArmyInit raises its spawn event, Init stores that army's
 * ArmyStats and refreshes the health text, health bar and fuse images, and it also calls update
 * hooks for fuel, scrap and uranium.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ArmyStatsGUI : MonoBehaviour
{
    ArmyStats armyStats;

    [SerializeField] Text healthText;
    [SerializeField] Image healthBar;
    [SerializeField] TextMeshProUGUI fuelText, scrapText, uraniumText;
    [SerializeField] Image[] fuseImages;
    [SerializeField] int lifesLeft = 7;

    void Awake()
    {
        // armyStats stays null until this event reaches Init, so the public update methods depend
        // on Init running first.
        ArmyInit.Instance.OnArmySpawn += Init;
    }

    public void Init(Army army)
    {
        armyStats = army.ArmyStats;
        SubscribeEvents();
        InitStats();
    }

    void SubscribeEvents()
    {

    }

    void InitStats()
    {
        UpdateHealth();
        UpdateFuel();
        UpdateScrap();
        UpdateUranium();
        UpdateFuseInsurance();
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void UpdateFuel()
    {

    }

    public void UpdateHealth(int health = 0)
    {
        if(healthText)
        {
            healthText.text = armyStats.Health.ToString();
        }

        if(healthBar)
        {
            // Gives the fraction of max health left, e.g. 30 of 120 gives 0.25.
            healthBar.fillAmount = 1f / armyStats.MaxHealth * armyStats.Health;
        }
    }

    public void UpdateScrap()
    {

    }

    public void UpdateUranium()
    {

    }

    public void UpdateFuseInsurance()
    {
        for (var i = 0; i < fuseImages.Length; i++)
        {
            // With lifesLeft 7 and ten images, images 0 to 6 are shown and 7 to 9 hidden.
            fuseImages[i].enabled = lifesLeft > i;
        }
    }

    public void FocusArmy()
    {
        FieldMapCamera.instance.MoveToPlayer();
    }
}
