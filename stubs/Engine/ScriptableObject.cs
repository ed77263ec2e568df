// Stand-in for UnityEngine.ScriptableObject, written for this project.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => CreateInstance(type, null);

        /// <summary>Creates the asset, lets <paramref name="fill"/> set its serialized fields as a load would,
        /// then runs Awake and OnEnable.</summary>
        internal static ScriptableObject CreateInstance(Type type, Action<ScriptableObject> fill)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = "";
            fill?.Invoke(instance);
            EngineHost.SendMessage(instance, "Awake");
            EngineHost.SendMessage(instance, "OnEnable");
            return instance;
        }
    }
}
