using System;

namespace com.lordazo.DRAROLOR.Core
{
	/// <summary>
	/// Each state is its own bit, so several states can be combined into one mask (for example
	/// PLAY | PAUSE). UNKNOWN is 0 and means no state.
	/// </summary>
	[Flags]
	public enum PlayStateTypes
	{
		UNKNOWN = 0,
		START = 1 << 0,
		PLAY = 1 << 1,
		PAUSE = 1 << 2,
		ESCAPE = 1 << 3,
		CUTSCENE = 1 << 4,
		WIN = 1 << 5,
		LOSE = 1 << 6,
		GAMEOVER = 1 << 7
	}
}
