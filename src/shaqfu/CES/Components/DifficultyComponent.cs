/*
 * Component with two switches, one for HP scaling and one for damage scaling.
 */
using com.lordazo.shaqfu.CES.Components.Mods;

namespace com.lordazo.shaqfu.CES.Components
{
	public struct DifficultyComponent
	{
		public bool hpScale;
		public bool damageScale;
	}
}
