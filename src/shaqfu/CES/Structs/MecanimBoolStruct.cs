namespace com.lordazo.shaqfu.CES.Structs
{
	/// <summary>
	/// A queued animator bool together with the caller that set it, so only that caller can turn
	/// it off again.
	/// </summary>
	public struct MecanimBoolStruct
	{
		public string BoolParam;
		public string WhoOwner;
		public bool Value;
	}
}
