namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Marks an entity whose animation events switch child objects on and off.
	/// </summary>
	public struct AnimatorProxyComponent
	{
	}
}
