/*
 * Provides a named state whose Activate and Deactivate switch status at once and raise
 * StatusChangedEvent with the old and new status. A new state starts as Deactivated, with
 * PrevStatus Unknow.
 */
using System;

namespace com.lordazo.DRAROLOR.Utils.States
{
	[Serializable]
	public class BaseState : IState
	{
		public BaseState(string name)
		{
			this.Name = name;
			this.PrevStatus = StateStatusEnum.Unknow;
			this.Status = StateStatusEnum.Deactivated;
		}
		
		public string Name {
			get;
			protected set;
		}
		
		public StateStatusEnum PrevStatus{
			get;
			protected set;
		}
		public StateStatusEnum Status{
			get;
			protected set;
		}
		public virtual void Activate()
		{
			// The event fires even if the status does not change, as when Activate is called
			// twice.
			this.PrevStatus = this.Status;
			this.Status = StateStatusEnum.Activated;
			this.OnStatusChangedEvent(this.PrevStatus, this.Status);
		}
		
		public virtual void Deactivate()
		{
			this.PrevStatus = this.Status;
			this.Status = StateStatusEnum.Deactivated;
			this.OnStatusChangedEvent(this.PrevStatus, this.Status);
		}

		public event EventHandler<StateStatusEventArgs> StatusChangedEvent;
		
		protected virtual void OnStatusChangedEvent(StateStatusEnum prevStatus, StateStatusEnum currStatus)
		{
			StateStatusEventArgs args = new StateStatusEventArgs();
			args.PrevStatus = prevStatus;
			args.CurrentStatus = currStatus;
			
			if(null!=StatusChangedEvent)
			{
				StatusChangedEvent(this, args);
			}
		}
	}
}
