using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Utils.Vectors;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Where labels above an entity go: the child socketName plus Offset (offset is "x;y;z").
	/// SocketTransform is looked up by the systems.
	/// </summary>
	public struct ContextSocketComponent : IDefaultValueComponent
	{
		public string socketName;
		public string offset;

		public Transform SocketTransform { get; set; }
		public Vector3 Offset { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			Offset = string.IsNullOrEmpty(offset) ? Vector3.zero : VectorUtils.ParseStrToVec3(offset);
		}
	}
}
