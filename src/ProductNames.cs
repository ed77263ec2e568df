/*
 * A ScriptableObject asset, created from the GUI/StoreProductNames menu, that holds inspector-set
 * display names for products. Awake copies them into an array indexed by CustomProductType so that
 * AllNames can find a name from an enum value.
 */
using System;
using UnityEngine;

[CreateAssetMenu(menuName = "GUI/StoreProductNames")]
public class ProductNames : ScriptableObject {
    [SerializeField]
    private String fuel = String.Empty;
    [SerializeField]
    private String scrap = String.Empty;
    [SerializeField]
    private String uranium = String.Empty;
    [SerializeField]
    private String insurance = String.Empty;
    [SerializeField]
    private String daySubscription = String.Empty;
    [SerializeField]
    private String weekSubscription = String.Empty;
    [SerializeField]
    private String monthSubscription = String.Empty;
    [SerializeField]
    private String yearSubscription = String.Empty;

    /// <summary>
    /// Sized to the number of CustomProductType names; types without a field here, such as
    /// BoostPack, keep null.
    /// </summary>
    private String[] allNames = new String[Enum.GetNames(typeof(CustomProductType)).Length];

    public String AllNames(CustomProductType customProductType) {
        return allNames[(int)customProductType];
    }

    /// <summary>
    /// Runs when the asset instance is loaded or created, so lookups before then return null; the
    /// casts need every listed value to lie between zero and the count minus one.
    /// </summary>
    private void Awake() {
        allNames[(int)CustomProductType.InsuranceSubscription] = insurance;
        allNames[(int)CustomProductType.DaySubscription] = daySubscription;
        allNames[(int)CustomProductType.WeekSubscription] = weekSubscription;
        allNames[(int)CustomProductType.MonthSubscription] = monthSubscription;
        allNames[(int)CustomProductType.YearSubscription] = yearSubscription;
        allNames[(int)CustomProductType.Fuel] = fuel;
        allNames[(int)CustomProductType.Scrap] = scrap;
        allNames[(int)CustomProductType.Uranium] = uranium;
    }
}
