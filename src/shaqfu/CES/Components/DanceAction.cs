namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// One step of a dance: the input expected and the time on the dance clock when it is due.
	/// </summary>
	public class DanceAction
	{
		public float Timeline;
		public string InputOrder;
	}
}
