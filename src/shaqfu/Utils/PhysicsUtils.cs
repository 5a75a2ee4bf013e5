using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.Core;
using UnityEngine;

namespace com.lordazo.shaqfu.Utils
{
	/// <summary>
	/// Physics queries on the level.
	/// </summary>
	public static class PhysicsUtils
	{
		/// <summary>
		/// The ground point below (or above) position: a ray is cast down from up units above it to
		/// down units below it, and the first solid collider it meets is the ground. Triggers, the
		/// colliders of bodies (a Rigidbody: the fighters and props that move are no ground) and
		/// the colliders of the entity itself (entityIndex, with its children; a negative index
		/// means no entity) are passed through. Without ground the position is returned as it is.
		/// </summary>
		public static Vector3 GetGroundPosition(int entityIndex, Vector3 position, float up = 100f, float down = 50f, int layerMask = -1)
		{
			Transform self = null;
			if (entityIndex >= 0)
			{
				EntityWorld entityWorld = Game.Instance.CurrentGameMode.EntityWorld;
				if (entityIndex < entityWorld.EntitiesBitMask.Count)
				{
					self = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>()[entityIndex].transform;
				}
			}

			RaycastHit[] hits = Physics.RaycastAll(position + Vector3.up * up, Vector3.down, up + down, layerMask);

			bool found = false;
			RaycastHit ground = default(RaycastHit);
			foreach (RaycastHit hit in hits)
			{
				if (hit.collider.isTrigger || null != hit.collider.attachedRigidbody || (null != self && hit.collider.transform.IsChildOf(self)))
				{
					continue;
				}

				if (!found || hit.distance < ground.distance)
				{
					ground = hit;
					found = true;
				}
			}

			return found ? ground.point : position;
		}
	}
}
