using com.lordazo.shaqfu.Model;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// The shouts of the active zone (Exclamation, null: none) and the time to the next try.
	/// </summary>
	public struct ExclamationComponent
	{
		public ExclamationData Exclamation { get; set; }
		public float Timer { get; set; }

		public void Setup(ExclamationData exclamation)
		{
			Exclamation = exclamation;
			Timer = (exclamation != null) ? UnityEngine.Random.Range(exclamation.minTime, exclamation.maxTime) : 0f;
		}
	}
}
