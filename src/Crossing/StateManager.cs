/*
 * Holds the current game State and announces each transition through change, exit and enter
 * events.
 */
using cydarel.Utilities;
using UnityEngine;

namespace Crossing
{
    public class StateManager : MonoBehaviour
    {
        public static StateManager Instance;

        public State State;

        public SafeEvent<State, State> OnChange = new SafeEvent<State, State>();
        public SafeEvent<State> OnEnter = new SafeEvent<State>();
        public SafeEvent<State> OnExit = new SafeEvent<State>();

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Listeners run in the order change, exit, enter, and State is assigned last, so State
        /// still reads the old value during every callback. Changing to the current state fires all
        /// three events anyway.
        /// </summary>
        public void Change(State state)
        {
            OnChange.Invoke(State, state);
            OnExit.Invoke(State);
            OnEnter.Invoke(state);
            State = state;
        }
    }
}
