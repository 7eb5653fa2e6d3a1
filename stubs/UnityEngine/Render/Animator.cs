// A stand-in for the Unity engine: Animator. It keeps its parameters, its speed and the state last played; the
// state's normalizedTime advances with the scaled clock (every state lasts 1 second). There is no controller
// graph, so SetTrigger(name) also enters the state of the same name, the plainest transition a trigger can make.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float time;

        public float normalizedTime { get { return time; } }
        public float length { get { return 1f; } }
        public bool loop { get { return false; } }
        public float speed { get { return 1f; } }
        public bool IsName(string name)
        {
            return stateName != null && (name == stateName || name == "Base Layer." + stateName);
        }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] float speedValue = 1f;
        [NonSerialized] string stateName;
        [NonSerialized] float stateTime;
        [NonSerialized] float sampledAt;
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();

        void OnEnable() { sampledAt = Time.time; }
        // The frame loop's Update message (without a time step): the state already follows the clock.
        void Update() { }

        public float speed { get { return speedValue; } set { Sample(); speedValue = value; } }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Play(name, 0, 0f);
        }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.stateName = stateName;
            stateTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            sampledAt = Time.time;
        }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName, -1, 0f); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer, 0f); }

        public void Update(float deltaTime)
        {
            Sample();
            stateTime += deltaTime * speedValue;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Sample();
            return new AnimatorStateInfo { stateName = stateName, time = stateTime };
        }


        void Sample()
        {
            float now = Time.time;
            if (enabled && gameObject != null && gameObject.activeInHierarchy) stateTime += (now - sampledAt) * speedValue;
            sampledAt = now;
        }
    }
}
