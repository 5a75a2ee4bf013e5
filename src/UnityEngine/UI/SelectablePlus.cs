namespace UnityEngine.UI
{
	/// <summary>
	/// Base of the project's own selectable controls (ButtonPlus, KeyBinder, Switcher, ...). It is
	/// the UI Selectable with its full state set (Normal, Highlighted, Pressed, Selected, Disabled),
	/// the state transition, navigation and interactable handling that those controls build on.
	/// </summary>
	public class SelectablePlus : Selectable
	{
		protected SelectablePlus()
		{}
	}
}
