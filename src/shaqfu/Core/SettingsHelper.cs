/*
 * Picks a graphics quality preset and a texture limit from the machine's hardware and writes them
 * into the current game settings. AutoDetectPreset reads the hardware through the nested SysInfo
 * struct and lowers its high and medium flags against the threshold constants. It then maps the
 * flags and GPU memory to a preset and a texture level. It stores both, together with a flag that
 * makes later calls return false without changing anything.
 */
using com.lordazo.DRAROLOR.Core;
using UnityEngine;

namespace com.lordazo.shaqfu.Core
{
    public static class SettingsHelper
    {
        #region Const variables
        public const int HIGH_PRESET = 2;
        public const int MED_PRESET = 1;
        public const int LOW_PRESET = 0;

        public const int VERY_HIGH_TEXTURE = 3;
        public const int HIGH_TEXTURE = 2;
        public const int MED_TEXTURE = 1;
        public const int LOW_TEXTURE = 0;

        /// <summary>
        /// Hardware thresholds: a reading below the HIGH figure rules out the high preset, and one
        /// below the MED figure rules out both high and medium. Memory is compared in megabytes and
        /// frequency in megahertz, as Unity's SystemInfo reports them.
        /// </summary>
        public const int CPU_HIGH = 4;
        public const int CPU_MED = 2;

        public const int CPU_FREQ_HIGH = 2000;
        public const int CPU_FREQ_MED = 1600;

        public const int MEM_HIGH = 2048;
        public const int MEM_MED = 1536;

        public const int GPU_MEM_HIGH = 1000;
        public const int GPU_MEM_MED = 512;

        /// <summary>
        /// GPU memory bands in megabytes for the texture level: below 512 gives LOW_TEXTURE, below
        /// 1024 MED_TEXTURE, below 1536 HIGH_TEXTURE, otherwise 3.
        /// </summary>
        public const int TEXTURE_MEM_VHIGH = 1536;
        public const int TEXTURE_MEM_HIGH = 1024;
        public const int TEXTURE_MEM_MED = 512;
        #endregion

        /// <summary>
        /// Returns false without touching settings on PlayStation or Xbox, or when
        /// wasAutoDetectCorrect is already above zero; otherwise it stores the detected values and
        /// returns true.
        /// </summary>
        public static bool AutoDetectPreset()
        {
            //no autodetect for consoles
            if (ShaqFuGame.Instance.currentPlatform == PLATFORM.PLAY_STATION || ShaqFuGame.Instance.currentPlatform == PLATFORM.XBOX)
            {
                return false;
            }
            var result = Game.Instance.CurrentGameSettings.GetParamValue<int>("wasAutoDetectCorrect");
            //if autodetect already runned, that is strange, but we must exit
            if (result > 0)
            {
                return false;
            };
            
            // SysInfo is a struct held in a local variable, so Fill and SetCriteria change this
            // copy in place; Fill starts both flags true and the checks below can only clear them.
            SysInfo info = new SysInfo();
            info.Fill();
            // Each pair first clears isHigh alone (null leaves isMedium as is), and for the lower
            // bound clears both. Example: 4 cores, 1800 MHz, 4096 MB RAM and 768 MB GPU fail only
            // the frequency and GPU high bounds, so isHigh ends false, isMedium stays true and the
            // preset becomes MED_PRESET.
            if (info.cpuCount < CPU_HIGH) info.SetCriteria(false, null);
            if (info.cpuCount < CPU_MED) info.SetCriteria(false, false);
            if (info.cpuFreq < CPU_FREQ_HIGH) info.SetCriteria(false, null);
            if (info.cpuFreq < CPU_FREQ_MED) info.SetCriteria(false, false);
            if (info.memSize < MEM_HIGH) info.SetCriteria(false, null);
            if (info.memSize < MEM_MED) info.SetCriteria(false, false);
            if (info.gpuMemSize < GPU_MEM_HIGH) info.SetCriteria(false, null);
            if (info.gpuMemSize < GPU_MEM_MED) info.SetCriteria(false, false);

            int preset = HIGH_PRESET;
            if (info.isHigh)
            {
                preset = HIGH_PRESET;
            }
            else
            if (info.isMedium)
            {
                preset = MED_PRESET;
            }
            else
            {
                preset = LOW_PRESET;
            }

            // 3 matches VERY_HIGH_TEXTURE and is kept when GPU memory is 1536 MB or more. For 768
            // MB the first test fails and the second holds, giving MED_TEXTURE.
            int maxTextureLimit = 3;
            if (info.gpuMemSize < TEXTURE_MEM_MED)
            {
                maxTextureLimit = LOW_TEXTURE;
            }
            else
            if (info.gpuMemSize < TEXTURE_MEM_HIGH)
            {
                maxTextureLimit = MED_TEXTURE;
            }
            else
            if (info.gpuMemSize < TEXTURE_MEM_VHIGH)
            {
                maxTextureLimit = HIGH_TEXTURE;
            }

            // The stored limit runs opposite to the level: very high stores 0 and low stores 3, so
            // the 768 MB example stores 3 - 1 = 2. The earlier result variable is reused for this.
            result = 3 - maxTextureLimit;
            // Each value is both set and made the default. wasAutoDetectCorrect is then set to 1
            // so the check above makes later calls exit, and ApplyChanges(true) runs only after
            // all three parameters are in place.
            Game.Instance.CurrentGameSettings.OnParamChange("qualityPresetCorrect", preset.ToString(), false);
            Game.Instance.CurrentGameSettings.OverrideParamDefault("qualityPresetCorrect", preset.ToString());
            Game.Instance.CurrentGameSettings.OnParamChange("textureLimitCorrect", result.ToString(), false);
            Game.Instance.CurrentGameSettings.OverrideParamDefault("textureLimitCorrect", result.ToString());
            Game.Instance.CurrentGameSettings.OnParamChange("wasAutoDetectCorrect", "1", false);
            Game.Instance.CurrentGameSettings.ApplyChanges(true);
            return true;
        }

        struct SysInfo
        {
            public int gpuMemSize;
            public int cpuCount;
            public int memSize;
            public int cpuFreq;
            public int maxTextureSize;
            public string gpuDeviceVersion;
            public bool isHigh;
            public bool isMedium;

            public void Fill()
            {
                isHigh = true;
                isMedium = true;
                gpuMemSize = SystemInfo.graphicsMemorySize;
                cpuCount = SystemInfo.processorCount;
                memSize = SystemInfo.systemMemorySize;
                cpuFreq = SystemInfo.processorFrequency;
                maxTextureSize = SystemInfo.maxTextureSize;
                gpuDeviceVersion = SystemInfo.graphicsDeviceVersion;
            }

            /// <summary>
            /// Formats the hardware readings as one line; the two flags are not included.
            /// </summary>
            public override string ToString()
            {
                var result = string.Empty;
                result = "gpuMem: " + gpuMemSize + ", cpuCount: " + cpuCount + ", freq: " + cpuFreq + ", memSize: " + memSize + ", maxTextureSize: " + maxTextureSize + ", gpuDeviceVersion: " + gpuDeviceVersion;
                return result;
            }

            /// <summary>
            /// A null argument leaves that flag unchanged, so a caller can lower isHigh without
            /// touching isMedium.
            /// </summary>
            public void SetCriteria(bool? isHigh, bool? isMedium)
            {
                if (isHigh != null)
                    this.isHigh = (bool)isHigh;
                if (isMedium != null)
                    this.isMedium = (bool) isMedium;
            }
        }
    }
}
