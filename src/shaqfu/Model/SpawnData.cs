using System.Collections.Generic;
using com.lordazo.shaqfu.CES.Components.Mods;

namespace com.lordazo.shaqfu.Model
{
	/// <summary>
	/// Spawn settings of one spawn name that override a wave actor's own: the spawn point
	/// ("x;y;z" or a named mode), the x offset range (0 keeps the wave's), and mods given to each
	/// actor spawned under that name.
	/// </summary>
	public class SpawnData
	{
		public string spawnPoint;
		public float offsetMinX;
		public float offsetMaxX;
		public List<IMod> modList;
	}
}
