namespace com.lordazo.shaqfu.CES.Components.Ai
{
	/// <summary>
	/// One move of the bullet-hell phase: go to line LineIndex, then wait Delay seconds, attacking
	/// after AttackDelay.
	/// </summary>
	public class AIBieberMovePattern
	{
		public int LineIndex;
		public float Delay;
		public float AttackDelay;
	}
}
