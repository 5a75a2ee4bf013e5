using System.Collections.Generic;

namespace com.lordazo.shaqfu.Managers
{
	/// <summary>
	/// One scale per difficulty (0 easy, 1 normal, 2 hard); a difficulty without a scale reads
	/// as 1.
	/// </summary>
	public class DifficultyScales
	{
		private readonly Dictionary<int, float> scales = new Dictionary<int, float>();

		/// <summary>
		/// Setting a difficulty again replaces its scale.
		/// </summary>
		public void AddScale(int difficulty, float scale)
		{
			scales[difficulty] = scale;
		}

		public float GetScale(int difficulty)
		{
			float scale;
			return scales.TryGetValue(difficulty, out scale) ? scale : 1f;
		}
	}
}
