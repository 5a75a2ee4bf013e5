/*
 * Base for systems that pick entities by component bitmasks: the typed constructor builds a
 * required mask, ExcludeTypes builds an exclusion mask, and Interests needs every required bit and
 * no excluded bit. Process runs PreProcess, then Begin, ProcessEntities and End when
 * CheckProcessing allows it, and finally PostProcess. PreProcess updates CachedEntities from the
 * world's recache lists once per cycle, guarded by IsCached. Enable and Disable fire their hooks
 * only when the state actually changes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.CES.Managers;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.Utils.Collections;

namespace com.lordazo.DRAROLOR.CES.Systems
{
	public class EntitySystem : IEntitySystem
	{
		/// <summary>
		/// Fixed capacity of cachedIndexes; PreProcess copies every cached entity into it.
		/// </summary>
		protected const int max = 4096;
		protected int cachedTotal = 0;
		protected int[] cachedIndexes = new int[max];
		protected EntityWorld entityWorld;
		
		public EntitySystem()
		{
			// The parameterless form leaves Types null and ExcludeSystemBitMask unset until
			// ExcludeTypes is called.
			SystemBitMask = new BitArrayMask(ComponentsBitManager.TotalBytesCount);
			Types = null;
		}
		
		public EntitySystem(params Type[] types)
			: this()
		{
			Types = types.ToList();
			BitMask[] bitMasks = new BitMask[Types.Count];
			
			int i = 0;
			foreach (Type type in Types)
			{
				bitMasks[i] = ComponentsBitManager.GetBitMaskFor(type);
				i++;
			}

			SystemBitMask = new BitArrayMask(ComponentsBitManager.TotalBytesCount, bitMasks);
			// Typed systems run only in the PLAY state by default.
			ExecuteOnStates = PlayStateTypes.PLAY;
		}
		
		public PlayStateTypes ExecuteOnStates { get; set; }
		public PlayStateTypes DontExecuteOnStates { get; set; }
		public bool AlwaysEnabled { get; set; }
		public virtual bool IsCached { get; set; }
		
		public List<int> CachedEntities { get; set; }
		
		public void ExcludeTypes(params Type[] types)
		{
			// Overwrites Types with the excluded list, so afterwards Types names the excluded
			// types.
			Types = types.ToList();
			BitMask[] bitMasks = new BitMask[Types.Count];
			
			int i = 0;
			foreach (Type type in Types)
			{
				bitMasks[i] = ComponentsBitManager.GetBitMaskFor(type);
				i++;
			}
			
			ExcludeSystemBitMask = new BitArrayMask(ComponentsBitManager.TotalBytesCount, bitMasks);
		}

		public int ActiveEntitiesCount
		{
			// Counts the world's entity masks, not this system's matches; the base ProcessEntities
			// ignores this argument.
			get { return entityWorld.EntitiesBitMask.Count; }
		}

		public EntityWorld EntityWorldInstance 
		{ 
			get { return entityWorld; }
			protected internal set { entityWorld = value; }
		}
		
		public bool IsEnabled { get; set; }

		internal BitArrayMask SystemBitMask{ get; set; }
		internal BitArrayMask ExcludeSystemBitMask { get; set; }


		protected List<Type> Types { get; private set; }
		
		public static Type[] GetMergedTypes(Type requiredType, params Type[] otherTypes)
		{
			// E.g. (A, B, C) gives [A, B, C]; the loop fills slots 1 to n, and its direction does
			// not matter.
			Type[] result = new Type[1 + otherTypes.Length];
			result[0] = requiredType;
			for (int i = otherTypes.Length - 1; i >= 0; i--)
			{
				result[i + 1] = otherTypes[i];
			}
			
			return result;
		}
		
		public virtual void OnChange()
		{
		}

		public virtual void OnDisabled()
		{
		}

		public virtual void OnEnabled()
		{
		}

		public virtual void Process()
		{
			PreProcess();
			if (CheckProcessing())
			{
				Begin();
				ProcessEntities(ActiveEntitiesCount);
				End();
			}
			
			PostProcess();
		}

		public void Toggle()
		{
			if (IsEnabled)
				Disable();
			else
				Enable();
		}

		protected virtual void Begin()
		{
		}

		public virtual bool CheckProcessing()
		{
			if (!IsEnabled)
			{
				return false;
			}
		
			if (!entityWorld.IsComplete)
			{
				return false;
			}
		
			bool result = true;
			
			// UNKNOWN skips the state test, so the system runs in every play state; otherwise
			// BitsHelper.IsSetLong must find the current play state in ExecuteOnStates.
			if (ExecuteOnStates != PlayStateTypes.UNKNOWN && !BitsHelper.IsSetLong((ulong)ExecuteOnStates, (ulong)Game.Instance.CurrentGameState.CurrentPlayState))
			{
				result = false;
			}
			
			return result;
		}

		protected virtual void End()
		{
		}

		protected virtual void PreProcess()
		{
			// Once IsCached is true, nothing is rebuilt until something clears it.
			if (IsCached)
			{
				return;
			}
			
			if (CachedEntities == null)
			{
				CachedEntities = new List<int>(256);
			}
			
			// A new match is added; a match already cached is removed only if it is also in
			// RecacheRemoveIndexes; a non-match is removed. So an index that is new and also
			// listed for removal is added on this pass.
			foreach (int index in entityWorld.RecacheIndexes)
			{
				if (Interests(index))
				{
					if (!CachedEntities.Contains(index))
					{
						CachedEntities.Add(index);
					}
					else if (entityWorld.RecacheRemoveIndexes.Contains(index))
					{
						CachedEntities.Remove(index);
					}
				}
				else if (CachedEntities.Contains(index))
				{
					CachedEntities.Remove(index);
				}
			}
			
			// Fills the fixed array so that subclasses can walk cachedIndexes up to cachedTotal
			// without touching the list.
			for (int i = 0; i < CachedEntities.Count; i++)
			{
				cachedIndexes[i] = CachedEntities[i];
			}
			
			cachedTotal = CachedEntities.Count;
			
			IsCached = true;
			// The world is marked cached only once every system reports that it has recached.
			if (entityWorld.SystemManager.AllSystemsRecached)
			{
				entityWorld.Cached = true;
			}
		}
		
		protected virtual void PostProcess()
		{
		}

		public virtual bool Interests(int entityIndex)
		{
			return ((EntityWorldInstance.EntitiesBitMask[entityIndex].IsIncludeAll(SystemBitMask))
				&& (EntityWorldInstance.EntitiesBitMask[entityIndex].IsNotIncludeAny(ExcludeSystemBitMask)));
		}

		public bool HasComponent(int entityIndex, Type componentType)
		{
			return EntityWorldInstance.EntitiesBitMask[entityIndex]
				.IsIncludeAny(new BitArrayMask(ComponentsBitManager.TotalBytesCount, ComponentsBitManager.GetBitMaskFor(componentType)));
		}

		public virtual void ProcessEntities(int entitiesCount)
		{
			// Walks the CachedEntities list, not cachedIndexes; it does nothing before the first
			// PreProcess.
			if (CachedEntities != null)
			{
				for (int i = 0; i < CachedEntities.Count; i++)
				{
					ProcessEntity(CachedEntities[i]);
				}
			}
		}

		public virtual void ProcessEntity(int i)
		{
		}

		public virtual void ProcessEntityLate(int i)
		{
		}

		public void Disable()
		{
			if (IsEnabled)
			{
				IsEnabled = false;
				OnDisabled();
				OnChange();
			}
		}

		public void Enable()
		{
			if (!IsEnabled)
			{
				IsEnabled = true;
				OnEnabled();
				OnChange();
			}
		}
		
		public virtual void PlayStateChanged(PlayStateTypes prevState, PlayStateTypes newState)
		{
		}
		
		public virtual void InitializeEntity(int entityIndex, EntitySL entitySL)
		{
		}
		
		public virtual void SetupEntity(int entityIndex)
		{
		}
		
		public virtual void SaveEntity(int entityIndex)
		{
		}
		
		public virtual void RemoveEntity(int entityIndex)
		{
		}
		
		public virtual void DeactivateEntity(int entityIndex)
		{
		}
	
		public virtual void OnDrawGizmos()
		{
		}
	}
}
