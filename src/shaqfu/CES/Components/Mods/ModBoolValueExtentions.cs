/*
 * Stores mod flags and reads them back: AddBoolValueFromDict parses one config entry and hands it
 * to AddBoolValue, which writes it into BoolValues, while each public getter reads one ModParams
 * key through GetBoolValue.
 */
using System.Collections.Generic;

namespace com.lordazo.shaqfu.CES.Components.Mods
{
	/// <summary>
	/// Flags of a mod, kept in IMod.BoolValues under the ModParams keys. A flag that was never
	/// set reads as false.
	/// </summary>
	public static class ModBoolValueExtentions
	{
		private static void AddBoolValue(this IMod value, string paramName, bool paramValue)
		{
			// BoolValues is made only on the first write, so a mod with no flags keeps it null and
			// GetBoolValue checks for that.
			if (value.BoolValues == null)
			{
				value.BoolValues = new Dictionary<string, bool>();
			}
			// The indexer overwrites, so a flag set twice keeps the later value.
			value.BoolValues[paramName] = paramValue;
		}

		/// <summary>
		/// The config text is "true" or "false" (any case).
		/// </summary>
		public static void AddBoolValueFromDict(this IMod value, string paramName, Dictionary<string, string> dict)
		{
			// An absent key leaves any earlier value of the flag untouched; text other than true
			// or false makes bool.Parse throw.
			if (!dict.ContainsKey(paramName))
				return;
			value.AddBoolValue(paramName, bool.Parse(dict[paramName]));
		}

		private static bool GetBoolValue(this IMod value, string paramName)
		{
			if (value.BoolValues == null)
				return false;
			bool result;
			// TryGetValue avoids the exception a plain indexer would throw for a flag that was
			// never stored.
			if (!value.BoolValues.TryGetValue(paramName, out result))
				return false;
			return result;
		}

		public static bool GetIsInteractive(this IMod value)
		{
			return value.GetBoolValue(ModParams.PARAM_IS_INTERACTIVE);
		}

		public static bool GetIsContinuous(this IMod value)
		{
			return value.GetBoolValue(ModParams.PARAM_IS_CONTINUOUS);
		}

		public static bool GetBlockAll(this IMod value)
		{
			return value.GetBoolValue(ModParams.PARAM_BLOCK_ALL);
		}

		public static bool GetUpdateSound(this IMod value)
		{
			return value.GetBoolValue(ModParams.PARAM_UPDATE_SOUND);
		}

		public static bool GetRemoveAfter(this IMod value)
		{
			return value.GetBoolValue(ModParams.PARAM_REMOVE_AFTER);
		}

		public static bool GetCameraAutoFocus(this IMod value)
		{
			return value.GetBoolValue(ModParams.PARAM_CAMERA_AUTOFOCUS);
		}

		public static bool GetPreventLootGeneration(this IMod value)
		{
			return value.GetBoolValue(ModParams.PARAM_PREVENT_LOOT_GENERATION);
		}

		public static bool GetPreventDeathEvent(this IMod value)
		{
			return value.GetBoolValue(ModParams.PARAM_PREVENT_DEATH_EVENT);
		}

		public static bool GetIsGlobalManaPool(this IMod value)
		{
			return value.GetBoolValue(ModParams.PARAM_IS_GLOBAL_MANA_POOL);
		}
	}
}
