/*
 * Abstract unit type with a construction speed that is not serialised and stays 0 until assigned.
 */
using Stores;
using UnityEngine;

public abstract class OperationUnit : Unit
{
    private float constructionSpeed;
    public float ConstructionSpeed
    {
        get
        {
            return constructionSpeed;
        }
        set
        {
            constructionSpeed = value;
        }
    }
}
