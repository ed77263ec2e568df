/*
 * An immutable pair of a string id and an amount; the default struct value has a null id and an
 * amount of zero.
 */
using System;

public struct ProductDefenition {
    private String id;
    private int amount;

    public String Id { get => id; }

    public int Amount { get => amount; }

    public ProductDefenition(String id, int amount) {
        this.id = id;
        this.amount = amount;
    }
}
