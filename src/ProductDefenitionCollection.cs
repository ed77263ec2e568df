/*
 * Maps each ProductEnum value to a store id string in an array indexed by the enum's integer
 * value.
 */
using System;

public class ProductDefenitionCollection {
    private String[] productDefenitions;

    public ProductDefenitionCollection() {
        productDefenitions = new String[Enum.GetNames(typeof(ProductEnum)).Length];
    }

    public void Add(ProductEnum productEnum, String id) {
        // Adding the same value again overwrites the earlier id.
        productDefenitions[(int)productEnum] = id;
    }

    /// <summary>
    /// A value that was never added returns null.
    /// </summary>
    public String GetID(ProductEnum productEnum) {
        return productDefenitions[(int)productEnum];
    }
}
