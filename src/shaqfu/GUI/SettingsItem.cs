using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace com.lordazo.shaqfu.GUI
{
	/// <summary>
	/// Settings entry drawn by swapping label colour, outline and selector rather than using a
	/// Selectable transition.
	/// </summary>
	public class SettingsItem : UIBehaviour,
		IPointerEnterHandler,
		IPointerExitHandler,
		ISelectHandler,
		IDeselectHandler
	{
		[Tooltip("Can the Selectable be interacted with?")]
		[SerializeField]
		private bool m_Interactable = true;
		
		public Text Label;

        public Color normalColor;
        public Color hoverColor;

		public Outline LabelOutline;

        public Image Selector;

		private SelectionState m_CurrentSelectionState;
		private bool m_GroupsAllowInteraction = true;
		private bool isPointerInside { get; set;}
		private bool hasSelection { get; set;}

        readonly System.Collections.Generic.List<CanvasGroup> m_CanvasGroupCache = new System.Collections.Generic.List<CanvasGroup>();

        /// <summary>
        /// A remembered selection shows as Highlighted, not Selected, when re-enabled, and the
        /// change is applied without transition.
        /// </summary>
        public void OnEnable()
        {
            var state = SelectionState.Normal;
			if(hasSelection)
			{
				state = SelectionState.Highlighted;
			}
            m_CurrentSelectionState = state;
			InternalEvaluateAndTransitionToSelectionState(true);
        }

        void OnSetProperty()
        {
			InternalEvaluateAndTransitionToSelectionState(false);
        }

		public void OnDisable()
		{
			isPointerInside = false;
			hasSelection = false;
			// Calls OnDeselect on every deselect handler on this object, including this one, with
			// null event data.
			var selectHandlers = base.gameObject.GetComponents<IDeselectHandler>();
			foreach(var selectHandler in selectHandlers)
			{
				selectHandler.OnDeselect(null);
			}
		}

		protected override void OnCanvasGroupChanged()
		{
			// figure out if parent groups allow interaction
			// if no interaction is blocked then we assume it is true
			bool shouldBeGroupAllowInteraction = true;
			Transform t = transform;
			// Walks up the parents until a group blocks interaction or one ignores its parents;
			// the cache list is reused to avoid allocations.
			while (t != null)
			{
				t.GetComponents(m_CanvasGroupCache);
				bool shouldBreak = false;
				for (int i = 0; i < m_CanvasGroupCache.Count; i++)
				{
					// if the parent group does not allow interaction
					// we need to break
					if (!m_CanvasGroupCache[i].interactable)
					{
						shouldBeGroupAllowInteraction = false;
						shouldBreak = true;

					}
					// if this is a 'fresh' group, then break
					// as we should not consider parents
					if (m_CanvasGroupCache[i].ignoreParentGroups)
						shouldBreak = true;
				}
				if (shouldBreak)
					break;
				t = t.parent;
			}

			// The visuals are refreshed only when the result changes.
			if (shouldBeGroupAllowInteraction != m_GroupsAllowInteraction)
			{
				m_GroupsAllowInteraction = shouldBeGroupAllowInteraction;
				OnSetProperty();
			}
		}
		
		/// <summary>
		/// Is the item currently interactable.
		/// </summary>
		/// <remarks>
		/// The item is interactable if it is set interactable and all of its parent canvas groups allow interaction.
		/// </remarks>
		/// <returns>
		/// Whether the item is interactable.
		/// </returns>
		public bool IsInteractable()
		{
			return m_GroupsAllowInteraction && m_Interactable;
		}
	
		protected enum SelectionState
		{
			Normal,
			Highlighted,
			Selected,
            Disabled
		}

        /// <summary>
        /// Selection outranks pointer hover: a selected item stays Selected when the pointer
        /// leaves.
        /// </summary>
        protected void UpdateSelectionState(BaseEventData eventData)
        {
            // Selection tracking
            m_CurrentSelectionState = SelectionState.Normal;
            if (hasSelection)
            {
                m_CurrentSelectionState = SelectionState.Selected;
            }
            else if (isPointerInside)
            {
                m_CurrentSelectionState = SelectionState.Highlighted;
            }
        }

        private void EvaluateAndTransitionToSelectionState(BaseEventData eventData)
        {
            // Events arriving while inactive change the stored flags but not the visuals; OnEnable
            // reapplies them.
            if (!IsActive())
            	return;
            
            UpdateSelectionState(eventData);
            InternalEvaluateAndTransitionToSelectionState(false);
        }

		/// <summary>
		/// Evaluate current state and transition to the matching visual state.
		/// </summary>
		private void InternalEvaluateAndTransitionToSelectionState(bool instant)
		{
			var state = m_CurrentSelectionState;

            // A non-interactable item always looks Disabled, whatever its selection.
            if (IsActive() && !IsInteractable())
            {
                state = SelectionState.Disabled;
            }

            switch (state)
            {
                case SelectionState.Normal:
                    Label.color = normalColor;
                    LabelOutline.enabled = false;
                    Selector.enabled = false;
                    break;
                case SelectionState.Highlighted:
                    Label.color = hoverColor;
                    LabelOutline.enabled = true;
                    Selector.enabled = false;
                    break;
                case SelectionState.Selected:
                    Label.color = hoverColor;
                    LabelOutline.enabled = false;
                    Selector.enabled = true;
                    break;
                case SelectionState.Disabled:
                    // Disabled looks the same as Normal.
                    Label.color = normalColor;
                    LabelOutline.enabled = false;
                    Selector.enabled = false;
                    break;
                default:
                    break;
            }
        }

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			isPointerInside = true;
			EvaluateAndTransitionToSelectionState(eventData);
		}
		
		public virtual void OnPointerExit(PointerEventData eventData)
		{
			isPointerInside = false;
			EvaluateAndTransitionToSelectionState(eventData);
		}
		
		/// <summary>
		/// Set selection and transition to appropriate state.
		/// This is primarily used when selecting/deselecting selectables via the EventSystem.
		/// </summary>
		public virtual void OnSelect(BaseEventData eventData)
		{
			hasSelection = true;
			EvaluateAndTransitionToSelectionState(eventData);
		}
		
		/// <summary>
		/// Allow for keyboard / controller specific deselection. (Here for consistency).
		/// </summary>
		/// <param name="eventData"> </param>
		public virtual void OnDeselect(BaseEventData eventData)
		{
			hasSelection = false;
			EvaluateAndTransitionToSelectionState(eventData);
		}
	}
}
