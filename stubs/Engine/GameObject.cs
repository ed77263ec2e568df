// Stand-in for UnityEngine.GameObject, written for this project: components, hierarchy, active state, tags.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool active = true;
        internal bool keptOnLoad;
        /// <summary>A prefab: kept outside the scene, its scripts never run; Instantiate makes live copies.</summary>
        internal bool isAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            isAsset = EngineHost.BuildingAssets;
            AddComponentInternal(typeof(Transform));
            EngineHost.Register(this);
            foreach (var type in components) AddComponent(type);
        }

        private GameObject(string name, bool asset) { this.name = name; isAsset = asset; }

        public Transform transform => (Transform)Components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here, with no check. Unity throws a UnityException when
        /// the tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && !isAsset && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        #region Components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Types being added here; two components that require each other are each added once.</summary>
        private readonly HashSet<Type> adding = new HashSet<Type>();

        public Component AddComponent(Type type)
        {
            adding.Add(type);
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    if (required != null && GetComponent(required) == null && !adding.Any(required.IsAssignableFrom)) AddComponent(required);
            adding.Remove(type);
            if (type.IsSubclassOf(typeof(Transform)) && transform.GetType() == typeof(Transform))
                return Components[0] = transform.ReplaceWith((Transform)Activator.CreateInstance(type, true));
            Component component = AddComponentInternal(type);
            if (activeInHierarchy) EngineHost.Awaken(component);
            return component;
        }

        private Component AddComponentInternal(Type type)
        {
            if (type.IsAbstract) throw new ArgumentException("Cannot add an abstract component " + type.Name);
            // A script with only constructors taking arguments is made without one, as the engine does.
            var component = (Component)(type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type));
            component.gameObject = this;
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault(c => (c as Object) != null);
        public Component GetComponent(Type type) => Components.FirstOrDefault(c => c != null && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => Components.OfType<T>().ToArray();
        public void GetComponents<T>(System.Collections.Generic.List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(result, includeInactive);
            return result.ToArray();
        }

        /// <summary>Fills the list given, after clearing it.</summary>
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            Collect(results, includeInactive);
        }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);

        private void Collect<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeSelf) return;
            result.AddRange(GetComponents<T>());
            foreach (var child in transform.Children) child.gameObject.Collect(result, includeInactive);
        }

        /// <summary>
        /// Inactive objects are searched here as well. Unity's GetComponentInParent without
        /// includeInactive finds components only on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        #endregion

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool wasActive = activeInHierarchy;
            active = value;
            if (!wasActive && activeInHierarchy) Activate();
            else if (wasActive && !activeInHierarchy) EngineHost.Deactivate(this);
        }

        /// <summary>Runs Awake and OnEnable on every component of this hierarchy that is active now.</summary>
        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (var component in Components.ToArray())
                if (activeInHierarchy) EngineHost.Awaken(component);
            foreach (var child in transform.Children.ToArray())
                if (activeInHierarchy) child.gameObject.Activate();
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in transform.Children.ToArray())
                foreach (var go in child.gameObject.SelfAndDescendants()) yield return go;
        }

        internal GameObject CloneHierarchy(Dictionary<Object, Object> map)
        {
            var clone = new GameObject(name, false) { tag = tag, layer = layer, active = active };
            map[this] = clone;
            foreach (var component in Components)
            {
                var copy = clone.AddComponentInternal(component.GetType());
                map[component] = copy;
                if (component is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
            }
            Transform from = transform, to = clone.transform;
            to.SetLocal(from.localPosition, from.localRotation, from.localScale);
            if (from is RectTransform rect) ((RectTransform)to).sizeDelta = rect.sizeDelta;
            EngineHost.Register(clone);
            foreach (var child in from.Children)
                child.gameObject.CloneHierarchy(map).transform.SetParent(to, false);
            return clone;
        }

        /// <summary>
        /// The name is compared whole, so a name containing '/' is not read as a path through the
        /// hierarchy, as Unity's GameObject.Find reads it.
        /// </summary>
        public static GameObject Find(string name)
            => EngineHost.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        /// <summary>
        /// A tag that is not defined gives null here (or an empty array below), where Unity throws
        /// a UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
            => EngineHost.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        public static GameObject[] FindGameObjectsWithTag(string tag)
            => EngineHost.SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }
}
