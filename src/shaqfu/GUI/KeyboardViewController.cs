using System;
using UnityEngine;
using UnityEngine.UI;

using com.lordazo.DRAROLOR.Core;

namespace com.lordazo.shaqfu.GUI
{
	/// <summary>
	/// The keyboard controls opened from the settings: one KeyBinder per key action, each named as the action's
	/// settings param. A new key is staged in the settings as the settings screen's changes are, so the settings'
	/// Apply applies and saves it; back returns to the settings.
	/// </summary>
	public class KeyboardViewController : BaseViewController
	{
		public KeyBinder[] Binders;

		public override void Awake()
		{
			base.Awake();
			foreach (var binder in Binders)
			{
				var action = binder.name;
				binder.onValueChanged.AddListener(key => OnBind(action, key));
			}
		}

		public override void Show()
		{
			base.Show();
			foreach (var binder in Binders)
			{
				binder.Set((KeyCode)Enum.Parse(typeof(KeyCode), Game.Instance.CurrentGameSettings.GetParamValue<string>(binder.name)), false);
			}
		}

		public override void InputUpdate()
		{
			// Escape while a key is being bound only ends the binding.
			if (Array.Exists(Binders, binder => binder.isBinding))
			{
				return;
			}
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("B Button"))
			{
				OnBack();
			}
		}

		public void OnBind(string action, KeyCode key)
		{
			OnClick(1);
			Game.Instance.CurrentGameSettings.OnParamChange(action, key.ToString(), false);
		}

		public void OnBack()
		{
			OnClick(2);
			StartCoroutine(_Hide(InvokeBackEvent));
		}
	}
}
