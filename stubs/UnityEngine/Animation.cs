// Stand-in for Unity's Animator. Which states an animator has is scene data: each state has a
// length, a loop flag, the state that follows when it ends, the trigger that leads to it from any
// state, its StateMachineBehaviours, and the components it switches on while it plays (as a clip
// would). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public class AnimatorState
    {
        public string name;
        public float length = 1;
        public bool loop;
        public string next;
        public string trigger;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public List<Behaviour> switchOn = new List<Behaviour>();
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;
        public readonly float normalizedTime;

        internal AnimatorStateInfo(string stateName, float normalizedTime)
        {
            this.stateName = stateName;
            this.normalizedTime = normalizedTime;
        }

        public bool IsName(string name) { return stateName == name; }
    }

    /// <summary>Each animator gets its own copies, as Unity makes them per animator.</summary>
    public abstract class StateMachineBehaviour
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public sealed class Animator : Behaviour
    {
        /// <summary>The first state is the default one.</summary>
        public List<AnimatorState> states = new List<AnimatorState>();
        private AnimatorState current;
        private float time;
        private readonly HashSet<string> triggers = new HashSet<string>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }

        public void Play(string stateName) { Enter(states.FirstOrDefault(s => s.name == stateName)); }

        /// <summary>A hash of 0 plays the current state again from its start.</summary>
        public void Play(int stateNameHash) { Enter(current ?? states.FirstOrDefault()); }

        /// <summary>Back to the default state, with the parameters cleared.</summary>
        public void Rebind()
        {
            triggers.Clear();
            bools.Clear();
            Enter(states.FirstOrDefault());
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(current?.name, current == null ? 0 : time / current.length);
        }

        internal void Step(float deltaTime)
        {
            if (!enabled) return;
            if (current == null) Enter(states.FirstOrDefault());
            AnimatorState target = states.FirstOrDefault(s => s.trigger != null && triggers.Contains(s.trigger));
            if (target != null)
            {
                triggers.Remove(target.trigger);
                Enter(target);
                return;
            }
            time += deltaTime;
            if (current != null && !current.loop && current.next != null && time >= current.length)
            {
                Enter(states.FirstOrDefault(s => s.name == current.next));
            }
        }

        private void Enter(AnimatorState state)
        {
            if (state == null) return;
            if (current != null)
            {
                foreach (StateMachineBehaviour b in current.behaviours) b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
                foreach (Behaviour c in current.switchOn) c.enabled = false;
            }
            current = state;
            time = 0;
            foreach (Behaviour c in state.switchOn) c.enabled = true;
            foreach (StateMachineBehaviour b in state.behaviours) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }
    }
}
