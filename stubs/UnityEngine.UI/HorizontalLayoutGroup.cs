// Stand-in for UnityEngine.UI.HorizontalLayoutGroup (Unity UI); places the active child rects side by side, spacing apart, aligned by childAlignment.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    public class HorizontalLayoutGroup : UIBehaviour
    {
        [SerializeField] private float m_Spacing = 0;
        [SerializeField] private TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        protected HorizontalLayoutGroup() { }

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

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set
            {
                if (m_ChildAlignment == value)
                    return;
                m_ChildAlignment = value;
                SetDirty();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            base.OnRectTransformDimensionsChange();
            SetDirty();
        }

        protected virtual void OnTransformChildrenChanged()
        {
            SetDirty();
        }

        protected void SetDirty()
        {
            if (!IsActive())
                return;
            SetLayout();
        }

        // Children keep their sizes; the row is placed in the group's rect by the alignment, each child anchored top-left.
        private void SetLayout()
        {
            var rect = transform as RectTransform;
            if (rect == null)
                return;

            float alongX = ((int)m_ChildAlignment % 3) * 0.5f;
            float alongY = ((int)m_ChildAlignment / 3) * 0.5f;

            float total = 0f;
            int count = 0;
            for (int i = 0; i < rect.childCount; i++)
            {
                var child = rect.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeInHierarchy)
                    continue;
                total += child.sizeDelta.x;
                count++;
            }
            if (count == 0)
                return;
            total += m_Spacing * (count - 1);

            float pos = (rect.rect.width - total) * alongX;
            for (int i = 0; i < rect.childCount; i++)
            {
                var child = rect.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeInHierarchy)
                    continue;

                Vector2 size = child.sizeDelta;
                float top = (rect.rect.height - size.y) * alongY;
                child.anchorMin = Vector2.up;
                child.anchorMax = Vector2.up;
                child.anchoredPosition = new Vector2(pos + size.x * child.pivot.x, -top - size.y * (1f - child.pivot.y));
                pos += size.x + m_Spacing;
            }
        }
    }
}
