/*
 * Contract for a state machine that stores IState objects and finds them by name string. It keeps
 * one CurrentState and a Count. ActivateState, HasState, GetState and IsCurrentState all take a
 * state name. StateChanging and StateChanged carry StateEventArgs.
 */
using System;

namespace com.lordazo.DRAROLOR.Utils.States
{
    public interface IStateMachine
    {
        IState CurrentState
        {
            get;
        }

        int Count
        {
            get;
        }

        void AddState( IState state );
        void    ActivateState( string stateName );

        bool    HasState( string stateName );
        IState  GetState( string stateName );

        bool IsCurrentState( string stateName );

        event EventHandler< StateEventArgs >    StateChanged;
        event EventHandler< StateEventArgs >    StateChanging;
    }
}
