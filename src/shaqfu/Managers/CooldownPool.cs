using System.Collections.Generic;

namespace com.lordazo.shaqfu.Managers
{
	/// <summary>
	/// Remaining cooldown time per cooldown group; a group is on cooldown until its time runs out.
	/// </summary>
	public class CooldownPool
	{
		private readonly Dictionary<string, float> cooldowns = new Dictionary<string, float>();
		private readonly List<string> keys = new List<string>();

		/// <summary>
		/// A group already cooling down keeps the longer of its remaining and the new time.
		/// </summary>
		public void AddCooldown(string group, float time)
		{
			float remaining;
			if (!cooldowns.TryGetValue(group, out remaining) || remaining < time)
			{
				cooldowns[group] = time;
			}
		}

		public void Update(float deltaTime)
		{
			keys.Clear();
			keys.AddRange(cooldowns.Keys);
			foreach (string key in keys)
			{
				float remaining = cooldowns[key] - deltaTime;
				if (remaining <= 0f)
				{
					cooldowns.Remove(key);
				}
				else
				{
					cooldowns[key] = remaining;
				}
			}
		}

		public void Clear()
		{
			cooldowns.Clear();
		}
	}
}
