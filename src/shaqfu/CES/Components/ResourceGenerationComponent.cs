namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// change applies the value as a change; set replaces the value.
	/// </summary>
	public enum ResourceGenerationType
	{
		change,
		set
	}

	/// <summary>
	/// Whether the filter list selects matching entries or leaves them out.
	/// </summary>
	public enum ResourceGenerationFilterType
	{
		include,
		exclude
	}
}
