using System.Collections.Generic;

namespace com.lordazo.shaqfu.CES.Components.Mods
{
	/// <summary>
	/// Named integer resources, such as "ammo" or "deathMana", owned by one entity (through
	/// ModComponent.GetManaPool) or shared by the zone. A resource never set counts as 0. A null
	/// table of costs or checks (an action with no cost) always passes and changes nothing.
	/// </summary>
	public class ManaPool
	{
		private Dictionary<string, int> resources = new Dictionary<string, int>();

		private int GetResource(string key)
		{
			int value;
			resources.TryGetValue(key, out value);
			return value;
		}

		/// <summary>
		/// True when the pool holds at least amount of the resource.
		/// </summary>
		public bool HasResource(string key, int amount)
		{
			return GetResource(key) >= amount;
		}

		/// <summary>
		/// Adds delta to the resource; a negative delta spends it.
		/// </summary>
		public void ChangeResource(string key, int delta)
		{
			resources[key] = GetResource(key) + delta;
		}

		/// <summary>
		/// Replaces the resource with value. Nothing listens to a pool, so notify changes nothing.
		/// </summary>
		public void SetResource(string key, int value, bool notify = true)
		{
			resources[key] = value;
		}

		/// <summary>
		/// True when every listed resource can be paid, for example {"ammo": 2} needs 2 or more.
		/// </summary>
		public bool HasResources(Dictionary<string, int> amounts)
		{
			if (amounts == null)
				return true;
			foreach (KeyValuePair<string, int> pair in amounts)
			{
				if (!HasResource(pair.Key, pair.Value))
					return false;
			}
			return true;
		}

		/// <summary>
		/// True when every listed resource holds exactly the listed value, so a flag such as
		/// {"onPlatform": 0} can be checked as well as {"onPlatform": 1}. Nothing is spent.
		/// </summary>
		public bool CheckResources(Dictionary<string, int> values)
		{
			if (values == null)
				return true;
			foreach (KeyValuePair<string, int> pair in values)
			{
				if (GetResource(pair.Key) != pair.Value)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Takes the listed amounts away when spend is true, and adds them otherwise.
		/// </summary>
		public void ChangeResources(Dictionary<string, int> amounts, bool spend)
		{
			if (amounts == null)
				return;
			foreach (KeyValuePair<string, int> pair in amounts)
			{
				ChangeResource(pair.Key, spend ? -pair.Value : pair.Value);
			}
		}
	}
}
