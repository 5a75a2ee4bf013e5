namespace Events
{
	/// <summary>
	/// Global events that any object can listen for or dispatch.
	/// </summary>
	public enum gEvents
	{
		OnPlatformStorageLoaded,
		OnPlatformPluginsInitilized
	}
}
