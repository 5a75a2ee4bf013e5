/*
 * Tracks whether the player is on keyboard or gamepad and answers button and axis queries for
 * both. Init runs once: it parses each action's setting into a KeyCode and subscribes to setting
 * changes, so rebinding updates the map. On PC, Update switches to GAMEPAD when a joystick button
 * is pressed or a trigger, d-pad or stick axis passes 0.2. It switches back to KEYBOARD on a left
 * click, Escape or a mapped key, and OnChangeInputSource reports each switch. Gamepad queries
 * return zero or false while the game lacks focus.
 */
using UnityEngine;
using System.Collections.Generic;

using com.lordazo.shaqfu.Core;
using com.lordazo.DRAROLOR.Core;

namespace com.lordazo.DRAROLOR.RIS
{
	public sealed class InputManager
	{		
		/// <summary>
		/// Lazily created by Instance on first access; Init must still be called separately before
		/// keyboard queries.
		/// </summary>
		static InputManager _instance;

		/// <summary>
		/// Maps action names such as "Jump" to keyboard KeyCodes; it is created in Init, so
		/// keyboard lookups need Init to have run first.
		/// </summary>
		Dictionary<string, KeyCode> _keyMap;

		bool _initialized;
		INPUT_SOURCE _currentInputSource;

		Vector3 _prevMousePosition;
		
		Dictionary<string, string[]> _cachedAxis = new Dictionary<string, string[]> { 
			{"Vertical", new string[] {"VerticalPositive", "VerticalNegative"}},
			{"Horizontal", new string[] {"HorizontalPositive", "HorizontalNegative"}}
		};

		public static InputManager Instance
		{
			get
			{
				if(_instance == null)
					_instance = new InputManager();
				return _instance;
			}
		}

		#region events
		public event System.Action<INPUT_SOURCE> OnChangeInputSource;
		#endregion

		#region current input type implementation
		public INPUT_SOURCE currentInputSource
		{
			get { return _currentInputSource; }
			// Private, so only Update changes the source after Init; the event fires only when the
			// value actually differs.
			private set
			{
				if(_currentInputSource != value)
				{
					_currentInputSource = value;
					if(OnChangeInputSource != null)
						OnChangeInputSource(_currentInputSource);
				}
			}
		}
		
		public bool IsInputFromGamepad
		{
			get
			{
				// On XBOX and PLAY_STATION this is true whatever the source; on PC it is true only
				// while the source is GAMEPAD; on any other platform it is false.
				return (currentInputSource == INPUT_SOURCE.GAMEPAD && ShaqFuGame.Instance.currentPlatform == PLATFORM.PC) 
					|| ShaqFuGame.Instance.currentPlatform == PLATFORM.XBOX 
						|| ShaqFuGame.Instance.currentPlatform == PLATFORM.PLAY_STATION;
			}
		}
		#endregion
		
		public void Init()
		{
			// A second call returns at once, so settings delegates are not registered twice.
			if(_initialized)
				return;
			
			_keyMap = new Dictionary<string, KeyCode>();
			
			string[] keyNames = new string[] {"HorizontalPositive", "HorizontalNegative", "VerticalPositive", "VerticalNegative", 
				"Attack", "SuperAttack", "PowerAttack", "Dash", "Jump", "ContextAttack", "Cheat1", "Cheat2", "CheatKillAll", "CheatDamage",
				"CheatEnergy", "CheatKillPlayer"};			
			foreach(string name in keyNames)
			{
				// Enum.Parse throws if the setting value is not a KeyCode name; a value of
				// "Space", for example, becomes KeyCode.Space.
				KeyCode code = (KeyCode)System.Enum.Parse(typeof(KeyCode), Game.Instance.CurrentGameSettings.GetParamValue<string>(name));
				if(_keyMap.ContainsKey(name))
					_keyMap[name] = code;
				else
					_keyMap.Add(name, code);
				// Registers for later changes to this setting, so OnActionSettingsChange keeps
				// _keyMap in step with rebinding.
				Game.Instance.CurrentGameSettings.AddParamDelegate(name, OnActionSettingsChange);
			}
			// The field is written directly here, so choosing the initial source by platform
			// raises no OnChangeInputSource event.
			if(ShaqFuGame.Instance.currentPlatform == PLATFORM.PC)
				_currentInputSource = INPUT_SOURCE.KEYBOARD;
			else
				_currentInputSource = INPUT_SOURCE.GAMEPAD;
			
			_prevMousePosition = Input.mousePosition;
			
			_initialized = true;
		}
		
		void OnActionSettingsChange(object sender, SettingsEventArgs settingsParamArgs)
		{
			string name = settingsParamArgs.SettingsParam.name;
			// Parses the new setting value the same way Init does, then inserts or replaces the
			// entry under the setting's name.
			KeyCode code = (KeyCode)System.Enum.Parse(typeof(KeyCode), settingsParamArgs.SettingsParam.value);
			if(_keyMap.ContainsKey(name))
				_keyMap[name] = code;
			else
				_keyMap.Add(name, code);
		}
		
		public void Update(float delta)
		{
			// Only PC switches sources at runtime; on other platforms the source stays as Init set
			// it.
			if(ShaqFuGame.Instance.currentPlatform == PLATFORM.PC)
			{
				if(currentInputSource != INPUT_SOURCE.GAMEPAD)
				{
					//check gamepad keys
					for(int i = (int)KeyCode.JoystickButton0; i <= (int)KeyCode.JoystickButton19; ++i)
					{
						// Walks the contiguous KeyCode range JoystickButton0..JoystickButton19 as
						// integers; the first pressed button switches the source and ends this
						// frame's check.
						if(Input.GetKeyDown((KeyCode)i))
						{
							currentInputSource = INPUT_SOURCE.GAMEPAD;
							return;
						}
					}
					//axis
					if(GetGamepadAxisRaw("Left Trigger") > 0.2f || GetGamepadAxisRaw("Right Trigger") > 0.2f)
					{
						currentInputSource = INPUT_SOURCE.GAMEPAD;
						return;
					}
					if(Mathf.Abs(GetGamepadAxisRaw("D-Pad Horizontal")) > 0.2f || Mathf.Abs(GetGamepadAxisRaw("D-Pad Vertical")) > 0.2f)
					{
						currentInputSource = INPUT_SOURCE.GAMEPAD;
						return;
					}
					if(Mathf.Abs(GetGamepadAxisRaw("Left Stick Horizontal")) > 0.2f || Mathf.Abs(GetGamepadAxisRaw("Left Stick Vertical")) > 0.2f)
					{
						currentInputSource = INPUT_SOURCE.GAMEPAD;
						return;
					}
					if(Mathf.Abs(GetGamepadAxisRaw("Right Stick Horizontal")) > 0.2f || Mathf.Abs(GetGamepadAxisRaw("Right Stick Vertical")) > 0.2f)
					{
						currentInputSource = INPUT_SOURCE.GAMEPAD;
						return;
					}
				}
				else
				{
					//check mouse buttons
					if(Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Escape))
					{
						currentInputSource = INPUT_SOURCE.KEYBOARD;
					}
					else
					{
						// Only keys bound in _keyMap are checked; break stops at the first pressed
						// one, since one match is enough.
						foreach(KeyValuePair<string, KeyCode> pair in _keyMap)
						{
							if(Input.GetKeyDown(pair.Value))
							{
								currentInputSource = INPUT_SOURCE.KEYBOARD;
								break;
							}
						}
					}
				}
			}
		}
		
		public void LateUpdate()
		{
			_prevMousePosition = Input.mousePosition;
		}
		
		public void OnEvent(Event pEvent)
		{
			if(pEvent != null)
			{
				if(pEvent.isKey)
				{
					
				}
				if(pEvent.isMouse)
				{
					
				}
			}
		}
		
		public KeyCode GetKeyCode(string buttonName, bool gamePad = false)
		{
			if(gamePad)
			{
				// Gamepad names resolve through this fixed table, not through the settings; for
				// example "Jump" gives JoystickButton0, and an unlisted name gives KeyCode.None.
				switch(buttonName)
				{
				case "HorizontalPositive":
				    return KeyCode.JoystickButton14;
				case "HorizontalNegative":
					return KeyCode.JoystickButton13;
				case "VerticalPositive":
					return KeyCode.JoystickButton7;
				case "VerticalNegative":
				    return KeyCode.JoystickButton8;
				case "Attack":
				    return KeyCode.JoystickButton2;
				case "SuperAttack":
				    return KeyCode.JoystickButton3;
				case "PowerAttack":
				    return KeyCode.JoystickButton1;
				case "Dash":
				    return KeyCode.JoystickButton4;
				case "Jump":
				    return KeyCode.JoystickButton0;
				case "ContextAttack":
				    return KeyCode.JoystickButton6;
				case "Horizontal":
				    return KeyCode.JoystickButton5;
				case "Vertical":
				    return KeyCode.JoystickButton9;
				}
				return KeyCode.None;
			}
			else
			{
				// Keyboard names come from the rebindable _keyMap, and an unbound name falls
				// through to KeyCode.None.
				if(_keyMap.ContainsKey(buttonName))
					return _keyMap[buttonName];
			}
			return KeyCode.None;
		}
		
		public float GetKeyboardAxis(string axisName)
		{
			// Reads the CnControls virtual axis, which is separate from Unity's Input axes used by
			// the gamepad methods.
			return CnControls.CnInputManager.GetAxis(axisName);
		}
		
		public float GetGamepadAxis(string axisName)
		{
			// The focus check makes gamepad axes read 0 while the game is unfocused, so stray
			// input is ignored.
			return Game.Instance.InFocus ? Input.GetAxis(axisName) : 0.0f;
		}

		public float GetGamepadAxisRaw(string axisName)
		{
			return Game.Instance.InFocus ? Input.GetAxisRaw(axisName) : 0.0f;
		}
		
		public bool GetKeyboardButtonDown(string buttonName)
		{
			// True if either the CnControls virtual button or the rebound physical key went down
			// this frame.
			return CnControls.CnInputManager.GetButtonDown(buttonName) || Input.GetKeyDown(GetKeyCode(buttonName));
		}
		
		public bool GetKeyboardButtonUp(string buttonName)
		{
			return CnControls.CnInputManager.GetButtonUp(buttonName) || Input.GetKeyUp(GetKeyCode(buttonName));
		}
		
		public bool GetKeyboardButton(string buttonName)
		{
			return CnControls.CnInputManager.GetButton(buttonName) || Input.GetKey(GetKeyCode(buttonName));
		}
		
		public bool GetGamepadButtonDown(string buttonName)
		{
			// Uses Unity Input Manager button names, not _keyMap, and also reports false while
			// unfocused.
			return  Game.Instance.InFocus && Input.GetButtonDown(buttonName);
		}
		
		public bool GetGamepadButtonUp(string buttonName)
		{
			return Game.Instance.InFocus && Input.GetButtonUp(buttonName);
		}
		
		public bool GetGamepadButton(string buttonName)
		{
			return Game.Instance.InFocus && Input.GetButton(buttonName);	
		}
	}
}
