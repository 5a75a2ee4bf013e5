/*
 * Holds accessory socket and event data; ShallowCopy clones the fields but shares the same
 * SocketObject reference.
 */
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components
{
	public class AccessoriesObject
	{
		public string SocketName;
		public string SpawnEven;
		public GameObject SocketObject;
		public string AddDeathEvent;

		
		public AccessoriesObject ShallowCopy()
		{
			return (AccessoriesObject)this.MemberwiseClone();
		}
	}
}
