/*
 * Runs the life-and-death cycle of every entity with an ActorComponent. Each frame ProcessEntity
 * compares health against the actor's own dead flag, and on the first frame they disagree it runs
 * a one-time death sequence. That sequence frees the AI slot, updates stats, hitboxes, zone
 * counts, loot, resource and spawn flags and the HUD, and sets a remove timer chosen from any
 * remaining "Finisher" mod. The timer is then counted down until the body is deactivated or handed
 * to ZoneManager. SetupEntity applies difficulty scaling, and DeactivateEntity undoes the death
 * changes so the entity can be reused. All lists are indexed by the same entity index.
 */
using com.lordazo.DRAROLOR.CES;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Ai;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.SystemManagers;
using System;
using System.Linq;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    /// <summary>
    /// The base constructor limits this system to entities that carry an ActorComponent, so
    /// ProcessEntity and the other per-entity methods only see such indexes.
    /// </summary>
    public class ActorSystem : ActiveSystem
    {
        private EventedList<ShaqCharacterControllerComponent> characterControllerComponents;
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<ActorComponent> actorComponents;
        private EventedList<HealthComponent> healthComponents;
        private EventedList<EnergyComponent> energyComponents;
        private EventedList<LootGenerationComponent> lootGenerationComponents;
        private EventedList<ModComponent> modComponents;
        private EventedList<BattleSpawnComponent> spawnComponents;
        private EventedList<ResourceGenerationComponent> resourceGenerationComponents;
        private EventedList<BattleComponent> battleComponents;
        private EventedList<AttackCollisionComponent> attackCollisionComponents;
        private EventedList<BattleStatsComponent> battleStatsComponents;
        private EventedList<RandomAccessoriesComponent> randomAccessoriesComponents;
        private EventedList<DifficultyComponent> difficultyComponents;
        private EventedList<AIBattleHelperComponent> aiHelpers;
        private EventedList<StringsComponent> stringsComponents;

        public ActorSystem() : base(typeof(ActorComponent)) { }

        /// <summary>
        /// Caches one component list per type; every list is indexed by entity index, so index i in
        /// any of them refers to the same entity.
        /// </summary>
        protected override void Begin()
        {
            base.Begin();
            characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
            energyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EnergyComponent>();
            lootGenerationComponents = entityWorld.ComponentsManager.GetComponentsMapByType<LootGenerationComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            spawnComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent>();
            resourceGenerationComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ResourceGenerationComponent>();
            battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
            attackCollisionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();
            battleStatsComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleStatsComponent>();
            randomAccessoriesComponents = entityWorld.ComponentsManager.GetComponentsMapByType<RandomAccessoriesComponent>();
            difficultyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<DifficultyComponent>();
            aiHelpers = entityWorld.ComponentsManager.GetComponentsMapByType<AIBattleHelperComponent>();
            stringsComponents = entityWorld.ComponentsManager.GetComponentsMapByType<StringsComponent>();
        }

        /// <summary>
        /// Switches the animator into its "IsInHell" state at most once per actor. IsHellEffect
        /// records that it was done. If the GameObject is inactive or the animator disabled,
        /// nothing is recorded, so the call repeats on later frames until it succeeds.
        /// </summary>
        protected void SetupEffects(int i)
        {
            if (VersionManager.Instance.IsHellEffect)
            {
                if (actorComponents[i].hellEffectAvailable)
                {
                    if (!actorComponents[i].IsHellEffect)
                    {
                        if (goComponents[i].gameObject.activeSelf)
                        {
                            if (goComponents[i].animator.isActiveAndEnabled)
                            {
                                goComponents[i].animator.SetBool("IsInHell", true);
                                var item = actorComponents[i];
                                item.IsHellEffect = true;
                                actorComponents.SetElement(i, item);
                            }
                        }
                    }
                }
            }
        }

        public override void ProcessEntity(int i)
        {
            SetupEffects(i);

            // The death sequence must run exactly once: it fires while health reports dead but the
            // actor is not yet marked dead, and the IsDead flag written further down stops it on
            // later frames.
            var needBecomeActorDead = healthComponents[i].IsDead && !actorComponents[i].IsDead;
            if (!string.IsNullOrEmpty(actorComponents[i].actorType))
            {
                if (actorComponents[i].actorType == "halfImmortal")
                {
                    // For "halfImmortal" actors the trigger is health at or below zero instead of
                    // the health component's IsDead, replacing the default test entirely.
                    needBecomeActorDead = healthComponents[i].health <= 0f && !actorComponents[i].IsDead;
                }
            }
            if (needBecomeActorDead)
            {
                //Release resources.
                var aiHelper = aiHelpers[i];
                // Frees the AI battle slot this actor held so other attackers can take it; the
                // updated helper is written back.
                BattleHelper.ReleaseSlot(ref aiHelper);
                aiHelpers.SetElement(i, aiHelper);

                // player is dead - apply mods
                if (ModHelper.IsPlayerIndex(entityWorld, i))
                {
                    // A dying player gets the "deathMods" group applied and the special-move UI
                    // switched off; enemies skip this.
                    ModHelper.ApplyModGroup(entityWorld, i, "deathMods", -1);
                    var hud = ShaqFuGame.Instance.SessionHud;
                    hud.SpecialMoveUiProxy.ChangeState(false);
                }
                //Disarm the boss.
                else if (actorComponents[i].statsAPI == "BOSS1_COUNT")
                {
                    // Setting "Armed" to 0 puts the boss animator into its unarmed state on death.
                    goComponents[i].animator.SetInteger("Armed", 0);
                }

                //Default params for actor death.
                var timeToRemove = 4f;
                var modComponent = modComponents[i];
                // Clears every mod but those of type "Finisher", so the finisher is still there to
                // be read back.
                modComponent.Clear("Finisher");
                modComponents.SetElement(i, modComponent);
                var actorComponent = actorComponents[i];
                var modifier = modComponent.GetModeByType("Finisher");
                if (null != modifier)
                {
                    // The finisher's own Time is used only when positive and the finisher is not
                    // "FinisherUpstair" or "FinisherMortar". For example, a finisher with Time 2.5
                    // gives 2.5 seconds, while Time 0 or either named finisher gives 30.
                    timeToRemove = (modifier.Time > 0f && modifier.Name != "FinisherUpstair" && modifier.Name != "FinisherMortar")
                                    ? modifier.Time : 30f;

                    actorComponent.IsInteractiveDead = modifier.GetIsInteractive();

                    // These finishers make the body leave the scene at the end of the timer
                    // instead of staying as a corpse.
                    if (modifier.Name == "FinisherOfCamera" || modifier.GetRemoveAfter() || modifier.Name == "Fatality")
                    {
                        actorComponent.DontStayInScene = true;
                    }
                }
                // Kills of anything other than the current player are credited to that player's
                // BattleStatsComponent, which is written back after the stat updates.
                var playerIndex = ModHelper.GetCurrentPlayerIndex(entityWorld);
                if (i != playerIndex)
                {
                    var playerStatComponent = battleStatsComponents[playerIndex];
                    if (actorComponents[i].isDestroyable)
                    {
                        StatsAchievementsManager.Instance.Api.UpdateStat("DESTRUCTIBLE_COUNT", 1);
                        playerStatComponent.TotalDestruction++;
                    }
                    else
                    {
                        StatsAchievementsManager.Instance.Api.UpdateStat("ACTORS_KILLED_COUNT", 1);
                        playerStatComponent.TotalKillActors++;

                        if (ModHelper.CheckPlayerMod(entityWorld, "ShaqDiesel"))
                        {
                            StatsAchievementsManager.Instance.Api.UpdateStat("DIESEL_KILL_COUNT", 1);

                        }
                    }
                    
                    // StatsUpdated keeps the actor-specific stat from being counted twice. It is
                    // only set when a statsAPI name exists and takes effect when actorComponent is
                    // written back further down.
                    if (!actorComponents[i].StatsUpdated)
                    {
                        if (!string.IsNullOrEmpty(actorComponents[i].statsAPI))
                        {
                            StatsAchievementsManager.Instance.Api.UpdateStat(actorComponents[i].statsAPI, 1);
                            actorComponent.StatsUpdated = true;
                        }
                    }
                    battleStatsComponents.SetElement(playerIndex, playerStatComponent);
                }

                // These checks run after the finisher and override it. Destroyables whose type is
                // not "destroyable" stay 480 seconds. "halfImmortal" actors get 0, so they are
                // handed off on this same frame, and always as interactive dead.
                if (actorComponents[i].isDestroyable && actorComponents[i].actorType != "destroyable")
                {
                    timeToRemove = 480f;
                }
                else if (actorComponents[i].actorType == "halfImmortal")
                {
                    timeToRemove = 0;
                    actorComponent.IsInteractiveDead = true;
                }

                //Update world.
                var actorroot = characterControllerComponents[i];
                actorroot.RootMotion = ShaqRootMotionEnum.Always;
                characterControllerComponents.SetElement(i, actorroot);
                // The local actorComponent is written back here; the steps below read this local
                // copy, so its flags, including IsWaveEnemy and bossName, come from this updated
                // value.
                actorComponent.IsDead = true;
                actorComponent.RemoveTimer = timeToRemove;
                actorComponents.SetElement(i, actorComponent);

                //Disable hitboxes.
                if (null != battleComponents[i].hitboxIndexes)
                {
                    // Each hitbox entry's Value is the entity index of a hitbox GameObject; its
                    // collider is turned off so the corpse takes no hits. DeactivateEntity turns
                    // them back on.
                    var enumerator = battleComponents[i].hitboxIndexes.GetEnumerator();
                            while (enumerator.MoveNext())
                    {
                        var current = enumerator.Current;
                        goComponents[current.Value].collider.enabled = false;
                    }
                }

                //Remove from ZoneManager count.
                if (actorComponent.IsWaveEnemy)
                {
                    // A wave enemy leaves the ZoneManager count first, and then CheckZoneFinishing
                    // can see whether that was the last one.
                    ZoneManager.Instance.RemoveWaveEnemy(i, actorComponent.ShouldNotIncreaseDeadCount);
                    CheckZoneFinishing();
                }

                //Update loot number.
                if (modifier == null || !modifier.GetPreventLootGeneration())
                {
                    // Marking the "loot" group dirty asks loot generation to run for this actor,
                    // unless the finisher prevents it.
                    var lootComponent = lootGenerationComponents[i];
                    lootComponent.DirtyGroup = "loot";
                    lootGenerationComponents.SetElement(i, lootComponent);
                }

                //Recalculate resourceData points.
                if (null != resourceGenerationComponents)
                {
                    // The "death" resource flag is only added when the actor defines a "death"
                    // group.
                    if (null != resourceGenerationComponents[i].groupDictionary)
                    {
                        if (resourceGenerationComponents[i].groupDictionary.ContainsKey("death"))
                        {
                            var cmp = resourceGenerationComponents[i];
                            cmp.AddDirtyFlag(new ResourceDirtyFlag("death"));
                            resourceGenerationComponents.SetElement(i, cmp);
                        }
                    }
                }

                //Remove actor from the enemy group to prevent interactions.
                if (!actorComponent.isDestroyable)
                {
                    // Non-destroyable actors leave the "enemy" group so nothing keeps targeting
                    // them.
                    LevelManager.Instance.Groups["enemy"].Remove(i);
                }

                //Set dead layer index.
                if (i != entityWorld.PlayerIndex)
                {
                    // Non-player corpses move to the inactive-enemy layer.
                    goComponents[i].gameObject.layer = SFConstants.LAYER_ENEMIES_INACTIVE;
                }

                if (modifier == null || !modifier.GetPreventDeathEvent())
                {
                    // Queues the "death" spawn event followed by any extra death events from
                    // random accessories, in list order, unless the finisher suppresses death
                    // events.
                    var fired = spawnComponents[i];
                    fired.AddEvent("death");

                    //Add randomly generated death events.
                    if (null != randomAccessoriesComponents)
                    {
                        if (null != randomAccessoriesComponents[i].AddDeathEvents)
                        {
                            if (randomAccessoriesComponents[i].AddDeathEvents.Count > 0)
                            {
                                var iterator = 0;
                                for (; iterator < randomAccessoriesComponents[i].AddDeathEvents.Count; iterator++)
                                {
                                    fired.AddEvent(randomAccessoriesComponents[i].AddDeathEvents[iterator]);
                                }
                            }
                        }
                    }
                    spawnComponents.SetElement(i, fired);
                }

                //Disable attack entity.
                if (!string.IsNullOrEmpty(battleComponents[i].CurrentAttack))
                {
                    var battle = battleComponents[i];
                    // The attack in progress belongs to a separate entity, which is deactivated
                    // and has its collision disabled so a dying actor cannot still land it.
                    var attackIndex = battle.GetAttackIndex(battleComponents[i].CurrentAttack);
                    entityWorld.DeactivateEntity(attackIndex);

                    var attack = attackCollisionComponents[attackIndex];
                    attack.IsEnabled = false;
                    attackCollisionComponents.SetElement(attackIndex, attack);
                }

                //Deactivate boss healthbar.
                if (!string.IsNullOrEmpty(actorComponent.bossName))
                {
                    var hud1 = ShaqFuGame.Instance.SessionHud;
                    // Zero health, zero max and a null name clear the boss health bar.
                    hud1.UpdateBossHealthBar(0f, 0f, null);
                }

                //Update kill counter.
                if (ZoneManager.Instance.KillCount > 0 && !actorComponent.ShouldNotIncreaseDeadCount)
                {
                    var hud2 = ShaqFuGame.Instance.SessionHud;
                    // The kill counter updates only while the dead count has not passed the
                    // target. With KillCount 5: 3 dead shows 3/5 not complete, 5 dead shows 5/5
                    // complete, and 6 dead skips the update.
                    if (ZoneManager.Instance.EnemiesDeadCount <= ZoneManager.Instance.KillCount)
                    {
                        hud2.UpdateKillEvent(ZoneManager.Instance.EnemiesDeadCount, ZoneManager.Instance.KillCount,
                            ZoneManager.Instance.KillCount <= ZoneManager.Instance.EnemiesDeadCount, false);
                    }
                }
            }
            
            // The countdown starts on the death frame itself, so a timer of 0 reaches the hand-off
            // immediately. A 4-second timer takes about 240 frames at 60 fps. The player is never
            // removed this way.
            if (actorComponents[i].IsDead && i != entityWorld.PlayerIndex)
            {
                var actor = actorComponents[i];
                actor.RemoveTimer -= Time.deltaTime;
                actorComponents.SetElement(i, actor);

                // Once the timer runs out, this branch runs again on every later frame, because it
                // keeps counting below zero.
                if (actor.RemoveTimer <= 0f)
                {
                    var needDeactivateGo = true;
                    // Destroyables and DontStayInScene bodies are deactivated outright. Other
                    // bodies go to ZoneManager, whose return value decides whether the ragdoll is
                    // frozen.
                    if (actor.isDestroyable || actor.DontStayInScene)
                    {
                        needDeactivateGo = false;
                        entityWorld.DeactivateEntity(i);
                    }
                    else
                    {
                        if (actor.IsInteractiveDead)
                        {
                            needDeactivateGo = ZoneManager.Instance.AddInteractiveDeadActor(i);
                        }
                        else
                        {
                            needDeactivateGo = ZoneManager.Instance.AddDeadActor(i);
                        }
                    }

                    //Remove ragdoll
                    var rigidbody = goComponents[i].rigidBody;
                    // Freezing makes the rigidbody kinematic, stops its collisions and puts it to
                    // sleep so the corpse stops simulating.
                    if (needDeactivateGo && null != rigidbody)
                    {
                        rigidbody.isKinematic = true;
                        rigidbody.detectCollisions = false;
                        rigidbody.Sleep();
                    }
                }
            }
            else
            {
                // While a boss wave enemy is alive, the boss bar is refreshed every frame with its
                // current and maximum health.
                if (!string.IsNullOrEmpty(actorComponents[i].bossName) && actorComponents[i].IsWaveEnemy)
                {
                    var hud = ShaqFuGame.Instance.SessionHud;
                    hud.UpdateBossHealthBar(healthComponents[i].health, healthComponents[i].MaxHealth, actorComponents[i].bossName);
                }
            }

            //MoveTo Mod.
            var ind = modComponents[i].IsActiveAndGetIndex("MoveTo");
            // While "MoveTo" is active, the position is recomputed from the start point stored in
            // the modifier and the fraction remain/speed. For example, in one dimension with start
            // 0, current position 1, speed 2, remain 0.9 and deltaTime 0.1: lengt = 2/1 × (1 − 0)
            // = 2, and Lerp(0, 2, 0.45) gives 0.9.
            if (ind >= 0)
            {
                Vector3 curr = goComponents[i].transform.position;
                Vector3 start = modComponents[i].CurrentModifiers.InnerList[ind].VectorCopy;
                float speed = modComponents[i].CurrentModifiers.InnerList[ind].mod.Time;
                float remain = modComponents[i].CurrentModifiers.InnerList[ind].TimeRemain;
                Vector3 lengt = speed / (remain + Time.deltaTime) * (curr - start * (1f - (remain + Time.deltaTime) / speed));
                goComponents[i].transform.position = Vector3.Lerp(start, lengt, remain / speed);
            }
            else
            {
                // When "MoveTo" has finished, the position snaps to the stored vector so the move
                // ends exactly there.
                ind = modComponents[i].IsFinishedAndGetIndex("MoveTo");
                if (ind >= 0)
                {
                    goComponents[i].transform.position = modComponents[i].FinishedModifiers.InnerList[ind].VectorCopy;
                }
            }

            //Turn player off from enemy layer.
            if (i == entityWorld.PlayerIndex)
            {
                // The player counts as airborne during Knockdown or while rising off the ground,
                // and then uses the inactive-player layer.
                var inAir = modComponents[i].IsActive("Knockdown")
                    || (!characterControllerComponents[i].IsGrounded && goComponents[i].rigidBody.velocity.y > 0);

                // During an active cutscene with "WalkTo" running, the player is put on the
                // inactive-enemy layer. The early return keeps the normal layer choice below from
                // overriding it.
                if (ZoneManager.Instance.IsCutsceneActive.HasValue)
                {
                    if (ZoneManager.Instance.IsCutsceneActive.Value)
                    {
                        if (modComponents[i].IsActive("WalkTo"))
                        {
                            goComponents[i].gameObject.layer = SFConstants.LAYER_ENEMIES_INACTIVE;
                            return;
                        }
                    }
                }
                goComponents[i].gameObject.layer = inAir ? SFConstants.LAYER_PLAYER_INACTIVE : SFConstants.LAYER_PLAYER;
            }
        }

        /// <summary>
        /// Does nothing while a zone is still active. Otherwise it applies "zoneFinisherMods" to
        /// the player, using the last zone id both as the mod argument and as the entity index of
        /// the zone's GameObject. It then records the zone as completed under the part of its name
        /// before the first '%'; for example, "Alley%2" gives "Alley", and a name without '%' is
        /// used whole.
        /// </summary>
        public void CheckZoneFinishing()
        {
            if (ZoneManager.Instance.IsZoneActive())
            {
                return;
            }

            var playerIndex = entityWorld.PlayerIndex;
            var zoneIndex = ZoneManager.Instance.LastZoneId;
            ModHelper.ApplyModGroup(entityWorld, playerIndex, "zoneFinisherMods", zoneIndex);

            var zoneSplittedName = goComponents[zoneIndex].gameObject.name.Split(new char[] {'%'});
            var zoneName = zoneSplittedName[0];
            ZoneManager.Instance.AddZoneCompleted(zoneName);
        }

        /// <summary>
        /// Refreshes the three lists it reads instead of relying on Begin's cache. It does nothing
        /// more when no difficulty list exists. The health scale is set before Restore so that the
        /// restored health uses the difficulty scale; the damage scale is stored on the actor.
        /// </summary>
        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);
            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
            difficultyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<DifficultyComponent>();
            actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
            if (null == difficultyComponents) return;
            if (difficultyComponents[entityIndex].hpScale)
            {
                var scale = ZoneManager.Instance.HpScales.GetScale(ShaqFuGame.Instance.Profile.Difficulty);
                var healthComponent = healthComponents[entityIndex];
                healthComponent.CurrentScale = scale;
                healthComponent.Restore();
                healthComponents.SetElement(entityIndex, healthComponent);
            }
            if (difficultyComponents[entityIndex].damageScale)
            {
                var scale = ZoneManager.Instance.DamageScales.GetScale(ShaqFuGame.Instance.Profile.Difficulty);
                var actorComponent = actorComponents[entityIndex];
                actorComponent.DamageScale = scale;
                actorComponents.SetElement(entityIndex, actorComponent);
            }
        }

        /// <summary>
        /// Returns a dead or removed entity to its starting state: full health, hitboxes back on,
        /// full energy, actor and character controller reset, animator reset, default layer, all
        /// mods cleared and ragdoll physics back on. Unlike the death sequence, which keeps
        /// "Finisher" mods, this clears every mod.
        /// </summary>
        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);
            var health = healthComponents[entityIndex];
            health.Restore();
            healthComponents.SetElement(entityIndex, health);
            // Without a battle list, the method returns here and skips every reset below,
            // including energy, mods and physics.
            if (null == battleComponents) return;
            if (null != battleComponents[entityIndex].hitboxIndexes)
            {
                var enumerator = battleComponents[entityIndex].hitboxIndexes.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var current = enumerator.Current;
                    goComponents[current.Value].collider.enabled = true;
                }
            }
            var energy = energyComponents[entityIndex];
            energy.energy = energy.maxEnergy;
            energyComponents.SetElement(entityIndex, energy);
            var actor = actorComponents[entityIndex];
            actor.Restore();
            actorComponents.SetElement(entityIndex, actor);
            var go = goComponents[entityIndex];
            if ((null != go.animator))
            {
                go.animator.SetTrigger("Reset");
            }

            //Clear CharacterController
            var character = characterControllerComponents[entityIndex];
            character.Reset();
            characterControllerComponents.SetElement(entityIndex, character);
            if (entityIndex != entityWorld.PlayerIndex)
            {
                // Entities named "BaseInteractive" keep their current layer; other non-player
                // entities go back to the enemy layer.
                if (stringsComponents[entityIndex].stringName != "BaseInteractive")
                {
                    go.gameObject.layer = SFConstants.LAYER_ENEMIES;
                }
                if (null != goComponents[entityIndex].rigidBody)
                {
                    goComponents[entityIndex].rigidBody.isKinematic = false;
                }

            }

            //Clear mods.
            var modComponent = modComponents[entityIndex];
            modComponent.Clear();
            modComponents.SetElement(entityIndex, modComponent);
            // Destroyables whose type is not "destroyable" also have their GameObject hidden.
            if (actorComponents[entityIndex].isDestroyable)
            {
                if (actorComponents[entityIndex].actorType != "destroyable")
                {
                    goComponents[entityIndex].gameObject.SetActive(false);
                }
            }

            //Restore animator.
            var animator = goComponents[entityIndex].animator;
            if (null != animator)
            {
                animator.speed = 1f;
            }

            //Restore ragdoll.
            var rigidbody = goComponents[entityIndex].rigidBody;
            if (null != rigidbody)
            {
                rigidbody.isKinematic = false;
                rigidbody.detectCollisions = true;
            }
        }
    }
}
