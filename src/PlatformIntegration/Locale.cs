namespace PlatformIntegration
{
	/// <summary>
	/// System languages a platform can report.
	/// </summary>
	public enum Locale
	{
		EN
	}
}
