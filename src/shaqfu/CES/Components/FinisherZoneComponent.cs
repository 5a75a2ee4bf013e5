using System.Collections.Generic;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A zone where finished enemies are carried to sockets (socketNames). Sockets maps each
	/// socket to the entity that took it (-1: free); FreeCount is the number still free.
	/// </summary>
	public struct FinisherZoneComponent
	{
		public string[] socketNames;

		public Dictionary<Transform, int> Sockets { get; set; }
		public int FreeCount { get; set; }

		/// <summary>
		/// Gives the entity the first free socket; true when it has one (already or now).
		/// </summary>
		public bool TakeSocket(int entityIndex)
		{
			if (Sockets == null) return false;
			Transform free = null;
			foreach (KeyValuePair<Transform, int> it in Sockets)
			{
				if (it.Value == entityIndex) return true;
				if (it.Value < 0 && free == null) free = it.Key;
			}
			if (free == null) return false;
			Sockets[free] = entityIndex;
			FreeCount--;
			return true;
		}

		/// <summary>
		/// The socket the entity took, or null.
		/// </summary>
		public Transform GetSocket(int entityIndex)
		{
			if (Sockets == null) return null;
			foreach (KeyValuePair<Transform, int> it in Sockets)
			{
				if (it.Value == entityIndex) return it.Key;
			}
			return null;
		}
	}
}
