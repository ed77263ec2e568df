// Stand-in for UnityEngine.Object, written for this project: Unity's null rules, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId = 1;
        private readonly int instanceId = nextInstanceId++;
        internal bool destroyed;

        public virtual string name { get; set; }
        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => instanceId;

        private static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Clone(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Clone(original, parent, false, (position, rotation));
        public static Object Instantiate(Object original) => Clone(original, null, false, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, false, (position, rotation));

        private static Object Clone(Object original, Transform parent, bool worldPositionStays, (Vector3, Quaternion)? pose)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject asset)
            {
                var copy = (ScriptableObject)ScriptableObject.CreateInstance(asset.GetType(), so => CopySerialized(asset, so, new Dictionary<Object, Object>()));
                copy.name = asset.name + "(Clone)";
                return copy;
            }
            GameObject source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneHierarchy(map);
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            if (pose.HasValue) { t.localPosition = pose.Value.Item1; t.localRotation = pose.Value.Item2; }
            if (parent != null) t.SetParent(parent, worldPositionStays || pose.HasValue);
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopySerialized(pair.Key, pair.Value, map);
            clone.Activate();
            return map[original];
        }

        /// <summary>Copies what Unity serializes (public and [SerializeField] fields) from one object to another,
        /// pointing references into the cloned hierarchy at the copies.</summary>
        internal static void CopySerialized(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var field in SerializedFields(from.GetType()))
                field.SetValue(to, CopyValue(field.GetValue(from), map));
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return o != null && map.TryGetValue(o, out var mapped) ? mapped : value;
                case string _: return value;
                case Array array:
                    var newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            Type type = value.GetType();
            // For a value whose type is not marked [Serializable], the copy gets the same
            // reference here; Unity does not serialize such a field, so its clone keeps what the
            // field's own initializer gives.
            if (type.IsPrimitive || type.IsEnum || !type.IsSerializable || value is Delegate) return value;
            object copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
            foreach (var field in SerializedFields(type))
                field.SetValue(copy, CopyValue(field.GetValue(value), map));
            return copy;
        }

        private static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Unity's serialization rule: public or [SerializeField] instance fields, not [NonSerialized], not readonly.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedFields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
            return serializedFields[type] = list.ToArray();
        }

        #endregion

        #region Destroy and find

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            EngineHost.ScheduleDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            // Unity keeps only root objects and warns when given a child; here the root of
            // whatever is passed is marked instead, so passing a child keeps its whole hierarchy
            // across loads.
            if (go != null) go.transform.root.gameObject.keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            if (typeof(ScriptableObject).IsAssignableFrom(typeof(T))) return Resources.FindObjectsOfTypeAll<T>();
            return EngineHost.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.Components).OfType<T>()
                .Where(c => !(c is Behaviour b) || b.enabled).ToArray();
        }

        #endregion
    }

    /// <summary>Whether an object is saved with the scene; only kept here.</summary>
    [Flags]
    public enum HideFlags
    {
        /// <summary>
        /// Unity's HideFlags has more members, such as HideInHierarchy, HideInInspector and
        /// HideAndDontSave; only these two are defined here.
        /// </summary>
        None = 0,
        DontSave = 52,
    }
}
