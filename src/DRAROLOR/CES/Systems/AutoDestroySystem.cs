/*
 * Deactivates entities that carry AutoDestroyComponent, either once a delay has elapsed or once
 * they can no longer be seen. Begin refreshes both component maps on each pass before
 * ProcessEntity reads them. The component is read, changed and written back with SetElement.
 * DeactivateEntity resets its timer.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Helpers;
using UnityEngine;

namespace com.lordazo.DRAROLOR.CES.Systems
{
	public class AutoDestroySystem : ActiveSystem
	{
		private EventedList<AutoDestroyComponent> destroyComponents;
		private EventedList<GameObjectComponent> goComponents;
		
		public AutoDestroySystem()
			: base(typeof(AutoDestroyComponent))
		{
		}
		
		protected override void Begin()
		{
			base.Begin();
			
			destroyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AutoDestroyComponent>();
			goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
		}
		
		public override void ProcessEntity(int i)
		{
			AutoDestroyComponent destroy = destroyComponents[i];
			
			if (destroy.delay > 0f)
			{
				// With a delay and no visibility check, the entity deactivates on the first pass
				// where the accumulated time reaches the delay; e.g. a delay of 2 at 60 frames per
				// second takes about 120 frames. With destroyInvisible set, the timer keeps
				// counting and the visibility check below decides instead.
				if ((destroy.DestroyTimeout >= destroy.delay) && (!destroy.destroyInvisible))
				{
					entityWorld.DeactivateEntity(i, true);
				}
				else
				{
					destroy.DestroyTimeout += Time.deltaTime;
					destroyComponents.SetElement(i, destroy);
				}
			}
			
			if (destroy.destroyInvisible)
			{
				// The visibility test starts at once when there is no delay, or after the delay
				// has elapsed.
				if (destroy.delay <= 0f || (destroy.DestroyTimeout >= destroy.delay))
				{
					Renderer[] renderers = goComponents[i].gameObject.GetComponentsInChildren<Renderer>();
					bool IAmVisible = false;
					
					// With renderers, the entity deactivates only when none of them is both
					// enabled and visible. Without renderers, a position test against
					// invisibleTreshold decides instead.
					if (renderers != null && renderers.Length > 0)
					{
						for (int j = 0; j < renderers.Length; j++)
						{
							Renderer renderer = renderers[j];
							if (renderer.enabled && renderer.isVisible)
							{
								IAmVisible = true;
								break;
							}
						}
						
						if (!IAmVisible)
						{
							entityWorld.DeactivateEntity(i, true);
						}
					}
					else
					{
						Vector3 myPos = goComponents[i].transform.position;
						
						if (GridHelper.IsInvisibleToCamera(myPos, destroy.invisibleTreshold))
						{
							entityWorld.DeactivateEntity(i, true);
						}
					}
				}
			}
		}
		
		public override void DeactivateEntity(int entityIndex)
		{
			AutoDestroyComponent destroy = destroyComponents[entityIndex];
			// Resetting the timer makes a later reactivation start the delay from zero.
			destroy.DestroyTimeout = 0f;
			
			destroyComponents.SetElement(entityIndex, destroy);
		}
	}
}
