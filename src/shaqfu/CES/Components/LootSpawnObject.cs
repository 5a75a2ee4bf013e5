using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// One possible drop: the pooled entity Name, dropped with probability Chance (0..1) at the
	/// child Socket (the entity itself when empty).
	/// </summary>
	public struct LootSpawnObject
	{
		public string Name;
		public float Chance;
		public string Socket;
		public Transform SocketTransform;
	}
}
