/*
 * Lose screen. Show picks a random platform-specific "LOSE_HINT_" text. Reloading a checkpoint
 * writes the current level, checkpoint and restart zone into MenuGameMode's DirtyLevelInfo and
 * activates that mode. Main menu raises the mode-change event. On gamepad, A and B trigger these
 * two actions.
 */
using UnityEngine;
using UnityEngine.UI;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Core;
using System;

namespace com.lordazo.shaqfu.GUI
{
	public class LoseViewController : BaseViewController
	{
		public UnityEngine.UI.Text HintLabel;
		public RawImage Back;


        public event EventHandler<EventArgs> LoadCheckpointEvent;

        public override void Show()
        {
            base.Show();

            string[] hints = Localization.GetValues("LOSE_HINT_", ShaqFuGame.Instance.currentPlatform);
            // Integer Random.Range excludes its upper bound, so the index is valid; an empty hint
            // array throws here.
            this.HintLabel.text = hints[UnityEngine.Random.Range(0, hints.Length)];
        }

        
        public void OnLoadCheckpointClick()
        {
            // The "as" cast gives null if the state is not a MenuGameMode, and the next line then
            // throws.
            MenuGameMode menu = com.lordazo.DRAROLOR.Core.Game.Instance.Modes.GetState("MenuGameMode") as MenuGameMode;
            menu.DirtyLevelInfo = new MenuLoadLevelInfo(LevelManager.Instance.CurrentLevelIndex, LevelManager.Instance.CurrentCheckpointIndex, ZoneManager.Instance.RestartZoneId);
            com.lordazo.DRAROLOR.Core.Game.Instance.ActivateGameMode(typeof(MenuGameMode).Name);
        }

        public void OnMainMenuClick()
        {
           InvokeGameModeChangeEvent(new Events.StrEventArg(typeof(MenuGameMode).Name));
        }

        protected virtual void InvokeLoadCheckpointEvent()
        {
            EventHandler<EventArgs> handler = LoadCheckpointEvent;
            if(handler != null)
                handler(this, EventArgs.Empty);
        }

        
        public override void InputUpdate()
        {
            if(DRAROLOR.RIS.InputManager.Instance.IsInputFromGamepad)
            {
                if(Input.GetButtonDown("A Button"))
                {
                    this.OnLoadCheckpointClick();
                }

                if(Input.GetButtonDown("B Button"))
                {
                    this.OnMainMenuClick();
                }
            }
        }
	}
}
