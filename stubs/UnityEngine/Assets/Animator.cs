// Stand-in for Unity's Animator, Animation and ParticleSystem: clips are blank; an animator keeps its
// parameters and its current state, and raises the animation event registered for a state when it ends.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string name;

        internal AnimatorStateInfo(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }

        public bool IsName(string name) => this.name == name;
    }

    public class Animator : MonoBehaviour
    {
        // The host's registration: state (or trigger) name -> method that the clip's animation event calls.
        public static readonly Dictionary<string, string> StateEndEvents = new Dictionary<string, string>();
        // Simulated length of every blank clip, in seconds.
        public static float ClipLength = 0.5f;

        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly List<KeyValuePair<string, float>> pending = new List<KeyValuePair<string, float>>();
        private string state = "";

        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public void SetTrigger(string name)
        {
            Schedule(name);
        }

        public void Play(string stateName)
        {
            state = stateName;
            Schedule(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state, ClipLength);

        private void Schedule(string name)
        {
            if (StateEndEvents.TryGetValue(name, out string method))
            {
                pending.Add(new KeyValuePair<string, float>(method, ClipLength));
            }
        }

        private void Update()
        {
            for (int i = 0; i < pending.Count; i++)
            {
                float left = pending[i].Value - Time.deltaTime;
                if (left > 0f)
                {
                    pending[i] = new KeyValuePair<string, float>(pending[i].Key, left);
                    continue;
                }
                string method = pending[i].Key;
                pending.RemoveAt(i--);
                Raise(method);
            }
        }

        // Calls the event's method on the animator's object or, failing that, on the nearest ancestor that has it.
        private void Raise(string method)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool found = false;
                foreach (Component c in t.gameObject.GetComponents<Component>())
                {
                    for (System.Type type = c.GetType(); type != null; type = type.BaseType)
                    {
                        MethodInfo m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                        if (m != null)
                        {
                            m.Invoke(c, null);
                            found = true;
                            break;
                        }
                    }
                }
                if (found)
                {
                    return;
                }
            }
        }
    }

    public class Animation : Behaviour
    {
        // Legacy clips are blank: playing one changes nothing that can be seen.
        public void Play(string animation)
        {
        }
    }

    public class ParticleSystem : Component
    {
        private float m_Duration = 5f;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            private readonly ParticleSystem owner;

            internal MainModule(ParticleSystem owner)
            {
                this.owner = owner;
            }

            public float duration
            {
                get { return owner.m_Duration; }
                set { owner.m_Duration = value; }
            }
        }

        // Nothing is drawn; the system lasts main.duration.
        public void Play()
        {
        }
    }
}
