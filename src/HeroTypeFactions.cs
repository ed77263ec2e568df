/*
 * Maps hero types to factions and factions to hero unit objects, from pairs set as serialized
 * arrays on the asset. Init copies both arrays into runtime dictionaries, so it has to run before
 * GetFaction or GetHeroUnit, which only read those dictionaries. Duplicate keys in either array
 * are logged and skipped, and the first entry is kept.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Contains necessary data to translate heroType into faction,
/// and faction to hero unit
/// </summary>
[CreateAssetMenu(menuName = "Hero To Factions")]
public class HeroTypeFactions : ScriptableObject
{
    [SerializeField] private Translation[] pairs;
    [SerializeField] private FactionToHeroUnit[] factionToHeroPairs;

    /// <summary>
    /// These runtime lookups are filled only by InitDictionaries and start empty, so any lookup
    /// made before Init finds nothing.
    /// </summary>
    private Dictionary<HeroType, Faction> translations = new Dictionary<HeroType, Faction>();
    private Dictionary<Faction, GameObject> factionToHeroTranslations = new Dictionary<Faction, GameObject>();

    public void Init()
    {
        InitDictionaries();
    }

    private void InitDictionaries()
    {
        // A null array just leaves its dictionary empty. Entries are never cleared, so a second
        // Init reports every key as used twice and changes nothing.
        if (pairs != null)
        {
            foreach (var pair in pairs)
            {
                if (translations.ContainsKey(pair.HeroType))
                {
                    Debug.LogError("Key " + pair.HeroType + " used twice");
                    continue;
                }
                translations.Add(pair.HeroType, pair.FactionName);
            }
        }
        if (factionToHeroPairs != null)
        {
            foreach (var facToUnit in factionToHeroPairs)
            {
                if (factionToHeroTranslations.ContainsKey(facToUnit.Faction))
                {
                    Debug.LogError("Key " + facToUnit.Faction + " used twice");
                    continue;
                }
                factionToHeroTranslations.Add(facToUnit.Faction, facToUnit.HeroUnit);
            }
        }
    }

    public Faction GetFaction(HeroType key)
    {
        // A hero type with no entry falls back to IronCrusade rather than failing, and so does any
        // lookup made before Init.
        if (!translations.ContainsKey(key))
        {
            return Faction.IronCrusade;
        }
        else
            return translations[key];
    }

    public GameObject GetHeroUnit(Faction faction)
    {
        if (!factionToHeroTranslations.ContainsKey(faction))
        {
            // The log names the missing faction, and the lookup below still runs afterwards.
            Debug.LogError("Key " + faction + " is not present.");
        }
        return factionToHeroTranslations[faction];
    }

    [Serializable]
    private class Translation
    {
        [SerializeField] private HeroType heroType;
        [SerializeField] private Faction factionName;

        public HeroType HeroType
        {
            get
            {
                return heroType;
            }
        }

        public Faction FactionName
        {
            get
            {
                return factionName;
            }
        }
    }

    [Serializable]
    private class FactionToHeroUnit
    {
        [SerializeField] private Faction faction;
        [SerializeField] private GameObject heroUnit;

        public Faction Faction { get => faction; }
        public GameObject HeroUnit { get => heroUnit; }
    }
}
