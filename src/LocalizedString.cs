/*
 * Holds a string asset with English and Spanish text, with English as the fallback. Its field map
 * is built once for the type and shared by every instance.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[CreateAssetMenu]
public class LocalizedString
    : LocalizedObject<string>
{
    [TextArea(5, 10)]
    [LocalizedField(SystemLanguage.English)]
    public string English;
    [LocalizedField(SystemLanguage.Spanish)]
    [TextArea(5, 10)]
    public string Spanish;

    private static readonly Dictionary<SystemLanguage, FieldInfo> FieldMap
        = CreateTranslationFieldMap<LocalizedString>();

    public override SystemLanguage DefaultLanguage
    {
        get { return SystemLanguage.English; }
    }

    protected override Dictionary<SystemLanguage, FieldInfo>
        TranslationFieldMap { get { return FieldMap; } }
}
