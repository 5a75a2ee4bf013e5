using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.DRAROLOR.CES.Components
{
	/// <summary>
	/// A component that builds part of its data from the named parameter groups of its entry.
	/// </summary>
	public interface IParamGroupComponent
	{
		void SetupParamGroups(ParametersGroupSL[] paramGroups);
	}
}
