/*
 * Root motion modes: none, on the ground, or always.
 */
namespace com.lordazo.shaqfu.CES.Components
{
	public enum ShaqRootMotionEnum
	{
		None,
		Ground,
		Always
	}
}
