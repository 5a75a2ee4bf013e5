using System;
using com.lordazo.DRAROLOR.RMS;
using UnityEngine;
using com.lordazo.DRAROLOR.RIS;

namespace com.lordazo.DRAROLOR.Core
{
    /// <summary>
    /// Abstract data object to represent a setting parameter
    /// </summary>
    public struct SettingsParam
    {
        public string name;
        public string value;
        public ParamTypes paramType;
        public string defaultValue;

        public SettingsParam(string pName, string pValue, ParamTypes pType, string pDefault)
        {
            name = pName;
            value = pValue;
            paramType = pType;
            defaultValue = pDefault;
        }

        /// <summary>
        /// Handles the string to type conversion of we give ya a string for the value.
        /// Gets called internally to deserialize the param types.
        /// </summary>
        /// <param name="pName"></param>
        /// <param name="pValue"></param>
        /// <param name="pType"></param>
        /// <param name="pDefault"></param>
        public SettingsParam(string pName, string pValue, string pType, string pDefault)
        {
            name = pName;
            value = pValue;
            // Any type string other than "Instant" becomes Slider, including null and
            // misspellings.
            paramType = (pType == "Instant" ? ParamTypes.Instant : ParamTypes.Slider);
            defaultValue = pDefault;
        }
    }

    /// <summary>
    /// Settings event args
    /// </summary>
    public class SettingsEventArgs : EventArgs
    {
        private SettingsEventArgs() {}
        public SettingsEventArgs(SettingsParam settingsParam)
        {
            SettingsParam = settingsParam;
        }

        public SettingsParam SettingsParam { get; private set; }
    }
}
