using com.lordazo.DRAROLOR.CES.Core;

namespace com.lordazo.shaqfu.CES.Core
{
	/// <summary>
	/// Entity world factory of a play session. SessionGameMode hands it to the EntityWorld, which
	/// binds it to itself; entity creation and the system hooks are those of EWFactory.
	/// </summary>
	public class SessionEWFactory : EWFactory
	{
		public SessionEWFactory()
		{
		}
	}
}
