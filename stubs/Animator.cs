// Stand-in for Unity's Animator (UnityEngine): states with lengths and animation events that the host
// gives in a RuntimeAnimatorController; time in the state grows with game time. No poses are drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<(string name, float length)> states = new List<(string, float)>();
        internal readonly List<(string state, float time, string method)> events = new List<(string, float, string)>();

        /// <summary>The host's: a state and its clip length; the first one added is the default.</summary>
        public void AddState(string name, float length) => states.Add((name, length));

        /// <summary>The host's: an animation event calling method on the animator's object at time in state.</summary>
        public void AddEvent(string state, float time, string method) => events.Add((state, time, method));
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        string state;
        float time;
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        void OnEnable()
        {
            if (runtimeAnimatorController != null && runtimeAnimatorController.states.Count > 0)
                (state, time) = (runtimeAnimatorController.states[0].name, 0);
        }

        public void Play(string stateName)
        {
            if (state != stateName) (state, time) = (stateName, 0);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = runtimeAnimatorController?.states.FirstOrDefault(s => s.name == state).length ?? 0;
            return new AnimatorStateInfo { state = state, normalizedTime = length > 0 ? time / length : 0 };
        }

        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        public void Update(float deltaTime)
        {
            if (!enabled || state == null) return;
            float before = time;
            time += deltaTime;
            string at = state;
            foreach (var e in runtimeAnimatorController.events.Where(e => e.state == at && e.time > before && e.time <= time).ToList())
                if (state == at) Host.SendAll(gameObject, e.method);
        }
    }
}
