/*
 * Stats contract: add to a named stat (by 1 unless given), request current stats, and run a
 * LateUpdate step.
 */
namespace com.lordazo.shaqfu.SystemManagers
{
	public interface IStatsApi
	{
		void LateUpdate();
		
		void UpdateStat( string name, int incrementValue = 1 );
		void RequestCurrentStats();
	}
}
