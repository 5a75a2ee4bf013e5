using System;

namespace com.lordazo.DRAROLOR.Utils.Actions.GameMode
{
	/// <summary>
	/// Activates or deactivates all managers of a game mode when started, and finishes at once.
	/// Inside this namespace GameMode names the namespace, so the mode type is written in full.
	/// </summary>
	public class TriggerManagersAction : IAction
	{
		private global::com.lordazo.DRAROLOR.Core.GameMode mode;
		private bool activate;

		public event EventHandler Started;
		public event EventHandler Finished;

		public TriggerManagersAction(global::com.lordazo.DRAROLOR.Core.GameMode pMode, bool pActivate)
		{
			mode = pMode;
			activate = pActivate;
		}

		public bool IsRunning { get; private set; }

		public bool Start()
		{
			IsRunning = true;
			if (Started != null)
			{
				Started(this, EventArgs.Empty);
			}

			if (activate)
			{
				mode.ActivateManagers();
			}
			else
			{
				mode.DeactivateManagers();
			}

			IsRunning = false;
			if (Finished != null)
			{
				Finished(this, EventArgs.Empty);
			}
			return true;
		}

		public void Stop()
		{
			IsRunning = false;
		}
	}
}
