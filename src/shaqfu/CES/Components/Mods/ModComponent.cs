using System.Collections.Generic;

using UnityEngine;

using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.shaqfu.CES.Structs;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Utils.Collections;

namespace com.lordazo.shaqfu.CES.Components.Mods
{
	/// <summary>
	/// The mods of an entity, queued by stage: delayed (held back by time or StartAfter), waiting
	/// (to be applied by ModSystem), current (running), for-remove (expired or removed, effects
	/// still to be undone), and finished and interrupted (this frame's endings, cleared by
	/// ModSystem at the start of its next pass). The queues are reference lists, so a copy of the
	/// component taken from the list shares them; the other members must be written back with
	/// SetElement.
	/// </summary>
	public struct ModComponent : IDefaultValueComponent
	{
		/// <summary>
		/// Lazily made by GetManaPool; null while the entity has never used a resource.
		/// </summary>
		public ManaPool manaPool;

		public bool isCreated
		{
			get; set;
		}

		public ReuseList<DelayedModWrapper> DelayedModifiers
		{
			get; set;
		}

		public ReuseList<ModStruct> WaitingModifiers
		{
			get; set;
		}

		public ReuseList<ModStruct> CurrentModifiers
		{
			get; set;
		}

		public ReuseList<ModStruct> ForRemoveList
		{
			get; set;
		}

		public ReuseList<ModStruct> FinishedModifiers
		{
			get; set;
		}

		public ReuseList<ModStruct> InterruptedModifiers
		{
			get; set;
		}

		/// <summary>
		/// Sounds started by current mods, by mod name, so they can be stopped with their mod.
		/// </summary>
		public ReuseList<ModSoundStruct> Sounds
		{
			get; set;
		}

		/// <summary>
		/// Mod name to resist; null until the first resist is added.
		/// </summary>
		public Dictionary<string, ModResist> ResistDictionary
		{
			get; set;
		}

		/// <summary>
		/// The mod that last set the animator speed; only it resets the speed when removed.
		/// </summary>
		public IMod AnimatorSpeedMod
		{
			get; set;
		}

		/// <summary>
		/// Lists are allocated only on first call, later calls just clear indexes, so stored lists
		/// keep their capacity.
		/// </summary>
		public void ApplyDefault(int entityIndex = -1)
		{
			DelayedModifiers = ResetList(DelayedModifiers);
			WaitingModifiers = ResetList(WaitingModifiers);
			CurrentModifiers = ResetList(CurrentModifiers);
			ForRemoveList = ResetList(ForRemoveList);
			FinishedModifiers = ResetList(FinishedModifiers);
			InterruptedModifiers = ResetList(InterruptedModifiers);
			Sounds = ResetList(Sounds);
			AnimatorSpeedMod = null;
			isCreated = true;
		}

		private static ReuseList<T> ResetList<T>(ReuseList<T> list)
		{
			if (list == null)
			{
				return new ReuseList<T>(8, 8);
			}
			list.ClearIndexes();
			return list;
		}

		public ManaPool GetManaPool()
		{
			if (manaPool == null)
			{
				manaPool = new ManaPool();
			}
			return manaPool;
		}

		#region Queries

		private static int FindByName(ReuseList<ModStruct> list, string modName)
		{
			for (int i = 0; i < list.Total; i++)
			{
				if (list.InnerList[i].mod.Name == modName)
				{
					return i;
				}
			}
			return -1;
		}

		private int FindCurrentByType(string modType)
		{
			for (int i = 0; i < CurrentModifiers.Total; i++)
			{
				if (CurrentModifiers.InnerList[i].mod.ModType == modType)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Index of the current mod with this name, or -1.
		/// </summary>
		public int IsActiveAndGetIndex(string modName)
		{
			return FindByName(CurrentModifiers, modName);
		}

		public bool IsActive(string modName)
		{
			return IsActiveAndGetIndex(modName) >= 0;
		}

		public bool IsActiveByType(string modType)
		{
			return FindCurrentByType(modType) >= 0;
		}

		/// <summary>
		/// The first current mod of this type, or null.
		/// </summary>
		public IMod GetModeByType(string modType)
		{
			int i = FindCurrentByType(modType);
			return i >= 0 ? CurrentModifiers.InnerList[i].mod : null;
		}

		public bool IsAnyActive()
		{
			return CurrentModifiers.Total > 0;
		}

		public int IsWaitingAndGetIndex(string modName)
		{
			return FindByName(WaitingModifiers, modName);
		}

		public bool IsWaiting(string modName)
		{
			return IsWaitingAndGetIndex(modName) >= 0;
		}

		public bool IsDelayed(string modName)
		{
			for (int i = 0; i < DelayedModifiers.Total; i++)
			{
				if (DelayedModifiers.InnerList[i].DelayedMod.Name == modName)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Index in FinishedModifiers of a mod with this name that ended this frame, or -1.
		/// </summary>
		public int IsFinishedAndGetIndex(string modName)
		{
			return FindByName(FinishedModifiers, modName);
		}

		/// <summary>
		/// Index in InterruptedModifiers of a mod with this name that was cut short this frame,
		/// or -1.
		/// </summary>
		public int IsInterruptedAndGetIndex(string modName)
		{
			return FindByName(InterruptedModifiers, modName);
		}

		public bool IsInterrupted(string modName)
		{
			return IsInterruptedAndGetIndex(modName) >= 0;
		}

		/// <summary>
		/// True when no queue holds anything, so ModSystem has nothing to do for the entity.
		/// Finished and interrupted entries count, so they are cleared on the next pass.
		/// </summary>
		public bool IsEmpty()
		{
			return DelayedModifiers.Total <= 0 && WaitingModifiers.Total <= 0 && CurrentModifiers.Total <= 0
				&& ForRemoveList.Total <= 0 && FinishedModifiers.Total <= 0 && InterruptedModifiers.Total <= 0;
		}

		/// <summary>
		/// ModHelper.IsAttackBlocked for this component, for example IsAttackBlocked("Attack")
		/// ignores a running attack.
		/// </summary>
		public bool IsAttackBlocked(params string[] ignoreMods)
		{
			return ModHelper.IsAttackBlocked(this, ignoreMods);
		}

		#endregion

		#region Adding and removing

		/// <summary>
		/// Queues the mod for ModSystem to apply. floatValue, rotateTarget and vector are kept with
		/// this instance (its float value, facing and target point); a floatValue of 0 keeps the
		/// float value of the mod's config.
		/// </summary>
		public void AddModifier(IMod mod, float floatValue = 0f, string rotateTarget = null, Vector3 vector = default(Vector3))
		{
			int i = WaitingModifiers.AddNewIndex();
			WaitingModifiers.InnerList[i] = new ModStruct
			{
				mod = mod,
				FloatValueCopy = FloatValueOf(mod, floatValue),
				RotateTargetCopy = rotateTarget,
				VectorCopy = vector
			};
		}

		/// <summary>
		/// Like AddModifier, but a mod that its own config holds back (StartTimer, StartAfter)
		/// waits for them: it starts after StartTimer seconds and only once the StartAfter mod is
		/// gone.
		/// </summary>
		public void AddModifierAuto(IMod mod, float floatValue = 0f, string rotateTarget = null, Vector3 vector = default(Vector3))
		{
			if (mod.IsDelayed())
			{
				int i = DelayedModifiers.AddNewIndex();
				DelayedModifiers.InnerList[i] = new DelayedModWrapper
				{
					Time = mod.StartTimer,
					DelayedMod = mod,
					StartAfter = mod.StartAfter,
					rotateTargetCopy = rotateTarget,
					floatValueCopy = FloatValueOf(mod, floatValue),
					vectorCopy = vector
				};
				return;
			}
			AddModifier(mod, floatValue, rotateTarget, vector);
		}

		private static float FloatValueOf(IMod mod, float floatValue)
		{
			return floatValue != 0f ? floatValue : mod.GetConfigFloatValue();
		}

		/// <summary>
		/// Ends the current mod with this name: it moves to the for-remove list, and ModSystem
		/// undoes its effects and reports it as finished. With isInterrupted it is also reported
		/// as interrupted on this frame. Waiting and delayed mods are left alone.
		/// </summary>
		public void RemoveModifier(string modName, bool isInterrupted = false)
		{
			int i = IsActiveAndGetIndex(modName);
			if (i < 0)
			{
				return;
			}
			if (isInterrupted)
			{
				CopyToInterrupted(modName, null);
			}
			CopyFromCurrentToRemove(i);
			CurrentModifiers.RemoveIndexAt(i);
		}

		/// <summary>
		/// Drops every delayed mod with this name, so it never starts.
		/// </summary>
		public void RemoveDelayedMod(string modName)
		{
			for (int i = DelayedModifiers.Total - 1; i >= 0; i--)
			{
				if (DelayedModifiers.InnerList[i].DelayedMod.Name == modName)
				{
					DelayedModifiers.RemoveIndexAt(i);
				}
			}
		}

		/// <summary>
		/// Ends every current mod (ModSystem undoes their effects) and drops all waiting and
		/// delayed mods, except those of keepType: for example Clear("Finisher") keeps the
		/// finishing mod of a dying actor.
		/// </summary>
		public void Clear(string keepType = null)
		{
			for (int i = CurrentModifiers.Total - 1; i >= 0; i--)
			{
				if (keepType != null && CurrentModifiers.InnerList[i].mod.ModType == keepType)
				{
					continue;
				}
				CopyFromCurrentToRemove(i);
				CurrentModifiers.RemoveIndexAt(i);
			}
			for (int i = WaitingModifiers.Total - 1; i >= 0; i--)
			{
				if (keepType != null && WaitingModifiers.InnerList[i].mod.ModType == keepType)
				{
					continue;
				}
				WaitingModifiers.RemoveIndexAt(i);
			}
			for (int i = DelayedModifiers.Total - 1; i >= 0; i--)
			{
				if (keepType != null && DelayedModifiers.InnerList[i].DelayedMod.ModType == keepType)
				{
					continue;
				}
				DelayedModifiers.RemoveIndexAt(i);
			}
		}

		#endregion

		#region Moves between queues

		/// <summary>
		/// Copies delayed entry i to the waiting list; the caller removes the delayed entry.
		/// </summary>
		public void CopyFromDelayed(int index)
		{
			DelayedModWrapper delayed = DelayedModifiers.InnerList[index];
			int i = WaitingModifiers.AddNewIndex();
			WaitingModifiers.InnerList[i] = new ModStruct
			{
				mod = delayed.DelayedMod,
				FloatValueCopy = delayed.floatValueCopy,
				RotateTargetCopy = delayed.rotateTargetCopy,
				VectorCopy = delayed.vectorCopy
			};
		}

		/// <summary>
		/// Copies waiting entry index into current slot currentIndex, or into a new slot when
		/// currentIndex is negative, and returns the slot used.
		/// </summary>
		public int CopyFromWaitingToCurrent(int index, int currentIndex)
		{
			if (currentIndex < 0)
			{
				currentIndex = CurrentModifiers.AddNewIndex();
			}
			CurrentModifiers.InnerList[currentIndex] = WaitingModifiers.InnerList[index];
			return currentIndex;
		}

		/// <summary>
		/// Copies current entry index to the for-remove list; the caller removes the current entry.
		/// </summary>
		public void CopyFromCurrentToRemove(int index)
		{
			int i = ForRemoveList.AddNewIndex();
			ForRemoveList.InnerList[i] = CurrentModifiers.InnerList[index];
		}

		/// <summary>
		/// Copies for-remove entry index to the finished list; the caller removes the entry.
		/// </summary>
		public void CopyFromRemoveToFinished(int index)
		{
			int i = FinishedModifiers.AddNewIndex();
			FinishedModifiers.InnerList[i] = ForRemoveList.InnerList[index];
		}

		/// <summary>
		/// Copies current entry index to the finished list and returns its index there; the caller
		/// removes the current entry.
		/// </summary>
		public int CopyFromCurrentToFinished(int index)
		{
			int i = FinishedModifiers.AddNewIndex();
			FinishedModifiers.InnerList[i] = CurrentModifiers.InnerList[index];
			return i;
		}

		/// <summary>
		/// Records the current mod with this name as interrupted by the mod interruptedBy (null
		/// when it was removed directly).
		/// </summary>
		public void CopyToInterrupted(string modName, string interruptedBy)
		{
			int index = IsActiveAndGetIndex(modName);
			if (index < 0)
			{
				return;
			}
			int i = InterruptedModifiers.AddNewIndex();
			InterruptedModifiers.InnerList[i] = CurrentModifiers.InnerList[index];
			InterruptedModifiers.InnerList[i].InterruptedBy = interruptedBy;
		}

		#endregion

		#region Sounds and resists

		/// <summary>
		/// Stops and forgets every sound that the named mod started.
		/// </summary>
		public void StopSounds(string modName)
		{
			for (int i = Sounds.Total - 1; i >= 0; i--)
			{
				if (Sounds.InnerList[i].modName != modName)
				{
					continue;
				}
				AudioManager.Instance.StopSound(Sounds.InnerList[i].SoundId);
				Sounds.RemoveIndexAt(i);
			}
		}

		/// <summary>
		/// Raises the chance to resist the named mod; resists from several mods add up.
		/// </summary>
		public void AddResist(string modName, float chance)
		{
			if (ResistDictionary == null)
			{
				ResistDictionary = new Dictionary<string, ModResist>();
			}
			ModResist resist;
			if (ResistDictionary.TryGetValue(modName, out resist))
			{
				resist.Chance += chance;
			}
			else
			{
				resist = new ModResist { Name = modName, Chance = chance };
			}
			ResistDictionary[modName] = resist;
		}

		/// <summary>
		/// Takes back a chance given by AddResist; the resist is gone once nothing is left of it.
		/// </summary>
		public void RemoveResist(string modName, float chance)
		{
			ModResist resist;
			if (ResistDictionary == null || !ResistDictionary.TryGetValue(modName, out resist))
			{
				return;
			}
			resist.Chance -= chance;
			if (resist.Chance <= 0f || Mathf.Approximately(resist.Chance, 0f))
			{
				ResistDictionary.Remove(modName);
			}
			else
			{
				ResistDictionary[modName] = resist;
			}
		}

		#endregion
	}
}
