// Stand-in for the Unity engine's animation and sound. An Animator keeps its parameters and
// moves between the states and transitions that its controller defines (the host defines them as
// a controller asset would), calling OnStateEnter of the entered state's behaviours. Animation
// and its states only hold values. An AudioSource plays its clip until Stop or until the clip's
// length divided by its pitch has passed.
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public class ScriptableObject : Object { }

    public class StateMachineBehaviour : ScriptableObject {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo {
        internal string stateName;
        /// <summary>
        /// IsName compares only the bare state name; Unity also matches the name prefixed by its
        /// layer.
        /// </summary>
        public bool IsName(string name) { return stateName == name; }
    }

    public class RuntimeAnimatorController : Object {
        internal string defaultState;
        internal Dictionary<string, StateMachineBehaviour[]> states = new Dictionary<string, StateMachineBehaviour[]>();
        internal List<KeyValuePair<string, Func<Animator, bool>>> transitions = new List<KeyValuePair<string, Func<Animator, bool>>>();

        // The first state added is the default one.
        public void AddState(string stateName, params StateMachineBehaviour[] behaviours) {
            if (defaultState == null) defaultState = stateName;
            states[stateName] = behaviours;
        }

        // A transition from any state into the named one while the condition holds.
        public void AddTransition(string toState, Func<Animator, bool> condition) {
            transitions.Add(new KeyValuePair<string, Func<Animator, bool>>(toState, condition));
        }
    }

    public class Animator : Behaviour {
        public RuntimeAnimatorController runtimeAnimatorController;
        /// <summary>
        /// speed is stored but never read here; in Unity it scales how fast states play.
        /// </summary>
        public float speed = 1f;
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] string current;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetTrigger(string name) { parameters[name] = "trigger"; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public bool IsTriggerSet(string name) { return parameters.ContainsKey(name) && parameters[name] as string == "trigger"; }
        public string currentState { get { return current; } }

        /// <summary>
        /// The layer and start time are ignored and the state is entered at once.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { stateName = current }; }

        void Enter(string stateName) {
            current = stateName;
            StateMachineBehaviour[] behaviours;
            if (runtimeAnimatorController == null || !runtimeAnimatorController.states.TryGetValue(stateName, out behaviours)) return;
            foreach (StateMachineBehaviour b in behaviours) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }

        internal void Evaluate() {
            if (runtimeAnimatorController == null) return;
            if (current == null) Enter(runtimeAnimatorController.defaultState);
            foreach (KeyValuePair<string, Func<Animator, bool>> t in runtimeAnimatorController.transitions)
                if (t.Key != current && t.Value(this)) {
                    Enter(t.Key);
                    return;
                }
        }
    }

    public class AnimationState {
        public string name;
        public float speed = 1f;
    }

    public class Animation : Behaviour {
        public string clip = "default";
        [NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        [NonSerialized] string playing;

        public AnimationState this[string name] {
            get {
                if (!states.ContainsKey(name)) states[name] = new AnimationState { name = name };
                return states[name];
            }
        }

        public bool isPlaying { get { return playing != null; } }
        public bool Play() { return Play(clip); }

        /// <summary>
        /// Always returns true, and playback lasts until Stop; Unity returns false for an unknown
        /// clip and ends a clip that has finished.
        /// </summary>
        public bool Play(string animation) {
            playing = animation;
            return true;
        }

        public void Stop() { playing = null; }
    }

    public class AudioClip : Object {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        [NonSerialized] float played;
        [NonSerialized] bool playing;

        public bool isPlaying { get { return playing; } }

        public void Play() {
            playing = clip != null;
            played = 0f;
        }

        public void Stop() { playing = false; }

        internal override void EngineStep() {
            if (!playing || loop || pitch == 0f) return;
            played += Time.unscaledDeltaTime;
            if (played >= clip.length / Mathf.Abs(pitch)) playing = false;
        }
    }
}
