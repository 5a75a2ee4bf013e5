namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Cancels an incoming attack while ModName is active on the target (always when empty): the
	/// attacker gets TargetModGroup and the target SelfModGroup.
	/// </summary>
	public struct RemoveAttackObject
	{
		public string ModName;
		public string TargetModGroup;
		public string SelfModGroup;
	}
}
