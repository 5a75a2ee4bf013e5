// Stand-in for UnityEngine.EventSystems.MoveDirection (Unity UI event system).
namespace UnityEngine.EventSystems
{
    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }
}
