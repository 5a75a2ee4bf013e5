/*
 * Runs the pause menu. Escape or the "B Button" acts as Resume. Each button handler except
 * Settings plays a click through OnClick, then starts the base _Hide coroutine and passes it the
 * follow-up work as an Action. Resume, Settings and Main Menu raise their matching events for
 * listeners to handle. Restart instead queues a reload of the current level and checkpoint through
 * MenuGameMode itself.
 */
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using System;
using UnityEngine;

namespace com.lordazo.shaqfu.GUI
{
	public class PauseViewController : BaseViewController
    {
        public event EventHandler<EventArgs> ResumeEvent;
        public event EventHandler<EventArgs> SettingsEvent;
        public event EventHandler<EventArgs> MainMenuEvent;

        public override void Show()
        {
            // The click sound is played before the base Show runs.
            this.OnClick(0);
            base.Show();
        }
        
		public override void InputUpdate()
		{
			if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("B Button"))
			{
				OnResumeClick();
			}
		}

		public void OnResumeClick()
        {
            OnClick(2);
            Action action = delegate
            {
                this.InvokeResumeEvent();
            };
            StartCoroutine(_Hide(action));
        }
        
        public void OnRestartClick()
        {
            OnClick(1);
            Action action = delegate
            {
                LevelManager.Instance.Restarted = true;
                MenuGameMode menuGameMode = (MenuGameMode) DRAROLOR.Core.Game.Instance.Modes.GetState("MenuGameMode");
                // Gives MenuGameMode the current level index and checkpoint index to load;
                // Restarted is set first so the flag is in place before the mode switch.
                menuGameMode.DirtyLevelInfo = new MenuLoadLevelInfo(LevelManager.Instance.CurrentLevelIndex, LevelManager.Instance.CurrentCheckpointIndex, -1);
                // Leaving to MenuGameMode is how the level gets reloaded, using the DirtyLevelInfo
                // just assigned.
                DRAROLOR.Core.Game.Instance.ActivateGameMode("MenuGameMode");
            };
            StartCoroutine(_Hide(action));
        }

        public void OnSettingsClick()
        {
            // Unlike the other buttons, this one plays no OnClick before hiding.
            Action action = delegate
            {
                this.InvokeSettingsEvent();
            };
            StartCoroutine(_Hide(action));
        }

        public void OnMainMenuClick()
        {
            OnClick(0);
            Action action = delegate
            {
                this.InvokeMainMenuEvent();
            };
            StartCoroutine(_Hide(action));
        }

		protected virtual void InvokeResumeEvent()
		{
			// Each Invoke method copies its delegate to a local before the null check, so a
			// concurrent unsubscribe cannot null it mid-call.
			var handler = this.ResumeEvent;
			if(null != handler) handler(this, EventArgs.Empty);
		}

        protected virtual void InvokeSettingsEvent()
        {
            var handler = this.SettingsEvent;
            if (null != handler) handler(this, EventArgs.Empty);
        }

        protected virtual void InvokeMainMenuEvent()
        {
            var handler = this.MainMenuEvent;
            if (null != handler) handler(this, EventArgs.Empty);
        }
	}
}
