// Stand-in for UnityEngine.JsonUtility, written for this project. It follows Unity's rules (public and
// [SerializeField] fields, no properties, enums as numbers) and hands the work on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
                => Object.SerializedFields(objectType).Where(f => Serializable(f.FieldType)).Cast<MemberInfo>().ToList();

            private static bool Serializable(Type type)
            {
                // A nested array or list, such as int[][] or a list of lists, counts as
                // serializable here. Unity's JsonUtility skips such fields.
                if (type.IsArray) return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(type.GetGenericArguments()[0]);
                if (typeof(IDictionary).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)) return false;
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsSerializable
                    || typeof(ScriptableObject).IsAssignableFrom(type);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (contract.DefaultCreator == null && !objectType.IsAbstract)
                    contract.DefaultCreator = () => objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                        ? Activator.CreateInstance(objectType, true)
                        : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType); // as Unity, without a constructor
                return contract;
            }
        }

        /// <summary>A reference to another asset, written as its path under Resources.</summary>
        private sealed class AssetReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(ScriptableObject).IsAssignableFrom(objectType);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
                => reader.Value is string path ? Resources.Load(path, objectType) : null;

            /// <summary>
            /// The reference is written as a Resources path string. Unity's JsonUtility writes a
            /// reference to an object as an object holding its instance ID.
            /// </summary>
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
                => writer.WriteValue(Resources.PathOf((Object)value));
        }

        private static readonly JsonConverter assetReference = new AssetReferenceConverter();

        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Converters = { assetReference },
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        /// <summary>
        /// The type is not checked. Unity throws for a type derived from UnityEngine.Object, such
        /// as a MonoBehaviour or ScriptableObject, while here the call goes on to Newtonsoft.
        /// </summary>
        public static object FromJson(string json, Type type)
            => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }
}
