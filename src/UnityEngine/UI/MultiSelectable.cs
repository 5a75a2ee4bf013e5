using System.Collections.Generic;

namespace UnityEngine.UI
{
	/// <summary>
	/// Selectable that tints several graphics with its colours. Put beside another control on the
	/// same object, it makes that control's label and icons follow its state too.
	/// </summary>
	[AddComponentMenu("UI/Multi Selectable", 70)]
	public class MultiSelectable : SelectablePlus
	{
		[SerializeField]
		private List<Graphic> m_TargetGraphics = new List<Graphic>();

		protected MultiSelectable()
		{}

		protected override void DoStateTransition(SelectionState state, bool instant)
		{
			base.DoStateTransition(state, instant);

			if (!gameObject.activeInHierarchy)
				return;

			Color tintColor;
			switch (state)
			{
				case SelectionState.Normal:
					tintColor = colors.normalColor;
					break;
				case SelectionState.Highlighted:
					tintColor = colors.highlightedColor;
					break;
				case SelectionState.Pressed:
					tintColor = colors.pressedColor;
					break;
				case SelectionState.Selected:
					tintColor = colors.selectedColor;
					break;
				case SelectionState.Disabled:
					tintColor = colors.disabledColor;
					break;
				default:
					tintColor = Color.black;
					break;
			}

			foreach (var graphic in m_TargetGraphics)
			{
				if (null != graphic)
					graphic.CrossFadeColor(tintColor * colors.colorMultiplier, instant ? 0f : colors.fadeDuration, true, true);
			}
		}
	}
}
