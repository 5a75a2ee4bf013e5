namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A pending resource generation: the group of ResourceGenerationComponent.groupDictionary to
	/// run ("death", "onHit", "attack"), and an optional type that the group's filters test (for
	/// example the attack type).
	/// </summary>
	public struct ResourceDirtyFlag
	{
		public string GroupKey;
		public string TypeParam;

		public ResourceDirtyFlag(string groupKey, string typeParam = null)
		{
			GroupKey = groupKey;
			TypeParam = typeParam;
		}
	}
}
