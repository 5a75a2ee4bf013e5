/*
 * Processes a fixed set of live entities each pass: the player if still alive, every index in the
 * zone's live list, and the active entries of the AI attack list. Like ActiveSystem, it pins
 * IsCached to true and its Process skips PreProcess and PostProcess. Begin fetches the health map
 * before ProcessLiveOnly reads it. An index present in several lists is processed once per list.
 */
using System;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;

namespace com.lordazo.DRAROLOR.CES.Systems
{
	public class LiveSystem : EntitySystem
	{
		protected EventedList<HealthComponent> healthComponents;
		
		public LiveSystem(params Type[] types) : base(types)
		{
		}
		
		public override bool IsCached
		{
			get
			{
				return true;
			}
			
			set
			{
				base.IsCached = true;
			}
		}
		
		protected override void Begin()
		{
			healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
		}

		public virtual void ProcessLiveOnly()
		{
			// Only the player is checked for death here, through its HealthComponent.
			if (!healthComponents[entityWorld.PlayerIndex].IsDead)
			{
				ProcessEntity(entityWorld.PlayerIndex);
			}

			for (int i = 0; i < ZoneManager.Instance.LiveIndexes.Total; i++)
			{
				// Zone entries are processed with no death or activity check.
				ProcessEntity(ZoneManager.Instance.LiveIndexes.InnerList[i]);
			}

			for (int i = 0; i < ActivatorManager.Instance.AiAttackList.Total; i++)
			{
				int liveIndex = ActivatorManager.Instance.AiAttackList.InnerList[i];
				// AI entries that the world reports as inactive are skipped.
				if (!entityWorld.IsEntityActive(liveIndex, false))
				{
					continue;
				}

				ProcessEntity(liveIndex);
			}
		}

		public override void Process()
		{
			if (CheckProcessing())
			{
				Begin();
				ProcessLiveOnly();
				End();
			}
		}
		
		protected override void PreProcess()
		{
		}
		
		public override void ProcessEntities(int entitiesCount)
		{
		}
	}
}
