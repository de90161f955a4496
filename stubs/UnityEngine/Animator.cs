// Stand-in for the Unity engine: Animator, its state info and StateMachineBehaviour. The controller graph is a
// scene asset and is not written: the host gives each animator named states and their behaviours.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Component
    {
        // The step normalizedTime takes each frame, times speed.
        const float TimeStep = 0.25f;

        public float speed = 1f;

        /// <summary>
        /// Host side: each state's name and a maker of its behaviours, so that every animator has its own
        /// instances. The first state is the default one, entered at the first step.
        /// </summary>
        public Dictionary<string, Func<StateMachineBehaviour[]>> states = new Dictionary<string, Func<StateMachineBehaviour[]>>();

        // Host side: the triggers that are set, in the order they were set.
        public List<string> triggers { get; } = new List<string>();

        readonly Dictionary<string, StateMachineBehaviour[]> made = new Dictionary<string, StateMachineBehaviour[]>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        AnimatorStateInfo current;

        public void SetTrigger(string name)
        {
            if (!triggers.Contains(name))
            {
                triggers.Add(name);
            }
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        public bool IsInTransition(int layerIndex)
        {
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return current;
        }

        public void Play(string stateName)
        {
            current = new AnimatorStateInfo { name = stateName };
            foreach (StateMachineBehaviour behaviour in Behaviours())
            {
                behaviour.OnStateEnter(this, current, 0);
            }
        }

        StateMachineBehaviour[] Behaviours()
        {
            if (!made.TryGetValue(current.name, out StateMachineBehaviour[] behaviours))
            {
                made[current.name] = behaviours = states[current.name]();
            }
            return behaviours;
        }

        // A trigger that names a state enters it; other triggers stay set until reset.
        internal void Step()
        {
            if (current.name == null && states.Count > 0)
            {
                Play(states.Keys.First());
            }
            foreach (string trigger in triggers.Where(states.ContainsKey).ToArray())
            {
                triggers.Remove(trigger);
                Play(trigger);
            }
            if (current.name == null)
            {
                return;
            }
            current.normalizedTime += TimeStep * speed;
            foreach (StateMachineBehaviour behaviour in Behaviours())
            {
                behaviour.OnStateUpdate(this, current, 0);
            }
            foreach (StateMachineBehaviour behaviour in Behaviours())
            {
                behaviour.OnStateMove(this, current, 0);
            }
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime;

        public bool IsName(string name)
        {
            return this.name == name;
        }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
