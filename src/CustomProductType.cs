/// <summary>
/// What a store product gives the player; tables of names and costs are indexed by the value.
/// </summary>
public enum CustomProductType
{
    Fuel,
    Scrap,
    Uranium,
    BoostPack,
    InsuranceSubscription,
    DaySubscription,
    WeekSubscription,
    MonthSubscription,
    YearSubscription,
}
