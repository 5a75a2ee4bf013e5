using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.Core;
using UnityEngine;
using UnityEngine.AI;

namespace com.lordazo.shaqfu.Managers
{
	/// <summary>
	/// Lazily created singleton handing out the attack slots around the player: places on both
	/// sides of the player, in rows of depth, that one enemy each may hold. A slot is named by its
	/// index. It also holds the one backstab slot behind the player (its holder and where the
	/// holder came from), and a shared nav path with its corner buffer for path queries.
	/// </summary>
	public class SlotManager
	{
		private static SlotManager _instance;
		public static SlotManager Instance
		{
			get
			{
				return _instance ?? (_instance = new SlotManager());
			}
		}

		private const float SLOT_DISTANCE_X = 1.5f;
		private static readonly float[] SLOT_OFFSETS_Z = { 0f, 0.75f, -0.75f };
		private const int MAX_CORNERS = 32;

		/// <summary>
		/// Entity holding each slot, -1 when free; slots alternate right and left per row.
		/// </summary>
		private readonly int[] slotOwners = new int[SLOT_OFFSETS_Z.Length * 2];
		private Vector3 backstabOrigPosition;
		private int backstabOwner;

		public NavMeshPath Path { get; private set; }
		public Vector3[] Corners { get; private set; }

		public SlotManager()
		{
			Path = new NavMeshPath();
			Corners = new Vector3[MAX_CORNERS];
			Clear();
		}

		/// <summary>
		/// The free slot nearest to the entity, or the one it holds if that is nearer; the entity
		/// then holds it. Null when every slot is held by other entities.
		/// </summary>
		public long? TakeSlot(int entityIndex)
		{
			EntityWorld entityWorld = GetEntityWorld();
			Vector3 entityPosition = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>()[entityIndex].transform.position;

			int best = -1;
			float bestDistance = float.MaxValue;
			for (int i = 0; i < slotOwners.Length; i++)
			{
				if (slotOwners[i] >= 0 && slotOwners[i] != entityIndex)
				{
					continue;
				}
				Vector3 toSlot = GetSlotPosition(i) - entityPosition;
				toSlot.y = 0;
				float distance = toSlot.sqrMagnitude;
				if (distance < bestDistance)
				{
					bestDistance = distance;
					best = i;
				}
			}

			if (best < 0)
			{
				return null;
			}
			slotOwners[best] = entityIndex;
			return best;
		}

		public void ReleaseSlot(long? slotName)
		{
			if (slotName.HasValue && slotName.Value >= 0 && slotName.Value < slotOwners.Length)
			{
				slotOwners[slotName.Value] = -1;
			}
		}

		/// <summary>
		/// The slot's place next to the player now; the player's own place for no slot.
		/// </summary>
		public Vector3 GetSlotPosition(long? slotName)
		{
			Vector3 playerPosition = GetPlayerPosition();
			if (!slotName.HasValue)
			{
				return playerPosition;
			}
			int slot = (int)slotName.Value;
			float side = slot % 2 == 0 ? 1f : -1f;
			return playerPosition + new Vector3(side * SLOT_DISTANCE_X, 0f, SLOT_OFFSETS_Z[slot / 2]);
		}

		/// <summary>
		/// The entity takes the backstab slot, remembering where it came from.
		/// </summary>
		public void TakeBackstabSlot(int entityIndex, Vector3 origPosition)
		{
			backstabOwner = entityIndex;
			backstabOrigPosition = origPosition;
		}

		/// <summary>
		/// The place the given distance behind the player, against the way the player faces.
		/// </summary>
		public Vector3 GetBackstabSlotPosition(float distance)
		{
			EntityWorld entityWorld = GetEntityWorld();
			Transform player = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>()[entityWorld.PlayerIndex].transform;
			Vector3 back = -player.forward;
			back.y = 0;
			return player.position + back.normalized * distance;
		}

		public Vector3 GetBackstabOrigPosition()
		{
			return backstabOrigPosition;
		}

		public void ReleaseBackstabSlot()
		{
			backstabOwner = -1;
		}

		/// <summary>
		/// Frees every slot, the backstab slot too.
		/// </summary>
		public void Clear()
		{
			for (int i = 0; i < slotOwners.Length; i++)
			{
				slotOwners[i] = -1;
			}
			backstabOwner = -1;
		}

		private static EntityWorld GetEntityWorld()
		{
			return Game.Instance.GetGameModeByName("SessionGameMode").EntityWorld;
		}

		private static Vector3 GetPlayerPosition()
		{
			EntityWorld entityWorld = GetEntityWorld();
			return entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>()[entityWorld.PlayerIndex].transform.position;
		}
	}
}
