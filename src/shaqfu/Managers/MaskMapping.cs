using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.shaqfu.CES.Components;
using UnityEngine;

namespace com.lordazo.shaqfu.Managers
{
	/// <summary>
	/// Maps the colliders of the level's hitbox entities to their entity indexes, so a physics hit
	/// finds the hitbox (and through its HitComponent the actor) it struck.
	/// </summary>
	public class MaskMapping
	{
		private readonly Dictionary<Collider, int> colliderIndexes = new Dictionary<Collider, int>();

		/// <summary>
		/// Registers every collider of the hitbox entity's object, whatever its mask.
		/// </summary>
		public void AddHitboxCollision(int hitboxIndex, CollisionMask mask)
		{
			GameMode sessionGm = Game.Instance.GetGameModeByName("SessionGameMode");
			GameObject hitbox = sessionGm.EntityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>()[hitboxIndex].gameObject;
			foreach (Collider collider in hitbox.GetComponentsInChildren<Collider>(true))
			{
				colliderIndexes[collider] = hitboxIndex;
			}
		}

		/// <summary>
		/// The hitbox entity index of the collider, -1 when it belongs to no registered hitbox.
		/// </summary>
		public int GetIndexByCollider(Collider collider)
		{
			int index;
			return collider != null && colliderIndexes.TryGetValue(collider, out index) ? index : -1;
		}

		public void Clear()
		{
			colliderIndexes.Clear();
		}
	}
}
