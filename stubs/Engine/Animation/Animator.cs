// Stand-in for UnityEngine.Animator (Unity's animation state machine), written for this project: no clips are
// sampled; the animator keeps its parameters and a current state per layer whose normalizedTime grows with Time.
//
// How states change (Unity evaluates transitions in the animator's update, so a Set call shows in the state
// on the next frame, as here):
// - The host may describe the controller: AddState(name, length, layer) (the first state of a layer is its
//   default state), AddTransition(from, to) (on exit time: normalizedTime >= 1), AddTransition(from, to,
//   parameter, bool) (a trigger that is set, or a bool with that value), AddTransition(from, to, parameter, int)
//   (an int equal to the value); `from` null is Any State. A trigger is used up by the transition it fires.
// - A parameter that no transition uses follows a plain rule, so that an undescribed animator still moves:
//   a trigger, when set, enters the state named after the trigger (and is used up); a bool turned true enters
//   the state named after the bool, turned false returns from that state to the layer's default state (on layer
//   0; once the host has described states there, only to a described state of that name). Such states last one
//   second (or the length given by AddState). An undescribed layer's default state is "Idle".
// - Play(state) changes the state at once (time 0, or normalizedTime * length).
// - A state stays current after its clip ends, and its normalizedTime keeps growing past 1, as in Unity.
// - StateMachineBehaviours attached with AddBehaviour get OnStateExit (the state left) then OnStateEnter (the
//   state entered) in the animator's update; the default state is entered on the first update after the
//   animator starts, is rebound, or is re-activated.
// - As in Unity, an animator on an inactive GameObject does not play: its time stands still, and setting a
//   parameter or playing a state there is ignored with a warning. Re-activating it starts it over from the
//   default states with default parameters. A disabled Animator keeps its parameters but does not advance.
// It derives from MonoBehaviour (Unity's derives from Behaviour) so the host's frame loop updates it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash => Animator.StringToHash(name);
        public AnimatorControllerParameterType type { get; set; }
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;
        private readonly string layerName;
        private readonly float stateLength;
        private readonly float time;

        internal AnimatorStateInfo(string stateName, string layerName, float length, float normalizedTime)
        {
            this.stateName = stateName;
            this.layerName = layerName;
            stateLength = length;
            time = normalizedTime;
        }

        /// <summary>True for the state's name or its full path ("Base Layer.Name").</summary>
        public bool IsName(string name)
            => stateName != null && name != null && (name == stateName || name == layerName + "." + stateName);

        public float normalizedTime => time;
        public float length => stateLength;
        public int shortNameHash => stateName == null ? 0 : Animator.StringToHash(stateName);
        public int fullPathHash => stateName == null ? 0 : Animator.StringToHash(layerName + "." + stateName);
    }

    public class Animator : MonoBehaviour
    {
        #region Controller description (serialized, so Instantiate copies it)

        [Serializable]
        private class StateDefinition
        {
            public string name;
            public int layer;
            public float length = 1f;
        }

        [Serializable]
        private class TransitionDefinition
        {
            public string from;
            public string to;
            public int layer;
            public string parameter;
            public int kind; // 0: exit time, 1: trigger or bool, 2: int equals
            public bool boolValue;
            public int intValue;
        }

        [Serializable]
        private class ParameterDefinition
        {
            public string name;
            public AnimatorControllerParameterType type;
        }

        [Serializable]
        private class BehaviourAttachment
        {
            public StateMachineBehaviour behaviour;
            public string state; // null: every state of the layer
            public int layer;
            [NonSerialized] public bool owned; // false in a copy made by Instantiate: it still shares the original's
        }

        [SerializeField] private List<StateDefinition> states = new List<StateDefinition>();
        [SerializeField] private List<TransitionDefinition> transitions = new List<TransitionDefinition>();
        [SerializeField] private List<ParameterDefinition> declaredParameters = new List<ParameterDefinition>();
        [SerializeField] private List<BehaviourAttachment> behaviours = new List<BehaviourAttachment>();

        /// <summary>The length, in seconds, of a state that was not described with AddState.</summary>
        public const float DefaultStateLength = 1f;

        /// <summary>The default state of a layer that has no state described.</summary>
        public const string DefaultStateName = "Idle";

        #endregion

        #region Runtime state (not serialized: a copy starts over)

        private sealed class Parameter
        {
            public string Name;
            public AnimatorControllerParameterType Type;
            public float Float;
            public int Int;
            public bool Bool;
            public long SetOrder;
            public bool SeenBool; // the bool's value the plain rule last acted on
        }

        private sealed class Layer
        {
            public string State;
            public float Time;
        }

        private readonly Dictionary<int, Parameter> parameterValues = new Dictionary<int, Parameter>();
        private readonly List<Parameter> parameterOrder = new List<Parameter>();
        private readonly Dictionary<int, Layer> layers = new Dictionary<int, Layer>();
        private readonly List<Action> pendingCallbacks = new List<Action>();
        private bool initialized;
        private bool resetOnEnable;
        private long setCounter;

        #endregion

        #region Unity API used by the scripts

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                EnsureInitialized();
                return parameterOrder.Select(p => new AnimatorControllerParameter { name = p.Name, type = p.Type }).ToArray();
            }
        }

        public void SetTrigger(string name) => SetTrigger(Hash(name));
        public void SetTrigger(int id) => Set(id, AnimatorControllerParameterType.Trigger, p => p.Bool = true);
        public void ResetTrigger(string name) => ResetTrigger(Hash(name));
        public void ResetTrigger(int id) => Set(id, AnimatorControllerParameterType.Trigger, p => p.Bool = false);

        public void SetBool(string name, bool value) => SetBool(Hash(name), value);
        public void SetBool(int id, bool value) => Set(id, AnimatorControllerParameterType.Bool, p => p.Bool = value);
        public bool GetBool(string name) => GetBool(Hash(name));
        public bool GetBool(int id) => Find(id)?.Bool ?? false;

        public void SetFloat(string name, float value) => SetFloat(Hash(name), value);
        public void SetFloat(int id, float value) => Set(id, AnimatorControllerParameterType.Float, p => p.Float = value);
        public float GetFloat(string name) => GetFloat(Hash(name));
        public float GetFloat(int id) => Find(id)?.Float ?? 0f;

        public void SetInteger(string name, int value) => SetInteger(Hash(name), value);
        public void SetInteger(int id, int value) => Set(id, AnimatorControllerParameterType.Int, p => p.Int = value);
        public int GetInteger(string name) => GetInteger(Hash(name));
        public int GetInteger(int id) => Find(id)?.Int ?? 0;

        /// <summary>Goes to the state at once. A normalizedTime of -infinity keeps the time when the state is already
        /// current and starts it at 0 otherwise; layer -1 means the layer that has the state (else 0).</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
            => Play(Hash(stateName), layer, normalizedTime);

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (!CanPlay()) return;
            string stateName = StateNameOf(stateNameHash, layer);
            if (layer < 0) layer = states.FirstOrDefault(s => s.name == stateName)?.layer ?? 0;
            if (stateName == null || (states.Any(s => s.layer == layer) && !states.Any(s => s.layer == layer && s.name == stateName)))
            {
                Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            Layer current = LayerOf(layer);
            float length = LengthOf(stateName, layer);
            float time = float.IsNegativeInfinity(normalizedTime) ? (current.State == stateName ? current.Time : 0f) : normalizedTime * length;
            ChangeState(layer, stateName, time);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            EnsureInitialized();
            return InfoOf(layerIndex, LayerOf(layerIndex));
        }

        /// <summary>Starts over: default states at time 0, parameters at their defaults.</summary>
        public void Rebind()
        {
            EnsureInitialized();
            ResetToDefaults();
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            OwnBehaviours();
            return behaviours.Select(b => b.behaviour).OfType<T>().FirstOrDefault();
        }

        /// <summary>Unity's hash of a name (CRC-32 of its UTF-8 bytes), as used for parameter and state ids.</summary>
        public static int StringToHash(string name) => Hash(name);

        #endregion

        #region Host side: describe the controller

        /// <summary>Host: declares a state of a layer with its clip length in seconds; a layer's first state is its default.</summary>
        public void AddState(string name, float length = DefaultStateLength, int layer = 0)
        {
            StateDefinition existing = states.FirstOrDefault(s => s.name == name && s.layer == layer);
            if (existing != null) existing.length = length;
            else states.Add(new StateDefinition { name = name, layer = layer, length = length });
            StringToHash(name);
        }

        /// <summary>Host: a transition taken when the state's normalizedTime reaches 1 (from null: never).</summary>
        public void AddTransition(string from, string to, int layer = 0)
            => AddTransitionDefinition(new TransitionDefinition { from = from, to = to, layer = layer, kind = 0 });

        /// <summary>Host: a transition taken when the trigger is set (using it up) or the bool has the value; from null is Any State.</summary>
        public void AddTransition(string from, string to, string parameter, bool value = true, int layer = 0)
            => AddTransitionDefinition(new TransitionDefinition { from = from, to = to, layer = layer, kind = 1, parameter = parameter, boolValue = value });

        /// <summary>Host: a transition taken when the int parameter equals the value; from null is Any State.</summary>
        public void AddTransition(string from, string to, string parameter, int value, int layer = 0)
            => AddTransitionDefinition(new TransitionDefinition { from = from, to = to, layer = layer, kind = 2, parameter = parameter, intValue = value });

        private void AddTransitionDefinition(TransitionDefinition transition)
        {
            transitions.Add(transition);
            foreach (var name in new[] { transition.from, transition.to, transition.parameter })
                if (name != null) StringToHash(name);
        }

        /// <summary>Host: declares a parameter, so that it is listed in <see cref="parameters"/> before it is first set.</summary>
        public void AddParameter(string name, AnimatorControllerParameterType type)
        {
            if (!declaredParameters.Any(p => p.name == name)) declaredParameters.Add(new ParameterDefinition { name = name, type = type });
            StringToHash(name);
            if (initialized) Declare(StringToHash(name), type);
        }

        /// <summary>Host: attaches a behaviour to one state (or, with stateName null, to every state of the layer).
        /// This animator uses the given instance; a copy made by Instantiate gets copies of its own.</summary>
        public void AddBehaviour(string stateName, StateMachineBehaviour behaviour, int layer = 0)
        {
            if (behaviour == null) throw new ArgumentNullException(nameof(behaviour));
            behaviours.Add(new BehaviourAttachment { behaviour = behaviour, state = stateName, layer = layer, owned = true });
        }

        /// <summary>Host: attaches a behaviour to every state of layer 0.</summary>
        public void AddBehaviour(StateMachineBehaviour behaviour) => AddBehaviour(null, behaviour, 0);

        #endregion

        #region Life cycle

        private void Awake() => EnsureInitialized();

        private void OnEnable()
        {
            if (!resetOnEnable) return;
            resetOnEnable = false;
            ResetToDefaults();
        }

        private void OnDisable()
        {
            // Deactivating the GameObject unbinds the controller, as in Unity; disabling only the component does not.
            if (!gameObject.activeInHierarchy) resetOnEnable = true;
        }

        private void Update()
        {
            EnsureInitialized();
            RunPendingCallbacks();
            float dt = Time.deltaTime;
            foreach (var layer in layers.Values) layer.Time += dt;
            ApplyPlainRules();
            foreach (var pair in layers.ToArray()) EvaluateTransitions(pair.Key, pair.Value);
            RunPendingCallbacks();
        }

        #endregion

        #region Machinery

        private static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
        private static readonly uint[] crcTable = BuildCrcTable();

        private static uint[] BuildCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        private static int Hash(string name)
        {
            if (name == null) return 0;
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name)) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            int hash = unchecked((int)(crc ^ 0xFFFFFFFFu));
            lock (hashNames) hashNames[hash] = name;
            return hash;
        }

        private static string NameOfHash(int hash)
        {
            lock (hashNames) return hashNames.TryGetValue(hash, out var name) ? name : null;
        }

        private void EnsureInitialized()
        {
            if (initialized) return;
            initialized = true;
            OwnBehaviours();
            ResetToDefaults();
        }

        /// <summary>A copy made by Instantiate shares the original's behaviours until it makes its own, as each
        /// animator in Unity has its own StateMachineBehaviour instances.</summary>
        private void OwnBehaviours()
        {
            foreach (var attachment in behaviours)
            {
                if (attachment.owned) continue;
                attachment.owned = true;
                if (attachment.behaviour != null) attachment.behaviour = Instantiate(attachment.behaviour);
            }
        }

        private void ResetToDefaults()
        {
            parameterValues.Clear();
            parameterOrder.Clear();
            foreach (var p in declaredParameters) Declare(StringToHash(p.name), p.type);
            layers.Clear();
            pendingCallbacks.Clear();
            foreach (int layer in states.Select(s => s.layer).Append(0).Distinct().OrderBy(l => l))
                EnterDefault(layer);
        }

        private void EnterDefault(int layerIndex)
        {
            string state = DefaultStateOf(layerIndex);
            var layer = new Layer { State = state, Time = 0f };
            layers[layerIndex] = layer;
            AnimatorStateInfo entered = InfoOf(layerIndex, layer);
            pendingCallbacks.Add(() => Notify(layerIndex, state, b => b.OnStateEnter(this, entered, layerIndex)));
        }

        private string DefaultStateOf(int layer) => states.FirstOrDefault(s => s.layer == layer)?.name ?? DefaultStateName;

        private Layer LayerOf(int layerIndex)
        {
            if (!layers.TryGetValue(layerIndex, out var layer))
            {
                EnterDefault(layerIndex);
                layer = layers[layerIndex];
            }
            return layer;
        }

        private float LengthOf(string state, int layer)
            => states.FirstOrDefault(s => s.layer == layer && s.name == state)?.length ?? DefaultStateLength;

        private static string LayerName(int layer) => layer == 0 ? "Base Layer" : "Layer " + layer;

        private AnimatorStateInfo InfoOf(int layerIndex, Layer layer)
        {
            float length = LengthOf(layer.State, layerIndex);
            return new AnimatorStateInfo(layer.State, LayerName(layerIndex), length, length > 0f ? layer.Time / length : 1f);
        }

        private string StateNameOf(int hash, int layer)
        {
            var described = states.FirstOrDefault(s => (layer < 0 || s.layer == layer) && StringToHash(s.name) == hash);
            return described?.name ?? NameOfHash(hash);
        }

        /// <summary>Unity does not play an animator whose GameObject is inactive.</summary>
        private bool CanPlay()
        {
            if (gameObject.activeInHierarchy)
            {
                EnsureInitialized();
                return true;
            }
            Debug.LogWarning("Animator is not playing an AnimatorController");
            return false;
        }

        private Parameter Find(int id)
        {
            EnsureInitialized();
            return parameterValues.TryGetValue(id, out var p) ? p : null;
        }

        private Parameter Declare(int id, AnimatorControllerParameterType type)
        {
            if (parameterValues.TryGetValue(id, out var p)) return p;
            p = new Parameter { Name = NameOfHash(id) ?? id.ToString(), Type = type };
            parameterValues[id] = p;
            parameterOrder.Add(p);
            return p;
        }

        private void Set(int id, AnimatorControllerParameterType type, Action<Parameter> set)
        {
            if (!CanPlay()) return;
            Parameter p = Declare(id, type);
            set(p);
            p.SetOrder = ++setCounter;
        }

        private bool UsedByTransition(string parameter) => transitions.Any(t => t.parameter == parameter);

        /// <summary>The rule for parameters no transition uses: triggers and bools enter the state of their name.</summary>
        private void ApplyPlainRules()
        {
            var changed = parameterOrder
                .Where(p => !UsedByTransition(p.Name) && (p.Type == AnimatorControllerParameterType.Trigger ? p.Bool
                    : p.Type == AnimatorControllerParameterType.Bool && p.Bool != p.SeenBool))
                .OrderBy(p => p.SetOrder).ToArray();
            bool described = states.Any(s => s.layer == 0);
            foreach (var p in changed)
            {
                Layer layer = LayerOf(0);
                // A described layer only goes to the states described; the parameter just keeps its value.
                if (described && !states.Any(s => s.layer == 0 && s.name == p.Name)) continue;
                if (p.Type == AnimatorControllerParameterType.Trigger)
                {
                    p.Bool = false;
                    ChangeState(0, p.Name, 0f);
                }
                else
                {
                    p.SeenBool = p.Bool;
                    if (p.Bool) ChangeState(0, p.Name, 0f);
                    else if (layer.State == p.Name) ChangeState(0, DefaultStateOf(0), 0f);
                }
            }
        }

        private void EvaluateTransitions(int layerIndex, Layer layer)
        {
            foreach (var t in transitions)
            {
                if (t.layer != layerIndex || (t.from != null && t.from != layer.State)) continue;
                Parameter p = t.parameter == null ? null : Find(StringToHash(t.parameter));
                bool isTrigger = p != null && p.Type == AnimatorControllerParameterType.Trigger;
                if (t.from == null && t.to == layer.State && !isTrigger) continue;
                bool taken;
                switch (t.kind)
                {
                    case 0: taken = t.from != null && InfoOf(layerIndex, layer).normalizedTime >= 1f; break;
                    case 1: taken = p != null && p.Bool == t.boolValue; break;
                    default: taken = p != null && p.Int == t.intValue; break;
                }
                if (!taken) continue;
                if (isTrigger) p.Bool = false;
                ChangeState(layerIndex, t.to, 0f);
                return; // one transition per layer and update
            }
        }

        /// <summary>Changes the state now; the behaviours hear of it in the animator's update.</summary>
        private void ChangeState(int layerIndex, string state, float time)
        {
            Layer layer = LayerOf(layerIndex);
            AnimatorStateInfo left = InfoOf(layerIndex, layer);
            string leftName = layer.State;
            layer.State = state;
            layer.Time = time;
            AnimatorStateInfo entered = InfoOf(layerIndex, layer);
            pendingCallbacks.Add(() => Notify(layerIndex, leftName, b => b.OnStateExit(this, left, layerIndex)));
            pendingCallbacks.Add(() => Notify(layerIndex, state, b => b.OnStateEnter(this, entered, layerIndex)));
        }

        private void RunPendingCallbacks()
        {
            // Callbacks may change the state again (Play); what they cause is heard in the next update.
            var now = pendingCallbacks.ToArray();
            pendingCallbacks.Clear();
            foreach (var callback in now) callback();
        }

        private void Notify(int layer, string state, Action<StateMachineBehaviour> call)
        {
            OwnBehaviours();
            foreach (var attachment in behaviours.ToArray())
            {
                if (attachment.layer != layer || (attachment.state != null && attachment.state != state)) continue;
                if (attachment.behaviour == null) continue;
                try { call(attachment.behaviour); }
                catch (Exception e) { Debug.LogError(e); }
            }
        }

        #endregion
    }
}
