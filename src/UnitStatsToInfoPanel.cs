/*
 * Fills a stat panel, pairing each stat value with a maximum from the serialized part data asset.
 * The unit and hero views use the per-unit maximums. The single-part view uses the per-part
 * maximums and also shows scrap, uranium and fuel costs as plain values. The two-unit overload
 * passes both old and new values to each circle, while the other overloads pass only the new
 * value.
 */
using System;
using TMPro;
using UnityEngine;

public class UnitStatsToInfoPanel : MonoBehaviour
{
    /// <summary>
    /// Serialized references; any left unassigned throws when a method reaches it.
    /// </summary>
    [SerializeField]
    TextMeshProUGUI titel;
    [SerializeField]
    StatsInfoPanel attack;
    [SerializeField]
    StatsInfoPanel range;
    [SerializeField]
    StatsInfoPanel attackSpeed;
    [SerializeField]
    StatsInfoPanel damagePerSecond;
    [SerializeField]
    StatsInfoPanel health;
    [SerializeField]
    StatsInfoPanel armor;
    [SerializeField]
    StatsInfoPanel speed;
    [SerializeField]
    StatsInfoPanel vision;
    [SerializeField]
    StatsInfoPanel weight;
    [SerializeField]
    StatsInfoPanel buildCost;
    [SerializeField]
    StatsInfoPanel scrapCost;
    [SerializeField]
    StatsInfoPanel uraniumCost;
    [SerializeField]
    StatsInfoPanel fuelCost;
    /// <summary>
    /// Asset that supplies both the per-unit and the per-part maximums used by every circle.
    /// </summary>
    [SerializeField]
    UnitPartScriptebleObject unitPartScriptebleObject;




    /// <summary>
    /// Compares two units.
    /// </summary>
    public void SetUnitStatsToInfoPanelUnit(UnitPartContainer oldUnit, UnitPartContainer newUnit) 
    {
        // The title comes from the new unit's type name; the old unit only supplies the earlier
        // value for each stat.
        titel.text = newUnit.UnitName.ToString();
        health.SetCircle(oldUnit.Health, newUnit.Health, unitPartScriptebleObject.MaxHealthUnit);
        attack.SetCircle(oldUnit.Attack, newUnit.Attack, unitPartScriptebleObject.MaxAttackUnit);
        // Armor is paired with the defend maximum, here and in the other overloads.
        armor.SetCircle(oldUnit.Armor, newUnit.Armor, unitPartScriptebleObject.MaxDefendUnit);
        speed.SetCircle(oldUnit.Speed, newUnit.Speed, unitPartScriptebleObject.MaxSpeedUnit);
        vision.SetCircle(oldUnit.Vision, newUnit.Vision, unitPartScriptebleObject.MaxVisionUnit);
        range.SetCircle(oldUnit.Range, newUnit.Range, unitPartScriptebleObject.MaxRangeUnit);
        buildCost.SetCircle(oldUnit.BuildCost, newUnit.BuildCost, unitPartScriptebleObject.MaxBuildCostUnit);
        weight.SetCircle(oldUnit.Weight, newUnit.Weight, unitPartScriptebleObject.MaxWeightUnit);
        attackSpeed.SetCircle(oldUnit.AttackSpeed, newUnit.AttackSpeed, unitPartScriptebleObject.MaxattackSpeedUnit);
        damagePerSecond.SetCircle(oldUnit.DamagePerSecond, newUnit.DamagePerSecond, unitPartScriptebleObject.MaxDamagePerSecondUnit);
     
    }

    /// <summary>
    /// Single-unit view: each circle gets the unit's value and the per-unit maximum, and the scrap,
    /// uranium and fuel panels keep whatever they showed before.
    /// </summary>
    public void SetUnitStatsToInfoPanelUnit(UnitPartContainer newUnit)
    {
        titel.text = newUnit.UnitName.ToString();
        health.SetCircle(newUnit.Health, unitPartScriptebleObject.MaxHealthUnit);
        attack.SetCircle(newUnit.Attack, unitPartScriptebleObject.MaxAttackUnit);
        armor.SetCircle(newUnit.Armor, unitPartScriptebleObject.MaxDefendUnit);
        speed.SetCircle(newUnit.Speed, unitPartScriptebleObject.MaxSpeedUnit);
        vision.SetCircle(newUnit.Vision, unitPartScriptebleObject.MaxVisionUnit);
        range.SetCircle(newUnit.Range, unitPartScriptebleObject.MaxRangeUnit);
        buildCost.SetCircle(newUnit.BuildCost, unitPartScriptebleObject.MaxBuildCostUnit);
        weight.SetCircle(newUnit.Weight, unitPartScriptebleObject.MaxWeightUnit);
        attackSpeed.SetCircle(newUnit.AttackSpeed, unitPartScriptebleObject.MaxattackSpeedUnit);
        damagePerSecond.SetCircle(newUnit.DamagePerSecond, unitPartScriptebleObject.MaxDamagePerSecondUnit);

    }

    /// <summary>
    /// Reads the stats from a part data model but sizes them with the per-unit maximums, and takes
    /// its title from the caller rather than from the model.
    /// </summary>
    public void SetUnitStatsToInfoPanelHero(UnitPartDataModel newUnit, string name)
    {
        titel.text = name;
        health.SetCircle(newUnit.Health, unitPartScriptebleObject.MaxHealthUnit);
        attack.SetCircle(newUnit.Attack, unitPartScriptebleObject.MaxAttackUnit);
        armor.SetCircle(newUnit.Armor, unitPartScriptebleObject.MaxDefendUnit);
        speed.SetCircle(newUnit.Speed, unitPartScriptebleObject.MaxSpeedUnit);
        vision.SetCircle(newUnit.Vision, unitPartScriptebleObject.MaxVisionUnit);
        range.SetCircle(newUnit.Range, unitPartScriptebleObject.MaxRangeUnit);
        buildCost.SetCircle(newUnit.BuildCost, unitPartScriptebleObject.MaxBuildCostUnit);
        weight.SetCircle(newUnit.Weight, unitPartScriptebleObject.MaxWeightUnit);
        attackSpeed.SetCircle(newUnit.AttackSpeed, unitPartScriptebleObject.MaxattackSpeedUnit);
        damagePerSecond.SetCircle(newUnit.DamagePerSecond, unitPartScriptebleObject.MaxDamagePerSecondUnit);
    }

    /// <summary>
    /// Uses the per-part maximums and leaves the title text as it was.
    /// </summary>
    public void SetUnitStatsToInfoPanelPart(UnitPartDataModel part)
    {
        health.SetCircle(part.Health, unitPartScriptebleObject.MaxHealth);
        attack.SetCircle(part.Attack, unitPartScriptebleObject.MaxAttack);
        armor.SetCircle(part.Armor, unitPartScriptebleObject.MaxDefend);
        speed.SetCircle(part.Speed, unitPartScriptebleObject.MaxSpeed);
        vision.SetCircle(part.Vision, unitPartScriptebleObject.MaxVision);
        range.SetCircle(part.Range, unitPartScriptebleObject.MaxRange);
        buildCost.SetCircle(part.BuildCost, unitPartScriptebleObject.MaxBuildCost);
        weight.SetCircle(part.Weight, unitPartScriptebleObject.MaxWeight);
        attackSpeed.SetCircle(part.AttackSpeed, unitPartScriptebleObject.MaxattackSpeed);
        damagePerSecond.SetCircle(part.DamagePerSecond, unitPartScriptebleObject.MaxDamagePerSecond);

        // The three resource costs get only a value with no maximum, and only this method updates
        // them.
        scrapCost.SetNewValue(part.ScrapCost);
        uraniumCost.SetNewValue(part.UraniumCost);
        fuelCost.SetNewValue(part.FuelCost);
    }

}
