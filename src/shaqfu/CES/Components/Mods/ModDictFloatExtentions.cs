using System.Collections.Generic;
using System.Globalization;

namespace com.lordazo.shaqfu.CES.Components.Mods
{
	/// <summary>
	/// Named number tables of a mod ("key=value;key=value"), kept in IMod.FloatDictionary under
	/// the ModParams keys. A table that was never set, or is empty, reads as null.
	/// </summary>
	public static class ModDictFloatExtentions
	{
		/// <summary>
		/// For example "deathMana=10" or "Stun=0.5;Shake=0". Pairs are added to any table already
		/// under the same name, and a repeated key takes the later value. Null or empty input adds
		/// nothing. Numbers are parsed with the invariant culture.
		/// </summary>
		public static void AddDictFloatKvpFromRawString(this IMod value, string paramName, string paramValue)
		{
			if (string.IsNullOrEmpty(paramValue))
				return;
			if (value.FloatDictionary == null)
			{
				value.FloatDictionary = new Dictionary<string, Dictionary<string, float>>();
			}
			Dictionary<string, float> dict;
			if (!value.FloatDictionary.TryGetValue(paramName, out dict))
			{
				dict = new Dictionary<string, float>();
				value.FloatDictionary.Add(paramName, dict);
			}
			string[] pairs = paramValue.Split(';');
			foreach (string str in pairs)
			{
				string[] pair = str.Split('=');
				dict[pair[0]] = float.Parse(pair[1], CultureInfo.InvariantCulture);
			}
		}

		public static void AddDictFloatKvpFromDict(this IMod value, string paramName, Dictionary<string, string> dict)
		{
			if (!dict.ContainsKey(paramName))
				return;
			value.AddDictFloatKvpFromRawString(paramName, dict[paramName]);
		}

		private static Dictionary<string, float> GetDictFloatValue(this IMod value, string paramName)
		{
			if (value.FloatDictionary == null)
				return null;
			Dictionary<string, float> result;
			if (!value.FloatDictionary.TryGetValue(paramName, out result))
				return null;
			if (result == null || result.Count <= 0)
				return null;
			return result;
		}

		public static Dictionary<string, float> GetSetTimeMods(this IMod value)
		{
			return value.GetDictFloatValue(ModParams.PARAM_SET_TIME_MODS);
		}

		public static Dictionary<string, float> GetMecanimFloat(this IMod value)
		{
			return value.GetDictFloatValue(ModParams.PARAM_MECANIM_FLOAT);
		}

		public static Dictionary<string, float> GetSetMana(this IMod value)
		{
			return value.GetDictFloatValue(ModParams.PARAM_SET_MANA);
		}

		public static Dictionary<string, float> GetAddMana(this IMod value)
		{
			return value.GetDictFloatValue(ModParams.PARAM_ADD_MANA);
		}
	}
}
