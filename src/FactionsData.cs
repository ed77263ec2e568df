/*
 * Asset that turns an inspector-filled list of faction entries into lookups by Faction, both for
 * faction data and for hero prefabs. Init must run before the getters return anything; until then
 * both return null. Init builds both dictionaries in one pass, so they always hold the same keys.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Factions Data")]
public class FactionsData : ScriptableObject
{
    [SerializeField] FactionsInfo[] pairs;

    private Dictionary<Faction, FactionData> factionsData = new Dictionary<Faction, FactionData>();
    private Dictionary<Faction, GameObject> heroPrefabs = new Dictionary<Faction, GameObject>();

    public void Init()
    {
        // A filled dictionary stops a rebuild, so repeated calls are harmless. An empty pairs
        // array leaves it empty, so the loop runs again on each call but adds nothing.
        if (pairs == null || factionsData.Count > 0) return;

        foreach (var pair in pairs)
        {
            // A duplicate faction is logged and skipped, so the first entry for it supplies both
            // the data and the prefab.
            if (factionsData.ContainsKey(pair.FactionData.Faction)) Debug.LogError("Key " + pair.FactionData.Faction + " used twice");
            else
            {
                factionsData.Add(pair.FactionData.Faction, pair.FactionData);
                heroPrefabs.Add(pair.FactionData.Faction, pair.Prefab);
            }
        }
    }

    /// <summary>
    /// Returns null for an unknown faction or before Init has filled the dictionary.
    /// </summary>
    public FactionData GetFactionData(Faction faction) => factionsData.ContainsKey(faction) ? factionsData[faction] : null;

    public GameObject GetHeroPrefab(Faction faction) => heroPrefabs.ContainsKey(faction) ? heroPrefabs[faction] : null;

    [System.Serializable]
    private class FactionsInfo
    {
        [SerializeField] FactionData data;
        [SerializeField] GameObject prefab;

        public FactionData FactionData => data;
        public GameObject Prefab => prefab;
    }
}

/// <summary>
/// Read-only view of per-faction settings edited in the inspector; Faction is the key FactionsData
/// indexes by.
/// </summary>
[System.Serializable]
public class FactionData
{
    [SerializeField] private Faction faction;
    [SerializeField] private HeroType heroType;
    [SerializeField] private Sprite icon;
    [SerializeField] private Sprite heroIcon;
    [SerializeField] private Color primaryColor;
    [SerializeField] private Color secondaryColor;
    [TextArea]
    [SerializeField] private string heroText;
    [SerializeField] private string heroUnitPartName;

    public Faction Faction => faction;
    public HeroType HeroType => heroType;

    public Sprite Icon => icon;
    public Sprite HeroIcon => heroIcon;

    public Color SecondaryColor => secondaryColor;
    public Color PrimaryColor => primaryColor;

    public string HeroText => heroText;
    public string HeroUnitPartName => heroUnitPartName;

}
