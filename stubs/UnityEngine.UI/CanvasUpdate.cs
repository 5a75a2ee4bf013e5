// Stand-in for UnityEngine.UI.CanvasUpdate and ICanvasElement (Unity UI); the rebuild stages of a canvas element.
namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4,
        MaxUpdateValue = 5
    }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void GraphicUpdateComplete();
        bool IsDestroyed();
    }
}
