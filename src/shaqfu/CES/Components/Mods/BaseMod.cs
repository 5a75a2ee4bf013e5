using System.Collections.Generic;

namespace com.lordazo.shaqfu.CES.Components.Mods
{
	/// <summary>
	/// The mod built from a mod group of the config or made in code. value, floatValue and
	/// rotateTarget are the config values handed back by GetConfigValue, GetConfigFloatValue and
	/// GetConfigRotateTarget. A new mod always applies (Chance 1) until a chance is set.
	/// </summary>
	public class BaseMod : IMod
	{
		private string configValue;
		private float configFloatValue;
		private string configRotateTarget;

		public BaseMod(string name, float time = 0f, string value = null, string modType = null, float floatValue = 0f, string rotateTarget = null)
		{
			Name = name;
			Time = time;
			ModType = modType;
			configValue = value;
			configFloatValue = floatValue;
			configRotateTarget = rotateTarget;
			Chance = 1f;
		}

		public string Name
		{
			get;
			private set;
		}

		public string ModType
		{
			get; set;
		}

		public float Time
		{
			get;
			private set;
		}

		public Dictionary< string, string > StringValues
		{
			get; set;
		}

		public Dictionary< string, bool > BoolValues
		{
			get; set;
		}

		public Dictionary< string, float > FloatValues
		{
			get; set;
		}

		public Dictionary< string, List< string > > StringListValues
		{
			get; set;
		}

		public Dictionary< string, Dictionary< string, float > > FloatDictionary
		{
			get; set;
		}

		public float Chance
		{
			get; set;
		}

		public float StartTimer
		{
			get; set;
		}

		public string StartAfter
		{
			get; set;
		}

		public Dictionary< string, int > MecanimInt
		{
			get; set;
		}

		public Dictionary< string, float > AddResists
		{
			get; set;
		}

		public Dictionary< string, float > ChangeCheckResists
		{
			get; set;
		}

		public Dictionary< string, int > CameraInt
		{
			get; set;
		}

		public string GetConfigValue()
		{
			return configValue;
		}

		public float GetConfigFloatValue()
		{
			return configFloatValue;
		}

		public string GetConfigRotateTarget()
		{
			return configRotateTarget;
		}

		public bool IsDelayed()
		{
			return StartTimer > 0f || !string.IsNullOrEmpty(StartAfter);
		}
	}
}
