namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A mod group applied while the energy ("energy" type) or health ("hp" type) percentage is
	/// within its bounds (both included), and removed when it leaves them.
	/// </summary>
	public class AutoSpellObject
	{
		public const string TYPE_ENERGY = "energy";
		public const string TYPE_HP = "hp";

		public string type;
		public string modGroup;
		public float minEnergy;
		public float maxEnergy;
		public float minHealth;
		public float maxHealth;

		public bool IsEnergySpell()
		{
			return type == TYPE_ENERGY;
		}

		public bool IsHpSpell()
		{
			return type == TYPE_HP;
		}
	}
}
