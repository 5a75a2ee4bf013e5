/*
 * Drives a group of IAction children and reports progress through four events: Started and
 * Finished for the group, ActionStarted and ActionFinished for each child. StartAction subscribes
 * HandleActionFinished to each child before starting it. That handler unsubscribes, removes the
 * child from runningActions, and either starts the child at currentIndex or, in Concurrent mode,
 * finishes once runningActions is empty. Stop unsubscribes and stops only the children still in
 * runningActions.
 */
using System;
using System.Collections.Generic;

namespace com.lordazo.DRAROLOR.Utils.Actions.Flow
{
	/// <summary>
	/// Runs its child actions either one after another (Sequence) or all at once (Concurrent),
	/// and finishes when the last of them has finished. With no children it finishes inside
	/// Start. Once finished or stopped it can be started again.
	/// </summary>
	public class CombinedSequenceAction : IFlowAction
	{
		private readonly SequenceType sequenceType;
		private readonly List<IAction> actions = new List<IAction>();
		/// <summary>
		/// Children started but not yet reported finished; in Sequence mode it holds at most one.
		/// </summary>
		private readonly List<IAction> runningActions = new List<IAction>();
		private int currentIndex;

		public event EventHandler Started;
		public event EventHandler Finished;
		public event EventHandler<FlowEventArgs> ActionStarted;
		public event EventHandler<FlowEventArgs> ActionFinished;

		public CombinedSequenceAction(SequenceType pSequenceType)
		{
			sequenceType = pSequenceType;
		}

		public bool IsRunning { get; private set; }

		public void AddAction(IAction action)
		{
			actions.Add(action);
		}

		public void ResetAndClear()
		{
			Stop();
			actions.Clear();
		}

		public bool Start()
		{
			if (IsRunning)
			{
				return false;
			}

			IsRunning = true;
			if (Started != null)
			{
				Started(this, EventArgs.Empty);
			}

			if (actions.Count == 0)
			{
				Finish();
				return true;
			}

			if (sequenceType == SequenceType.Sequence)
			{
				currentIndex = 0;
				StartAction(actions[currentIndex]);
			}
			else
			{
				// Copied first, because a child may finish inside its own Start.
				IAction[] toStart = actions.ToArray();
				// All children are listed before any starts, so one that finishes synchronously
				// can't empty the list early: with two children, the first finishing inside Start
				// takes the count from 2 to 1, not 0.
				runningActions.AddRange(toStart);
				// A listener that calls Stop during this loop keeps the remaining children from
				// starting.
				for (int i = 0; i < toStart.Length && IsRunning; i++)
				{
					StartAction(toStart[i]);
				}
			}

			return true;
		}

		public void Stop()
		{
			if (!IsRunning)
			{
				return;
			}

			IsRunning = false;

			IAction[] toStop = runningActions.ToArray();
			runningActions.Clear();
			foreach (IAction action in toStop)
			{
				action.Finished -= HandleActionFinished;
				action.Stop();
			}
		}

		private void StartAction(IAction action)
		{
			if (sequenceType == SequenceType.Sequence)
			{
				runningActions.Add(action);
			}

			// Subscribed before Start so a child that finishes inside its own Start is still
			// heard.
			action.Finished += HandleActionFinished;

			if (ActionStarted != null)
			{
				ActionStarted(this, new FlowEventArgs(action));
			}

			action.Start();
		}

		private void HandleActionFinished(object sender, EventArgs e)
		{
			IAction action = (IAction)sender;
			action.Finished -= HandleActionFinished;
			runningActions.Remove(action);

			if (ActionFinished != null)
			{
				ActionFinished(this, new FlowEventArgs(action));
			}

			// An ActionFinished listener may have called Stop; then nothing more is started.
			if (!IsRunning)
			{
				return;
			}

			if (sequenceType == SequenceType.Sequence)
			{
				currentIndex++;
				if (currentIndex < actions.Count)
				{
					StartAction(actions[currentIndex]);
				}
				else
				{
					Finish();
				}
			}
			else if (runningActions.Count == 0)
			{
				Finish();
			}
		}

		private void Finish()
		{
			// Cleared before Finished fires, so a Finished listener can call Start again.
			IsRunning = false;
			if (Finished != null)
			{
				Finished(this, EventArgs.Empty);
			}
		}
	}
}
