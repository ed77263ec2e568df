/*
 * Tags a field as holding the translation for the language passed to the constructor.
 */
using System;
using UnityEngine;

[AttributeUsage(
    AttributeTargets.Field
)]
public class LocalizedFieldAttribute: Attribute
{
    public SystemLanguage SystemLanguage;

    public LocalizedFieldAttribute(SystemLanguage systemLanguage)
    {
        SystemLanguage = systemLanguage;
    }
}
