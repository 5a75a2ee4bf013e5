using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Ai;
using com.lordazo.shaqfu.Managers;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Helpers
{
	/// <summary>
	/// Battle operations shared by several systems: cutscenes, the current attack, slots, camera
	/// bounds and killing the enemies.
	/// </summary>
	public static class BattleHelper
	{
		/// <summary>
		/// Hands the cutscene's actions (a ';'-separated list of action entity names) to the
		/// cutscene entity, which runs them one after another. With pause the cutscene holds the
		/// player and the enemies; without it the game goes on while the actions run.
		/// </summary>
		public static void StartCutscene(EntityWorld entityWorld, string cutscene, bool pause = true)
		{
			int cutsceneIndex = GetFirstIndexWith<CutsceneComponent>(entityWorld);
			if (cutsceneIndex < 0)
			{
				Debug.LogError("No cutscene entity for: " + cutscene);
				return;
			}

			EventedList<CutsceneComponent> cutsceneComponents = entityWorld.ComponentsManager.GetComponentsMapByType<CutsceneComponent>();
			CutsceneComponent cutsceneComponent = cutsceneComponents[cutsceneIndex];
			cutsceneComponent.ActionsQueue = new Queue<string>(cutscene.Split(';'));
			cutsceneComponent.CurrentActionIndex = -1;
			cutsceneComponent.IsDirty = true;
			cutsceneComponents.SetElement(cutsceneIndex, cutsceneComponent);

			ZoneManager.Instance.IsCutsceneActive = pause;
			entityWorld.ActivateEntity(cutsceneIndex);
			AudioManager.Instance.TransitionToSnapshots("Cutscene", 0f);
		}

		/// <summary>
		/// The attackType of the attack the entity is performing, or null when it performs none.
		/// </summary>
		public static string GetCurrentAttackType(EntityWorld entityWorld, int entityIndex)
		{
			BattleComponent battleComponent = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>()[entityIndex];
			if (string.IsNullOrEmpty(battleComponent.CurrentAttack))
			{
				return null;
			}

			int attackIndex = battleComponent.GetAttackIndex(battleComponent.CurrentAttack);
			if (attackIndex < 0)
			{
				return null;
			}

			return entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>()[attackIndex].attackType;
		}

		/// <summary>
		/// Gives the held battle slot back to the slot manager.
		/// </summary>
		public static void ReleaseSlot(ref AIBattleHelperComponent aiBattleHelper)
		{
			if (null == aiBattleHelper.SlotMoveName)
			{
				return;
			}

			SlotManager.Instance.ReleaseSlot(aiBattleHelper.SlotMoveName);
			aiBattleHelper.SlotMoveName = null;
		}

		/// <summary>
		/// True when the entity lies horizontally inside the camera view, narrowed on each side by
		/// offset (a viewport fraction).
		/// </summary>
		public static bool InCameraBounds(EntityWorld entityWorld, int entityIndex, float offset)
		{
			Vector3 position = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>()[entityIndex].transform.position;
			Vector3 viewportPosition = Camera.main.WorldToViewportPoint(position);

			return viewportPosition.x > offset && viewportPosition.x < 1f - offset;
		}

		/// <summary>
		/// Kills every active enemy that is still alive; their deaths then run as usual.
		/// </summary>
		public static void KillAll(EntityWorld entityWorld)
		{
			EventedList<HealthComponent> healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();

			foreach (int enemyIndex in LevelManager.Instance.Groups["enemy"])
			{
				if (!entityWorld.IsEntityActive(enemyIndex) || healthComponents[enemyIndex].IsDead)
				{
					continue;
				}

				HealthComponent healthComponent = healthComponents[enemyIndex];
				healthComponent.Kill();
				healthComponents.SetElement(enemyIndex, healthComponent);
			}
		}

		/// <summary>
		/// The first entity holding a T, or -1.
		/// </summary>
		internal static int GetFirstIndexWith<T>(EntityWorld entityWorld)
		{
			for (int i = 0; i < entityWorld.EntitiesBitMask.Count; i++)
			{
				if (entityWorld.EntityHasComponent<T>(i))
				{
					return i;
				}
			}

			return -1;
		}
	}
}
