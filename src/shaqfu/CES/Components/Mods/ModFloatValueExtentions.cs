using System.Collections.Generic;
using System.Globalization;

namespace com.lordazo.shaqfu.CES.Components.Mods
{
	/// <summary>
	/// Single numbers of a mod, kept in IMod.FloatValues under the ModParams keys. A value that was
	/// never set reads as NaN, so callers can tell "absent" from 0.
	/// </summary>
	public static class ModFloatValueExtentions
	{
		/// <summary>
		/// Overwrites an existing value under the same name rather than throwing.
		/// </summary>
		private static void AddFloatValue(this IMod value, string paramName, float paramValue)
		{
			if (value.FloatValues == null)
			{
				value.FloatValues = new Dictionary<string, float>();
			}
			value.FloatValues[paramName] = paramValue;
		}

		/// <summary>
		/// Numbers are parsed with the invariant culture, so "0.5" reads the same in any locale.
		/// </summary>
		public static void AddFloatValueFromDict(this IMod value, string paramName, Dictionary<string, string> dict)
		{
			if (!dict.ContainsKey(paramName))
				return;
			value.AddFloatValue(paramName, float.Parse(dict[paramName], CultureInfo.InvariantCulture));
		}

		private static float GetFloatValue(this IMod value, string paramName)
		{
			if (value.FloatValues == null)
				return float.NaN;
			float result;
			if (!value.FloatValues.TryGetValue(paramName, out result))
				return float.NaN;
			return result;
		}

		public static float GetDamage(this IMod value)
		{
			return value.GetFloatValue(ModParams.PARAM_DAMAGE);
		}

		public static float GetEnergy(this IMod value)
		{
			return value.GetFloatValue(ModParams.PARAM_ENERGY);
		}

		public static float GetCooldownMin(this IMod value)
		{
			return value.GetFloatValue(ModParams.PARAM_COOLDOWN_MIN);
		}

		public static float GetCooldownMax(this IMod value)
		{
			return value.GetFloatValue(ModParams.PARAM_COOLDOWN_MAX);
		}
	}
}
