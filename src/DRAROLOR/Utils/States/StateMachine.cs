/*
 * Switches between named states one at a time. A switch request is queued, and the current state
 * is deactivated. The handler passed to that state's StatusChangedEvent activates the next queued
 * name when Deactivated arrives. It raises StateChanged when a state reports Activated. Because
 * the handler waits for status events, FlowState-style states that finish later are supported.
 * Only the Activated and Deactivated statuses drive the machine.
 */
using System;
using System.Collections.Generic;

namespace com.lordazo.DRAROLOR.Utils.States
{
    public class StateMachine : IStateMachine
    {
        protected Dictionary<string, IState> states = new Dictionary<string, IState>();
        /// <summary>
        /// Names waiting to become current; a name is queued once even if it is requested again
        /// before it is reached.
        /// </summary>
        protected Queue<string> incomingStates = new Queue<string>();

        public StateMachine()
        {
        }

        public IState CurrentState { get; protected set; }

        public IState PrevState { get; protected set; }

        public int Count
        {
            get
            {
                return this.states.Count;
            }
        }

        public event EventHandler<StateEventArgs> StateChanged;

        public event EventHandler<StateEventArgs> StateChanging;

        public void AddState(IState state)
        {
            if (state == null)
                return;

            if (HasState(state.Name))
                return;

            states.Add(state.Name, state);
        }

        public void ActivateState(string stateName)
		{
			if (!this.HasState(stateName)) {
				return;
			}
            // the first state
            if (CurrentState == null
                || CurrentState.Status == StateStatusEnum.Deactivated)
            {
                // Also used when the current state has finished deactivating with an empty queue;
                // PrevState is left as set by that deactivation.
                ActivateNewState(stateName);
                return;
            }

            // same state
            // In some case, we might need re-activate the same state, just deactivate and activate
            // If just for replay of activate, then we can use OnStateChanged for now
            if (IsCurrentState(stateName) 
                 && CurrentState.Status == StateStatusEnum.Activated)
            {
                // Re-requesting the active state does not reactivate it; it only raises
                // StateChanged with the same state as both arguments.
                OnStateChanged(this.CurrentState, this.CurrentState);
                return;
            }

            // active new state
			if(!incomingStates.Contains(stateName))
			{
            	incomingStates.Enqueue(stateName);
			}
            // If the current state is still changing status, the request only waits in the queue;
            // the Activated handler sees the queue and starts deactivation then.
            if (this.CurrentState.Status == StateStatusEnum.Activated) {
					this.OnStateChanging(this.CurrentState, this.GetState(this.incomingStates.Peek()));
                    DeactivateCurrentState(); 
            }
		}

        public bool HasState(string stateName)
        {
            if (string.IsNullOrEmpty(stateName))
                return false;

            return states.ContainsKey(stateName);
        }

        public IState GetState(string stateName)
        {
            if (!HasState(stateName))
                return null;

            return states[stateName];
        }

        public bool IsCurrentState(string stateName)
        {
            if( CurrentState == null )
                 return false;

            return (this.CurrentState.Name == stateName);
        }

        protected void ActivateNewState(string name)
        {
            CurrentState = GetState(name);
            CurrentState.StatusChangedEvent += OnStateStatusChangedEvent;
            CurrentState.Activate();
        }

        protected void DeactivateCurrentState()
        {
            // The handler was removed when activation completed, so it is added again to catch
            // Deactivated.
            this.CurrentState.StatusChangedEvent += OnStateStatusChangedEvent;
            this.CurrentState.Deactivate();
        }

        protected void OnStateStatusChangedEvent(object sender, StateStatusEventArgs args)
        {
            IState currState = (IState)sender;
            // The handler removes itself once per Activated or Deactivated event, so one
            // subscription covers each phase.
            if (args.CurrentStatus == StateStatusEnum.Activated)
            {
                currState.StatusChangedEvent -= OnStateStatusChangedEvent;
                this.OnStateChanged(this.PrevState, this.CurrentState);
                if (incomingStates.Count > 0)
                {
                    DeactivateCurrentState();
                }
            }
            else if (args.CurrentStatus == StateStatusEnum.Deactivated)
            {
                // PrevState is set before the next state activates, so the later StateChanged
                // reports the old state and the new one.
                this.PrevState = currState;
                currState.StatusChangedEvent -= OnStateStatusChangedEvent;
                if (incomingStates.Count > 0)
                {
                    ActivateNewState(incomingStates.Dequeue());
                }
            }
        }

        protected virtual void OnStateChanged(IState prevState, IState currState)
        {
            StateEventArgs args = new StateEventArgs(prevState, currState);
            if( StateChanged != null )
            {
                StateChanged(this, args);
            }
        }
        
        protected virtual void OnStateChanging(IState prevState, IState currState)
        {
            StateEventArgs args = new StateEventArgs(prevState, currState);
            if( StateChanging != null )
            {
                StateChanging(this, args);
            }
        }
    }
}
