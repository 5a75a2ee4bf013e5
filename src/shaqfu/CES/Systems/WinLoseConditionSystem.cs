/*
 * Each frame this checks entities that carry a win or lose condition and, depending on the
 * condition's type string, ends the level, plays a movie, or both. A "win" waits until the
 * entity's health reports dead. It then runs one-time stats and cutscene work, counts winDelay
 * down by frame time, and calls ShowWin. ShowWin unlocks the next level with the player's total
 * score and sets the WIN play state. A "mini" runs the same countdown but only plays the movie and
 * deactivates the entity, and a "lose" sets the LOSE state. DeactivateEntity shows a win that is
 * still pending if its entity is deactivated before the delay has run out.
 */
using UnityEngine;
using System;

using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;

using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.CES.Components.Mods;

namespace com.lordazo.shaqfu.CES.Systems
{
	public class WinLoseConditionSystem : EntitySystem
	{
		/// <summary>
		/// Component maps indexed by entity index, filled in Begin and read or written back with
		/// SetElement.
		/// </summary>
		private EventedList<WinLoseConditionComponent> conditionComponents;
		private EventedList<HealthComponent> healthComponents;
		private EventedList<ModComponent> modComponents;
        private EventedList<ActorComponent> actorComponents;

        public WinLoseConditionSystem () : base(typeof(WinLoseConditionComponent))
		{
		}

		public WinLoseConditionSystem (params Type[] types) : base (types)
		{
		}

		protected override void Begin ()
		{
			base.Begin ();

			conditionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<WinLoseConditionComponent>();
			healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
			modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
		}

		/// <summary>
		/// When setWinState is true, the player's BattleStatsComponent total score is passed to
		/// UnlockNextLevel before the play state becomes WIN. This happens even when movie is null
		/// or empty, in which case no movie is shown.
		/// </summary>
		protected void ShowWin(string movie, bool setWinState, bool fadeOut = true)
		{
			if(setWinState)
			{
				var battleStats = entityWorld.ComponentsManager.GetComponentsMapByType<BattleStatsComponent>();
				var score = battleStats[entityWorld.PlayerIndex].GetTotalScore();
				Managers.LevelManager.Instance.UnlockNextLevel(score);
				DRAROLOR.Core.Game.Instance.CurrentGameState.SetPlayState(PlayStateTypes.WIN);
			}

			if(String.IsNullOrEmpty(movie))
				return;

			SessionHUDManager session = ShaqFuGame.Instance.SessionHud;
			session.ShowMovieHUD(movie, fadeOut, null, true);

		}

		/// <summary>
		/// The entitiesCount argument is not used; the loop walks the cached indexes and skips any
		/// entity that is no longer active.
		/// </summary>
		public override void ProcessEntities (int entitiesCount)
		{
			// Check of deleted entities
			for(int i = 0; i < cachedTotal; i++)
			{
				if(!entityWorld.IsEntityActive(cachedIndexes[i])) continue;
				ProcessEntity(cachedIndexes[i]);
			}
		}

		public override void ProcessEntity (int entityIndex)
		{
			WinLoseConditionComponent condition = conditionComponents[entityIndex];

			switch(condition.type)
			{
				case "win":
					HealthComponent health = healthComponents[entityIndex];
					if(health.IsCreated && health.IsDead)
					{
						// IsDirty limits the stats and cutscene work to the first frame the entity
						// is seen dead, while WasDirty marks a win as pending for
						// DeactivateEntity.
						if(!condition.IsDirty)
						{
							condition.IsDirty = condition.WasDirty = true;

							ActorComponent actor = actorComponents[entityIndex];
							// StatsUpdated is set only when a stats key exists, and the changed
							// actor is written back so later frames skip the update.
							if(!actor.StatsUpdated)
							{
								if(!String.IsNullOrEmpty(actor.statsAPI))
								{
									SystemManagers.StatsAchievementsManager.Instance.Api.UpdateStat(actor.statsAPI);
									actor.StatsUpdated = true;
									actorComponents.SetElement(entityIndex, actor);
								}
							}

							if(condition.winCutscene != null && condition.winCutscene.Length > 0)
								Helpers.BattleHelper.StartCutscene(entityWorld, condition.winCutscene);
						}

						// With winDelay 2 and a 60 fps frame time, the countdown reaches zero
						// after about 120 frames.
						condition.winDelay -= Time.deltaTime;
						if(condition.winDelay <= 0f)
						{
							ShowWin(condition.movie, true, condition.fadeOut);
						}
						// Writing the condition back stores the decremented delay and the dirty
						// flags, otherwise the next frame would read the old values.
						conditionComponents.SetElement(entityIndex, condition);
					}
				break;

				case "mini":
					health = healthComponents[entityIndex];
					if(health.IsCreated && health.IsDead)
						if(entityWorld.IsEntityActive(entityIndex))
						{
							// WasDirty is raised on every counting frame so that a deactivation
							// during the delay still shows the movie from DeactivateEntity.
							condition.WasDirty = true;
							condition.winDelay -= Time.deltaTime;
							if(condition.winDelay <= 0f)
							{
								// The condition is stored with winDelay at or below zero before
								// deactivation, so if this class's DeactivateEntity runs, its
								// winDelay > 0 check fails and the movie is not shown a second
								// time.
								conditionComponents.SetElement(entityIndex, condition);
								ShowWin(condition.movie, false);
								entityWorld.DeactivateEntity(entityIndex);
							}
							conditionComponents.SetElement(entityIndex, condition);
						}
				break;

				case "lose":
					// A loss needs three things together: the entity is the current player, as
					// ModHelper reports it; its health is dead; and its "Death" mod has finished
					// (index 0 or more).
					bool isCurrentPlayer = ModHelper.GetCurrentPlayerIndex(entityWorld) == entityIndex;
					bool shouldDeath = healthComponents[entityIndex].IsDead && modComponents[entityIndex].IsFinishedAndGetIndex("Death") >= 0;
					if(isCurrentPlayer && shouldDeath)
						DRAROLOR.Core.Game.Instance.CurrentGameState.SetPlayState(PlayStateTypes.LOSE);
				break;
			}
		}

		public override void DeactivateEntity (int entityIndex)
		{
			base.DeactivateEntity (entityIndex);

			// The maps are null until Begin has run, so a deactivation that comes earlier does
			// nothing more.
			if(conditionComponents == null)
				return;

			WinLoseConditionComponent condition = conditionComponents[entityIndex];
			// Only a win still counting down is flushed. It is shown at once, with the default
			// fadeOut for "win", and winDelay is zeroed so it cannot fire again.
			if(condition.WasDirty && condition.winDelay > 0f)
			{
				condition.WasDirty = false;
				if(condition.type == "mini")
					ShowWin(condition.movie, false);
				if(condition.type == "win")
					ShowWin(condition.movie, true);
				condition.winDelay = 0f;
				conditionComponents.SetElement(entityIndex, condition);
			}
		}

	}
}
