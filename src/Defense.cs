/*
 * Holds two defense values set in the Unity inspector: the default one is read-only from code, and
 * the full one can be changed.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public struct Defense
{
    #region Properties
    public int DefaultDefense { get { return defaultDefense; } }

    public int FullDefense { get { return fullDefense; } set { fullDefense = value; } }
    #endregion

    [SerializeField] private int defaultDefense;
    [SerializeField] private int fullDefense;
}
