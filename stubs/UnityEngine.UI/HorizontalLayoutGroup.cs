// Stand-in for UnityEngine.UI.HorizontalLayoutGroup (Unity UI); places the active child rects side by side, spacing apart, from the top-left.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class HorizontalLayoutGroup : UIBehaviour
    {
        [SerializeField] private float m_Spacing = 0;

        public float spacing
        {
            get { return m_Spacing; }
            set
            {
                if (m_Spacing == value)
                    return;
                m_Spacing = value;
                SetDirty();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected void SetDirty()
        {
            if (!IsActive())
                return;
            SetLayout();
        }

        // Children keep their sizes; the row starts at the group's top-left corner, each child anchored top-left.
        private void SetLayout()
        {
            var rect = transform as RectTransform;
            if (rect == null)
                return;

            float pos = 0f;
            for (int i = 0; i < rect.childCount; i++)
            {
                var child = rect.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeInHierarchy)
                    continue;

                Vector2 size = child.sizeDelta;
                child.anchorMin = Vector2.up;
                child.anchorMax = Vector2.up;
                child.anchoredPosition = new Vector2(pos + size.x * child.pivot.x, -size.y * (1f - child.pivot.y));
                pos += size.x + m_Spacing;
            }
        }
    }
}
