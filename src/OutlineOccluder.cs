/*
 * Registers this object's Renderer once, at Start, as an excluder on the assigned
 * OutlineEffectRenderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class OutlineOccluder : MonoBehaviour 
{
    public OutlineEffectRenderer outlineEffect;

    private void Start() 
    {
        outlineEffect.AddExcluders(new List<Renderer>{ GetComponent<Renderer>() });
    }
}
