using System;

namespace com.lordazo.shaqfu.Core
{
    [Flags]
    public enum PLATFORM
    {
        /// <summary>
        /// No platform bit: the platform the game runs on (ShaqFuGame.currentPlatform).
        /// </summary>
        AUTO = 0,
        /// <summary>
        /// One bit per platform, so PC | XBOX equals 3.
        /// </summary>
        PC = 0b_0001,
        XBOX = 0b_0010,
        PLAY_STATION = 0b_0100
    }
}
