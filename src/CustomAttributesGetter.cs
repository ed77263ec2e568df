/*
 * Adds an extension that returns a field's attribute of exactly the given type, inherited ones
 * included, or the type's default when no attribute matches.
 */
using System.Reflection;
using UnityEngine;

static class CustomAttributesGetter
{
    public static AttributeType GetCustomAttribute<AttributeType>(
        this FieldInfo fieldinfo
    )
    {
        object[] attributes = fieldinfo.GetCustomAttributes(true);
        foreach (object attribute in attributes)
        {
            if (attribute.GetType() == typeof(AttributeType))
            {
                return (AttributeType)attribute;
            }
        }
        return default;
    }
}
