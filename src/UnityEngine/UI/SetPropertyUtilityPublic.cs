namespace UnityEngine.UI
{
	/// <summary>
	/// Public copy of the UI's internal property helper: stores a new value and tells whether it
	/// changed, so a setter refreshes the visuals only on a real change.
	/// </summary>
	public static class SetPropertyUtilityPublic
	{
		public static bool SetClass<T>(ref T currentValue, T newValue) where T : class
		{
			if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
				return false;

			currentValue = newValue;
			return true;
		}
	}
}
