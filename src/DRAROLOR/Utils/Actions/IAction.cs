/*
 * Contract for an action that reports whether it is running, can be started and stopped, and
 * raises Started and Finished events.
 */
using System;
namespace com.lordazo.DRAROLOR.Utils.Actions
{
	public interface IAction
	{
		event EventHandler Started;
		event EventHandler Finished;

		bool Start();
		void Stop();
		bool IsRunning { get; }
	}
}
