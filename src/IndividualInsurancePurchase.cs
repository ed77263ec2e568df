/*
 * A serializable insurance offer with cost and value, plus an amount that exists only at runtime;
 * Prototype makes a copy.
 */
using System;
using UnityEngine;

[System.Serializable]
public class IndividualInsurancePurchase : IPrototype<IndividualInsurancePurchase> {
    [SerializeField]
    private float cost;
    [SerializeField]
    private int value;
    /// <summary>
    /// This field is private and has no SerializeField, so Unity does not save it; only the
    /// three-argument constructor or Amount set it.
    /// </summary>
    private int amount;

    public IndividualInsurancePurchase(float cost, int value) {
        this.cost = cost;
        this.value = value;
    }

    public IndividualInsurancePurchase(float cost, int value, int amount) : this(cost, value) {
        this.amount = amount;
    }

    public int Value { get => this.value; }
    public float Cost { get => this.cost; }
    public int Amount {
        get => this.amount;
        set => this.amount = value;
    }

    /// <summary>
    /// The copy carries over amount as well as cost and value.
    /// </summary>
    public IndividualInsurancePurchase Prototype() {
        return new IndividualInsurancePurchase(cost, value, amount);
    }
}
