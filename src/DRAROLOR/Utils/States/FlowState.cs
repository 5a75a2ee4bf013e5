/*
 * Splits activation and deactivation into two phases. The state first enters Activating or
 * Deactivating and raises the event; subclass hooks then fill an action sequence, which is
 * started. Only when that sequence reports Finished does the status become Activated or
 * Deactivated.
 */
using System;
using com.lordazo.DRAROLOR.Utils.Actions.Flow;

namespace com.lordazo.DRAROLOR.Utils.States
{
	[Serializable]
	public class FlowState : BaseState 
	{
		protected CombinedSequenceAction activateActions;
		protected CombinedSequenceAction deactivateActions;
		
		public FlowState(string name) : base(name)
		{
			this.activateActions = new CombinedSequenceAction(SequenceType.Sequence);
			this.deactivateActions	= new CombinedSequenceAction(SequenceType.Sequence);
			// Runs the StateActivated hook before raising the event, so listeners see the finished
			// status after the subclass has reacted.
			this.activateActions.Finished += delegate(object sender, EventArgs args) {
				this.PrevStatus = this.Status;
				this.Status = StateStatusEnum.Activated;
				this.StateActivated();
				this.OnStatusChangedEvent(this.PrevStatus, this.Status);
			};
			this.deactivateActions.Finished += delegate(object sender, EventArgs args) {
				this.PrevStatus = this.Status;
				this.Status = StateStatusEnum.Deactivated;
				this.StateDeactivated();
				this.OnStatusChangedEvent(this.PrevStatus, this.Status);
			};
		}
		
		protected virtual void AddActivateActions(){}
		protected virtual void AddDeactivateActions(){}
		
		protected virtual void StateActivated(){}
		protected virtual void StateDeactivated(){}
		
		public override void Activate()
		{
			this.PrevStatus = this.Status;
			this.Status = StateStatusEnum.Activating;
			this.OnStatusChangedEvent(this.PrevStatus, this.Status);
			// Actions are added before Start, at each activation.
			this.AddActivateActions();
			this.activateActions.Start();
		}
		
		public override void Deactivate()
		{
			this.PrevStatus = this.Status;
			this.Status = StateStatusEnum.Deactivating;
			this.OnStatusChangedEvent(this.PrevStatus, this.Status);
			this.AddDeactivateActions();
			this.deactivateActions.Start();
		}
	}
}
