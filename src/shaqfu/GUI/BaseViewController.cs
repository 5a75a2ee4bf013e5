using System;
using System.Collections;
using UnityEngine;

using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.GUI.Events;

namespace com.lordazo.shaqfu.GUI
{
	/// <summary>
	/// Base of every screen under the GUI canvas. Show makes the screen the one that gets input
	/// from its HUD manager, and the screen it replaced gets input back when it is removed again,
	/// so a popup returns input to the screen under it.
	/// </summary>
	public class BaseViewController : MonoBehaviour, IViewController
	{
		public event EventHandler<StrEventArg> GameModeChangeEvent;
		public event EventHandler<EventArgs> BackEvent;

		/// <summary>
		/// Whether the mouse cursor is visible while this screen is shown.
		/// </summary>
		public bool enableCursor = true;

		/// <summary>
		/// Sound theme names played by OnClick: 0 select or open, 1 confirm, 2 cancel or back,
		/// 3 appear. An empty entry plays nothing.
		/// </summary>
		public string[] ClickSounds = new string[4];

		/// <summary>
		/// Set while a screen changes its own selection, so OnSelect stays silent.
		/// </summary>
		protected bool _dontPlaySelectSound;

		private Canvas _canvas;

		/// <summary>
		/// The screen that had input when this one was shown; it gets input back when this one is
		/// removed, if it is still shown.
		/// </summary>
		private BaseViewController _previousViewController;

		public Canvas Canvas
		{
			get
			{
				if (null == _canvas)
				{
					_canvas = GetComponentInParent<Canvas>();
				}
				return _canvas;
			}
		}

		#region Unity messages

		public virtual void Awake()
		{
		}

		/// <summary>
		/// A screen that is switched on takes input, and gives it back when it is switched off.
		/// </summary>
		public virtual void OnEnable()
		{
			InputManager.Instance.OnChangeInputSource += OnChangeInputSource;
			Localization.OnChangeLanguage += OnChangeLanguage;
			TakeInput();
		}

		public virtual void OnDisable()
		{
			InputManager.Instance.OnChangeInputSource -= OnChangeInputSource;
			Localization.OnChangeLanguage -= OnChangeLanguage;
			RemoveFromActiveViewController();
		}

		#endregion

		#region Show and hide

		public virtual void Show()
		{
			gameObject.SetActive(true);

			var animator = GetComponent<Animator>();
			if (null != animator)
			{
				animator.SetBool("Show", true);
			}

			TakeInput();

			Cursor.visible = enableCursor;
		}

		private void TakeInput()
		{
			var hudManager = GetPreciseHudManager();
			if (null != hudManager && hudManager.activeViewController != this)
			{
				_previousViewController = hudManager.activeViewController;
				hudManager.activeViewController = this;
			}
		}

		public virtual void Hide()
		{
			RemoveFromActiveViewController();

			gameObject.SetActive(false);
		}

		/// <summary>
		/// Input stops at once; the screen is hidden when the closing animation ends (after one
		/// frame without an animator), and complete runs after that.
		/// </summary>
		protected virtual IEnumerator _Hide(Action complete)
		{
			RemoveFromActiveViewController();

			var animator = GetComponent<Animator>();
			if (null != animator)
			{
				animator.SetBool("Show", false);
			}

			// At least one frame passes, then the wait lasts until the closing animation ends.
			do
			{
				yield return null;
			} while (null != animator && animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1);

			Hide();

			complete();
		}

		/// <summary>
		/// If this screen has input, input goes back to the screen it replaced when that one is
		/// still shown, otherwise to none.
		/// </summary>
		protected void RemoveFromActiveViewController()
		{
			var hudManager = GetPreciseHudManager();
			if (null != hudManager && hudManager.activeViewController == this)
			{
				var previous = _previousViewController;
				hudManager.activeViewController = (null != previous && previous.gameObject.activeInHierarchy) ? previous : null;
			}

			_previousViewController = null;
		}

		/// <summary>
		/// The HUD manager whose input goes to this screen: the one of the current game mode, none
		/// before a game mode runs.
		/// </summary>
		protected virtual UIHudManager GetPreciseHudManager()
		{
			var gameMode = null != Game.Instance ? Game.Instance.CurrentGameMode : null;
			return null != gameMode ? gameMode.HUDManager as UIHudManager : null;
		}

		#endregion

		#region Input

		/// <summary>
		/// Called every frame by the HUD manager while this screen has input.
		/// </summary>
		public virtual void InputUpdate()
		{
		}

		public virtual void Back()
		{
			InvokeBackEvent();
		}

		#endregion

		#region Sounds

		public void OnClick(int index = 0)
		{
			if (null == ClickSounds || index < 0 || index >= ClickSounds.Length || string.IsNullOrEmpty(ClickSounds[index]))
			{
				return;
			}

			if (null != AudioManager.Instance)
			{
				AudioManager.Instance.PlaySound(ClickSounds[index]);
			}
		}

		protected void OnSelect()
		{
			if (!_dontPlaySelectSound)
			{
				OnClick(0);
			}
		}

		protected void OnPopup()
		{
			OnClick(3);
		}

		#endregion

		#region Platform and language

		/// <summary>
		/// The cursor shows only where asked, on PC and while the keyboard and mouse are used.
		/// </summary>
		public void SetupPlatform(PLATFORM platform, INPUT_SOURCE inputSource, bool showCursor)
		{
			Cursor.visible = showCursor && platform == PLATFORM.PC && inputSource == INPUT_SOURCE.KEYBOARD;
		}

		protected virtual void OnChangeInputSource(INPUT_SOURCE source)
		{
			var hudManager = GetPreciseHudManager();
			if (null != hudManager && hudManager.activeViewController == this)
			{
				SetupPlatform(ShaqFuGame.Instance.currentPlatform, source, enableCursor);
			}
		}

		protected virtual void OnChangeLanguage()
		{
		}

		#endregion

		#region Events

		protected void InvokeBackEvent()
		{
			var handler = BackEvent;
			if (null != handler)
			{
				handler(this, EventArgs.Empty);
			}
		}

		protected void InvokeGameModeChangeEvent(StrEventArg eventArg)
		{
			var handler = GameModeChangeEvent;
			if (null != handler)
			{
				handler(this, eventArg);
			}
		}

		#endregion
	}
}
