// Stand-in for UnityEngine.EventSystems.PointerEventData (Unity UI event system); the pointer's button and scroll.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public Vector2 scrollDelta { get; set; }
        public InputButton button { get; set; }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            scrollDelta = Vector2.zero;
            button = InputButton.Left;
        }
    }
}
