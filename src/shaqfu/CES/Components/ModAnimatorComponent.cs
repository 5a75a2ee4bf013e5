/*
 * Fills speedDictionary from the speeds entries when defaults are applied, keyed by mod name.
 */
using System.Collections.Generic;
using System.Globalization;
using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Animator speeds set while given mods run: speeds lists "modName:speed".
	/// </summary>
	public struct ModAnimatorComponent : IDefaultValueComponent
	{
		public string[] speeds;

		public Dictionary<string, float?> speedDictionary;

		public void ApplyDefault(int entityIndex = -1)
		{
			if (speeds == null) return;
			speedDictionary = new Dictionary<string, float?>();
			foreach (string entry in speeds)
			{
				string[] data = entry.Split(':');
				// Entries without a colon are skipped; "Run:1.5" gives key "Run" and speed 1.5,
				// parsed with the invariant culture, and a repeated name keeps the later speed.
				if (data.Length < 2) continue;
				speedDictionary[data[0]] = float.Parse(data[1], CultureInfo.InvariantCulture);
			}
		}
	}
}
