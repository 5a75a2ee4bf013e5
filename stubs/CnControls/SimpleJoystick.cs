// Stand-in for CnControls.SimpleJoystick (CN Controls on-screen stick); registers its two virtual axes while enabled. No touch here, so nothing moves them unless fed.
using UnityEngine;

namespace CnControls
{
    public class SimpleJoystick : MonoBehaviour
    {
        public float MovementRange = 50f;
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";

        private VirtualAxis _horizintalAxis;
        private VirtualAxis _verticalAxis;

        // Sets the stick deflection (-1..1 on each axis), as a drag on the pad would.
        public void SetValue(Vector2 value)
        {
            if (_horizintalAxis == null) return;
            _horizintalAxis.Value = Mathf.Clamp(value.x, -1f, 1f);
            _verticalAxis.Value = Mathf.Clamp(value.y, -1f, 1f);
        }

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
