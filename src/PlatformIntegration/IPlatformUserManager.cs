namespace PlatformIntegration
{
	/// <summary>
	/// The platform's user services. A platform plugin manager provides it.
	/// </summary>
	public interface IPlatformUserManager
	{
	}
}
