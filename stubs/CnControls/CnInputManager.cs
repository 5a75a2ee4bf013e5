// Stand-in for CnControls.CnInputManager (CN Controls on-screen pad); merges the registered virtual axes with Unity's Input, as the asset does; buttons are Unity's Input alone, as no virtual button is made.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public class CnInputManager
    {
        private static CnInputManager _instance;

        private static CnInputManager Instance
        {
            get { return _instance ?? (_instance = new CnInputManager()); }
        }

        private readonly Dictionary<string, List<VirtualAxis>> _virtualAxisDictionary = new Dictionary<string, List<VirtualAxis>>();

        private CnInputManager() { }

        // Unity's axis wins when it is not zero; otherwise the first virtual axis that is not zero.
        public static float GetAxis(string axisName)
        {
            float axisValue = Input.GetAxis(axisName);
            if (!Mathf.Approximately(axisValue, 0f))
                return axisValue;

            List<VirtualAxis> list;
            if (Instance._virtualAxisDictionary.TryGetValue(axisName, out list))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    float value = list[i].Value;
                    if (!Mathf.Approximately(value, 0f))
                        return value;
                }
            }
            return 0f;
        }

        public static bool GetButton(string buttonName)
        {
            return Input.GetButton(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return Input.GetButtonDown(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return Input.GetButtonUp(buttonName);
        }

        public static void RegisterVirtualAxis(VirtualAxis virtualAxis)
        {
            List<VirtualAxis> list;
            if (!Instance._virtualAxisDictionary.TryGetValue(virtualAxis.Name, out list))
                Instance._virtualAxisDictionary[virtualAxis.Name] = list = new List<VirtualAxis>();
            list.Add(virtualAxis);
        }

        public static void UnregisterVirtualAxis(VirtualAxis virtualAxis)
        {
            List<VirtualAxis> list;
            if (Instance._virtualAxisDictionary.TryGetValue(virtualAxis.Name, out list))
                list.Remove(virtualAxis);
        }
    }
}
