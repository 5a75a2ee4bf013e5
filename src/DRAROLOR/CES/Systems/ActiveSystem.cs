/*
 * Processes only the entities that were pushed into its own reusable list, not the world's cached
 * set. Entities enter through AddActiveEntity or InvalidateActive, which filter by the component
 * mask and skip duplicates. Each pass drops entries the world reports as inactive. IsCached is
 * pinned to true, and Process skips PreProcess and PostProcess, so the base cache is never built.
 */
using System;
using System.Linq;
using com.lordazo.shaqfu.Utils.Collections;

namespace com.lordazo.DRAROLOR.CES.Systems
{
	public class ActiveSystem : EntitySystem
	{
		public ActiveSystem(params Type[] types) : base(types)
		{
			ActiveEntities = new ReuseList<int>(256, 256);
		}
		
		public override bool IsCached
		{
			get
			{
				return true;
			}
			
			set
			{
				// Ignores the assigned value, so the base class always sees the cache as built.
				base.IsCached = true;
			}
		}

		protected ReuseList<int> ActiveEntities { get; set; }

		public void AddActiveEntity(int newActive)
		{
			if (!Interests(newActive))
			{
				return;
			}
			
			// Rejecting duplicates keeps each entity to one ProcessEntity call per pass.
			if (ActiveEntities.Contains(newActive))
			{
				return;
			}
			
			int index = ActiveEntities.AddNewIndex();
			ActiveEntities.InnerList[index] = newActive;
		}
		
		public void InvalidateActive(ReuseList<int> newActive)
		{
			for (int i = 0; i < newActive.Total; i++)
			{
				AddActiveEntity(newActive.InnerList[i]);
			}
		}

		public virtual void ProcessActiveOnly()
		{
			// Walking backward keeps the entries not yet visited valid when RemoveIndexAt drops
			// entry i.
			for (int i = ActiveEntities.Total - 1; i >= 0; i--)
			{
				if (!entityWorld.IsEntityActive(ActiveEntities.InnerList[i], true))
				{
					ActiveEntities.RemoveIndexAt(i);
				}
				else
				{
					ProcessEntity(ActiveEntities.InnerList[i]);
				}
			}
		}

		public override void Process()
		{
			if (CheckProcessing())
			{
				Begin();
				ProcessActiveOnly();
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
