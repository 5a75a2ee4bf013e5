namespace PlatformIntegration
{
	/// <summary>
	/// The platform's save storage. A platform plugin manager provides it.
	/// </summary>
	public interface IPlatformStorageManager
	{
	}
}
