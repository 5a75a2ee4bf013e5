/*
 * Contract for a UI view that exposes a Canvas, can be shown or hidden, and raises
 * GameModeChangeEvent with a string argument.
 */
using System;

using UnityEngine;

using com.lordazo.shaqfu.GUI.Events;

namespace com.lordazo.shaqfu.GUI
{
	public interface IViewController
	{
		event EventHandler< StrEventArg > GameModeChangeEvent;

		Canvas Canvas
		{
			get;
		}

		void Show();
		void Hide();
	}
}
