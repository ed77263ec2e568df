/*
 * Shows the player's scrap, uranium and fuel totals and briefly flashes a signed change label each
 * time one of them changes. Start waits for the dependency container's after-init event. Init then
 * takes the player data model, subscribes to its three change events and seeds the stored previous
 * values and texts. Each handler writes the new total, passes the difference from the stored
 * previous value to LootAdd, then stores the new value. LootAdd shows the change label and chains
 * two coroutines that fade its colour toward ActiveColor and back before hiding it.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResourcesGUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI scrapText;
    [SerializeField] private TextMeshProUGUI uraniumText;
    [SerializeField] private TextMeshProUGUI fuelText;
    [SerializeField] private TextMeshProUGUI scrapChangeText;
    [SerializeField] private TextMeshProUGUI uraniumChangeText;
    [SerializeField] private TextMeshProUGUI fuelChangeText;
    [SerializeField] private Color ActiveColor, NonActiveColor;

    private PlayerDataModel playerDataModel;
    /// <summary>
    /// The exact delegate instances are kept so OnDestroy can remove the same handlers it added.
    /// </summary>
    private System.Action<int> onChangeFuel, onChangeScrap, onChangeUranium;
    /// <summary>
    /// These are the last seen totals that each handler subtracts from. For example, fuel going
    /// from 40 to 55 shows "+15" on the fuel change label.
    /// </summary>
    private float prevScrap, prevUranium, prevFuel;
    private bool firstTime = true;
    /// <summary>
    /// This is colour progress per second, so at 1 each fade in or out takes about one second.
    /// </summary>
    private float fadeSpeed = 1;

    private void Start()
    {
        // Setup is deferred until the container raises OnAfterInit; until then no totals are
        // shown.
        DependenciesContainer.Instance.OnAfterInit += Init;
    }

    private void Init()
    {
        playerDataModel = DependenciesContainer.Instance.PlayerDataModel;
        SubScribeToData();

        // Seeding the previous values before any event arrives keeps the first change from showing
        // the whole total as a gain.
        prevScrap = DependenciesContainer.Instance.PlayerDataModel.Scrap;
        prevUranium = DependenciesContainer.Instance.PlayerDataModel.Uranium;
        prevFuel = DependenciesContainer.Instance.PlayerDataModel.Fuel;
        fuelText.text = prevFuel.ToString();
        scrapText.text = prevScrap.ToString();
        uraniumText.text = prevUranium.ToString();
    }

    private void SubScribeToData()
    {
        playerDataModel.OnChangeFuel += onChangeFuel = fuel =>
        {
            fuelText.text = fuel.ToString();
            LootAdd(fuelChangeText, fuel - prevFuel);
            prevFuel = fuel;
        };
        playerDataModel.OnChangeScrap += onChangeScrap = scrap =>
        {
            scrapText.text = scrap.ToString();
            LootAdd(scrapChangeText, scrap - prevScrap);
            prevScrap = scrap;
        };
        playerDataModel.OnChangeUranium += onChangeUranium = uranium =>
        {
            uraniumText.text = uranium.ToString();
            LootAdd(uraniumChangeText, uranium - prevUranium);
            prevUranium = uranium;
        };
    }

    /// <summary>
    /// The data model outlives this object, so its handlers are removed here.
    /// </summary>
    private void OnDestroy()
    {
        if (playerDataModel == null) return;
        playerDataModel.OnChangeFuel -= onChangeFuel;
        playerDataModel.OnChangeScrap -= onChangeScrap;
        playerDataModel.OnChangeUranium -= onChangeUranium;
    }

    public void LootAdd(TextMeshProUGUI addedText, float addedValue)
    {
        if (addedText != null) {
            // Positive deltas get an explicit plus sign. Negative ones already carry a minus, and
            // zero shows as "0".
            addedText.text = addedValue > 0 ? "+" + addedValue : addedValue.ToString();
            addedText.color = NonActiveColor;
            addedText.gameObject.SetActive(true);
            StartCoroutine(MakeAlphaUp(addedText));
        }
    }


    IEnumerator MakeAlphaUp(TextMeshProUGUI addedText)
    {
        float change = 0;
        while (change < 1)
        {
            // Progress grows with frame time, so the fade lasts about 1/fadeSpeed seconds at any
            // frame rate; Lerp clamps progress above 1 to the end colour.
            change += fadeSpeed * Time.deltaTime;
            addedText.color = Color.Lerp(NonActiveColor, ActiveColor, change);
            yield return null;
        }
        StartCoroutine(MakeAlphaDown(addedText));
    }
  
    IEnumerator MakeAlphaDown(TextMeshProUGUI addedText)
    {
        // The label holds its full colour for one second before fading out.
        yield return new WaitForSeconds(1);
        float change = 0;
        while (change < 1)
        {
            change += fadeSpeed * Time.deltaTime;
            addedText.color = Color.Lerp(ActiveColor, NonActiveColor, change);
            yield return null;
        }
        addedText.color = NonActiveColor;
        addedText.gameObject.SetActive(false);
    }
}
