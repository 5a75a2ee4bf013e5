using System.Collections.Generic;
using System.Globalization;
using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A dance duel. actions lists the steps as "time:input" (for example "1.5:Attack"), in order;
	/// successMods and failMods map an input to the ';' list of mods a hit or a miss applies
	/// ("input:modA;modB"). A hit within perfectGap scores perfectScore, within normalGap
	/// normalScore. InputOrder is the input given this frame.
	/// </summary>
	public struct DanceComponent : IDefaultValueComponent
	{
		public string[] actions;
		public string[] successMods;
		public string[] failMods;
		public string danceSphereLookupName;
		public string danceSphereEvent;
		public float normalGap;
		public float perfectGap;
		public float hudSpeed;
		public float visibleTime;
		public bool isEnemy;
		public int perfectScore;
		public int normalScore;

		public float CurrentTime { get; set; }
		public int CurrentScore { get; set; }
		public string InputOrder { get; set; }
		public Queue<DanceAction> DanceActionQueue { get; set; }
		public Dictionary<string, string> MapSuccessMods { get; set; }
		public Dictionary<string, string> MapFailMods { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			MapSuccessMods = ParseMap(successMods);
			MapFailMods = ParseMap(failMods);
			if (DanceActionQueue == null) DanceActionQueue = new Queue<DanceAction>();
		}

		/// <summary>
		/// Queues every step of the dance again.
		/// </summary>
		public void GetActionsQueue()
		{
			if (DanceActionQueue == null) DanceActionQueue = new Queue<DanceAction>();
			DanceActionQueue.Clear();
			if (actions == null) return;
			foreach (string action in actions)
			{
				string[] data = action.Split(':');
				if (data.Length < 2) continue;
				DanceActionQueue.Enqueue(new DanceAction { Timeline = float.Parse(data[0], CultureInfo.InvariantCulture), InputOrder = data[1] });
			}
		}

		private static Dictionary<string, string> ParseMap(string[] entries)
		{
			Dictionary<string, string> map = new Dictionary<string, string>();
			if (entries == null) return map;
			foreach (string entry in entries)
			{
				int split = entry.IndexOf(':');
				if (split < 0) continue;
				map[entry.Substring(0, split)] = entry.Substring(split + 1);
			}
			return map;
		}
	}
}
