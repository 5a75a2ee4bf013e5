using System;

namespace com.lordazo.shaqfu.Core
{
    [Flags]
    public enum PLATFORM
    {
        /// <summary>
        /// One bit per platform, so PC | XBOX equals 3.
        /// </summary>
        PC = 0b_0001,
        XBOX = 0b_0010,
        PLAY_STATION = 0b_0100
    }
}
