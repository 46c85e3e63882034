// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvents whose persistent listeners
// are a target object and a method, with the event's argument, none, or a fixed argument.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        class Call
        {
            public Object target;
            public MethodInfo method;
            public object[] fixedArgs;
        }

        readonly List<Call> calls = new List<Call>();

        /// <summary>The host's wiring, as Unity's inspector does: call.Target's method, with the event's argument.</summary>
        public void AddPersistentListener(Delegate call) => Add(call, null);

        /// <summary>The host's wiring of a call with a fixed argument, such as setGameOverPanelEvent(0).</summary>
        public void AddPersistentListener<A>(UnityAction<A> call, A argument) => Add(call, new object[] { argument });

        void Add(Delegate call, object[] fixedArgs) =>
            calls.Add(new Call { target = (Object)call.Target, method = call.Method, fixedArgs = fixedArgs });

        protected void Raise(object[] args)
        {
            foreach (var c in calls.ToList())
                if (c.target)
                    Host.Safe(() => c.method.Invoke(c.target, c.fixedArgs ?? (c.method.GetParameters().Length == 0 ? null : args)));
        }

        internal UnityEventBase CopyFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.calls.AddRange(calls.Select(c => new Call
            {
                target = map.TryGetValue(c.target, out var t) ? t : c.target, method = c.method, fixedArgs = c.fixedArgs
            }));
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke() => Raise(null);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) => Raise(new object[] { arg0 });
    }
}
