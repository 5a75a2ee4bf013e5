/*
 * Contract for a composite action: an IAction that takes child actions through AddAction and can
 * be reset and cleared. SequenceType names concurrent or one-after-another running, and the events
 * carry FlowEventArgs.
 */
using System;

namespace com.lordazo.DRAROLOR.Utils.Actions.Flow
{
    public enum SequenceType
    {
        Concurrent,
        Sequence
    }

    public interface IFlowAction : IAction
    {
        void AddAction( IAction action );
        void ResetAndClear();
        event EventHandler< FlowEventArgs > ActionStarted;
        event EventHandler< FlowEventArgs > ActionFinished;
    }
}
