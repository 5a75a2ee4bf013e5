/*
 * Main menu view. Button handlers only raise events for subscribers to act on, and the sound
 * toggle sets sound, music and voice volume together to "1" or "0". Show sets the Animator's
 * "Continue" flag from saved progress. Hiding sets "Hidden", waits a fixed 0.66 s, then hides the
 * view and runs the callback. Outside consoles, Escape or gamepad B raises the quit event.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using com.lordazo.shaqfu.Core;
using com.lordazo.DRAROLOR.RIS;
using UnityEngine.UI;
using com.lordazo.shaqfu.GUI.Events;
using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.shaqfu.GUI
{
	public class MenuViewController : BaseViewController
	{
		public event System.EventHandler<IntEventArg> NewGameEvent;
		public event System.EventHandler<System.EventArgs> SettingsEvent;
		public event System.EventHandler<IntEventArg> SelectLevelEvent;
		public event System.EventHandler<IntEventArg> CreditsEvent;
		public event System.EventHandler<IntEventArg> BestiaryEvent;
		
		public event System.EventHandler<System.EventArgs> QuitGameEvent;

		public Toggle SoundToggle;
		private GameObject lastSelected;
		private Helpers.InputCombination backerInputCombination = new Helpers.InputCombination();
		/// <summary>
		/// Selection is cleared first so no menu button keeps focus. An inactive object cannot
		/// start coroutines, so in that case the callback runs at once without the animation.
		/// </summary>
		public void Hide(System.Action complete)
		{
			EventSystem.current.SetSelectedGameObject(null);
			if(this.gameObject.activeInHierarchy)
			{
				StartCoroutine(this._Hide(complete));
			}
			else
			{
				complete();
			}
		}
		
        public override void InputUpdate()
		{
			if(!Application.isConsolePlatform)
			{
				if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("B Button"))
				{
					this.OnApplicationExit();
				}
			}
		}

		private void CheckBackersCombination()
		{
		}
		
		public override void Show ()
		{
			base.Show();

            this.GetComponent<Animator>().SetBool("Continue", ShaqFuGame.Instance.Profile.DoesProgressExist());
            this.GetComponent<Animator>().SetBool("Hidden", false);
		}
		
		/// <summary>
		/// The 0.66 s wait is fixed and does not track the Animator state; complete runs only after
		/// base.Hide.
		/// </summary>
		protected override System.Collections.IEnumerator _Hide (System.Action complete)
		{
			base.RemoveFromActiveViewController();
			this.GetComponent<Animator>().SetBool("Hidden", true);
			yield return new WaitForSeconds(0.66f);
			base.Hide();
			complete();
		}
		
		public void OnNewGameClick(int index)
		{
			this.InvokeNewGameEvent(index);
		}
		
		public void OnSelectLevelClick(int index)
		{
			this.InvokeSelectLevelEvent(index);
		}

		public void OnSettingsClick()
		{
			this.InvokeSettingsEvent();
		}
		
		public void OnCreditsClick()
		{
			this.InvokeCreditsEvent();
		}

		public void OnBestiaryClick()
		{
			this.InvokeBestiaryEvent();
		}
		
		public void OnApplicationExit()
		{
			this.InvokeQuitGameEvent();
		}

		public void OnToggleSound(bool value)
		{
			DRAROLOR.Core.Game.Instance.CurrentGameSettings.OnParamChange("soundVolume", value ? "1" : "0", false);
			DRAROLOR.Core.Game.Instance.CurrentGameSettings.OnParamChange("musicVolume", value ? "1" : "0", false);
			DRAROLOR.Core.Game.Instance.CurrentGameSettings.OnParamChange("voiceVolume", value ? "1" : "0", false);
		}

		protected virtual void InvokeNewGameEvent(int index)
		{
			// The delegate is copied to a local first, so an unsubscribe between the null check
			// and the call cannot leave it null; the other Invoke methods work the same way.
			System.EventHandler<IntEventArg> handler = NewGameEvent;
			if (handler != null)
				handler(this, new IntEventArg(index));
		}
		
		protected virtual void InvokeSettingsEvent()
		{
			System.EventHandler<System.EventArgs> handler = SettingsEvent;
			if (handler != null)
				handler(this, new System.EventArgs());
		}
		
		protected virtual void InvokeSelectLevelEvent(int index)
		{
			System.EventHandler<IntEventArg> handler = SelectLevelEvent;
			if (handler != null)
				handler(this, new IntEventArg(index));
		}

        protected virtual void InvokeCreditsEvent()
		{
			// Credits and Bestiary always pass 0 as the argument.
			System.EventHandler<IntEventArg> handler = CreditsEvent;
			if (handler != null)
				handler(this, new IntEventArg(0));
		}

		protected virtual void InvokeBestiaryEvent()
		{
			System.EventHandler<IntEventArg> handler = BestiaryEvent;
			if (handler != null)
				handler(this, new IntEventArg(0));
		}
		
		protected virtual void InvokeQuitGameEvent()
		{
			System.EventHandler<System.EventArgs> handler = QuitGameEvent;
			if (handler != null)
				handler(this, new System.EventArgs());
		}
		
	}
}
