// Stand-in for CnControls.CnInputManager (CN Controls on-screen pad); merges the registered virtual axes and buttons with Unity's Input, as the asset does.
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
        private readonly Dictionary<string, List<VirtualButton>> _virtualButtonsDictionary = new Dictionary<string, List<VirtualButton>>();

        private CnInputManager() { }

        public static float GetAxis(string axisName)
        {
            return GetAxis(axisName, false);
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName, true);
        }

        // Unity's axis wins when it is not zero; otherwise the first virtual axis that is not zero.
        private static float GetAxis(string axisName, bool isRaw)
        {
            float axisValue = isRaw ? Input.GetAxisRaw(axisName) : Input.GetAxis(axisName);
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
            if (Input.GetButton(buttonName))
                return true;
            List<VirtualButton> list;
            if (Instance._virtualButtonsDictionary.TryGetValue(buttonName, out list))
                foreach (var button in list)
                    if (button.IsPressed) return true;
            return false;
        }

        public static bool GetButtonDown(string buttonName)
        {
            if (Input.GetButtonDown(buttonName))
                return true;
            List<VirtualButton> list;
            if (Instance._virtualButtonsDictionary.TryGetValue(buttonName, out list))
                foreach (var button in list)
                    if (button.GetButtonDown) return true;
            return false;
        }

        public static bool GetButtonUp(string buttonName)
        {
            if (Input.GetButtonUp(buttonName))
                return true;
            List<VirtualButton> list;
            if (Instance._virtualButtonsDictionary.TryGetValue(buttonName, out list))
                foreach (var button in list)
                    if (button.GetButtonUp) return true;
            return false;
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

        public static void RegisterVirtualButton(VirtualButton virtualButton)
        {
            List<VirtualButton> list;
            if (!Instance._virtualButtonsDictionary.TryGetValue(virtualButton.Name, out list))
                Instance._virtualButtonsDictionary[virtualButton.Name] = list = new List<VirtualButton>();
            list.Add(virtualButton);
        }

        public static void UnregisterVirtualButton(VirtualButton virtualButton)
        {
            List<VirtualButton> list;
            if (Instance._virtualButtonsDictionary.TryGetValue(virtualButton.Name, out list))
                list.Remove(virtualButton);
        }
    }
}
