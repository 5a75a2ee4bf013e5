/*
 * Flags for collision groups. The value all is -1, which has every bit set, so it overlaps with
 * any mask.
 */
using System;

namespace com.lordazo.shaqfu.CES.Components
{
	[Flags]
	public enum CollisionMask
	{
		none = 0,
		player = 1,
		enemy = 2,
		all = -1
	}
}
