/*
 * State contract for a named state. It exposes its current and previous StateStatusEnum value,
 * raises StatusChangedEvent, and is driven by Activate and Deactivate. The enum covers the
 * transition steps, and Unknow is fixed at 0, so it is the value of any unset field.
 */
using System;

namespace com.lordazo.DRAROLOR.Utils.States
{
    public enum StateStatusEnum
    {
        Unknow = 0,
        Activating,
        Activated,
        Deactivating,
        Deactivated
    }

    public interface IState
    {
        string Name
        {
            get;
        }

        StateStatusEnum    PrevStatus
        {
            get;
        }

        StateStatusEnum    Status
        {
            get;
        }

        event EventHandler< StateStatusEventArgs >    StatusChangedEvent;

        void Activate();
        void Deactivate();
    }
}
