// Stand-in for CnControls.SimpleJoystick (CN Controls on-screen stick); registers its two virtual axes while enabled. No touch here, so they stay at zero.
using UnityEngine;

namespace CnControls
{
    public class SimpleJoystick : MonoBehaviour
    {
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";

        private VirtualAxis _horizintalAxis;
        private VirtualAxis _verticalAxis;

        private void OnEnable()
        {
            _horizintalAxis = _horizintalAxis ?? new VirtualAxis(HorizontalAxisName);
            _verticalAxis = _verticalAxis ?? new VirtualAxis(VerticalAxisName);
            CnInputManager.RegisterVirtualAxis(_horizintalAxis);
            CnInputManager.RegisterVirtualAxis(_verticalAxis);
        }

        private void OnDisable()
        {
            _horizintalAxis.Value = 0f;
            _verticalAxis.Value = 0f;
            CnInputManager.UnregisterVirtualAxis(_horizintalAxis);
            CnInputManager.UnregisterVirtualAxis(_verticalAxis);
        }
    }
}
