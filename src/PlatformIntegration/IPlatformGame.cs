namespace PlatformIntegration
{
	/// <summary>
	/// The platform's game services. A platform plugin manager provides it.
	/// </summary>
	public interface IPlatformGame
	{
	}
}
