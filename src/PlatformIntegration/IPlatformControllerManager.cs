namespace PlatformIntegration
{
	/// <summary>
	/// The platform's controller services. A platform plugin manager provides it.
	/// </summary>
	public interface IPlatformControllerManager
	{
	}
}
