/// <summary>
/// The real-money products of the app stores; ProductDefenitionCollection is indexed by the value.
/// </summary>
public enum ProductEnum
{
    uraniumIDConsumable100,
    uraniumIDConsumable625,
    uraniumIDConsumable1500,
    uraniumIDConsumable3125,
    uraniumIDConsumable8125,
    uraniumIDConsumable17500,
    insuranceSubscriptionId1,
    insuranceSubscriptionId3,
    insuranceSubscriptionId7,
    insuranceSubscriptionId14,
    insuranceSubscriptionId30,
    insuranceSubscriptionId180,
    insuranceSubscriptionId365,
}
