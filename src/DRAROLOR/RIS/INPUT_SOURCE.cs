/*
 * Flags enum of input devices; each value is its own bit, so KEYBOARD | GAMEPAD gives 3 and means
 * both.
 */
using System;
using UnityEngine;

namespace com.lordazo.DRAROLOR.RIS
{
	[Flags]
	public enum INPUT_SOURCE
	{
		KEYBOARD = 1,
		GAMEPAD = 2
	}
}
