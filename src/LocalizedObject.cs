/*
 * Base for assets that hold one value per language in public fields, read and written by
 * reflection. A subclass supplies a map from language to field, built from its fields tagged with
 * LocalizedFieldAttribute, and a default language. Reads fall back to the default language's
 * field, and writes to languages without a field are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public abstract class LocalizedObject<TValue>: ScriptableObject
{
    public abstract SystemLanguage DefaultLanguage { get; }

    protected abstract Dictionary<SystemLanguage, FieldInfo>
        TranslationFieldMap { get; }

    protected static Dictionary<SystemLanguage, FieldInfo>
        CreateTranslationFieldMap<TLocalizedObject>()
    {
        // Only public instance fields of exactly type TValue that carry the attribute are mapped;
        // two fields tagged with the same language make ToDictionary throw.
        return typeof(TLocalizedObject)
            .GetFields()
            .Where(fi => !fi.IsStatic && fi.FieldType == typeof(TValue))
            .Select(fi => new {
                fieldInfo = fi,
                attribute = fi.GetCustomAttribute<LocalizedFieldAttribute>()
            })
            .Where(o => o.attribute != null)
            .ToDictionary(o => o.attribute.SystemLanguage, o => o.fieldInfo);
    }

    public TValue GetTranslation()
    {
        return GetTranslation(ApplicationSettings.Instance.Language);
    }

    public TValue GetSystemLanguageTranslation()
    {
        return GetTranslation(Application.systemLanguage);
    }

    public TValue GetTranslation(SystemLanguage language)
    {
        if (!TranslationFieldMap.TryGetValue(language, out FieldInfo fieldInfo))
        {
            // If the default language has no mapped field, this indexer throws
            // KeyNotFoundException.
            fieldInfo = TranslationFieldMap[DefaultLanguage];
        }
        return (TValue)fieldInfo.GetValue(this);
    }

    public void SetTranslation(SystemLanguage language, TValue value)
    {
        if (TranslationFieldMap.TryGetValue(language, out FieldInfo fieldInfo))
        {
            fieldInfo.SetValue(this, value);
        }
    }

    /// <summary>
    /// Lets the asset be used wherever a TValue is expected, yielding the translation for the
    /// language in the application settings.
    /// </summary>
    public static implicit operator TValue(
        LocalizedObject<TValue> localizedObject
    )
    {
        return localizedObject.GetTranslation();
    }
}
