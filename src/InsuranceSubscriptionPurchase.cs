/*
 * A read-only view of a subscription offer's days, cost and value, which Unity serialization fills
 * in.
 */
using UnityEngine;

[System.Serializable]
public class InsuranceSubscriptionPurchase {
    [SerializeField]
    private int days;
    [SerializeField]
    private float cost;
    [SerializeField]
    private int value;

    public int Value { get => this.value; }
    public int Days { get => days; }
    public float Cost { get => cost; }
}
