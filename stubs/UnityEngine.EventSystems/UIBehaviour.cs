// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI); the MonoBehaviour base of the UI components with their overridable engine messages.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }

        protected virtual void OnCanvasGroupChanged() { }

        // True once the component has been destroyed (Unity's null test).
        public bool IsDestroyed()
        {
            return this == null;
        }
    }
}
