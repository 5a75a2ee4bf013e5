/*
 * Runs timed dance sequences for entities whose "DanceMove" modifier is active. On the modifier's
 * first frame ProcessEntity resets the entity's dance clock and score, builds its action queue and
 * starts the HUD dance. On each later frame it advances the clock, judges the front action of the
 * queue against the timing gaps and any pending input, and applies the mapped success or fail
 * mods. Misses also send an event to a separate dance sphere entity through ApplyWrongHit.
 * ProcessEntities drives the loop, and as soon as the player is dead it calls EndDance for both
 * HUD flag values instead.
 */
namespace com.lordazo.shaqfu.CES.Systems
{
    using com.lordazo.DRAROLOR.CES.Components;
    using com.lordazo.DRAROLOR.CES.Systems;
    using com.lordazo.DRAROLOR.Utils.Collections;
    using com.lordazo.shaqfu.CES.Components;
    using com.lordazo.shaqfu.CES.Components.Mods;
    using com.lordazo.shaqfu.CES.Helpers;
    using com.lordazo.shaqfu.Core;
    using System;
    using UnityEngine;

    public class DanceSystem : EntitySystem
    {
        /// <summary>
        /// Component maps are indexed by entity index and filled in Begin, so ProcessEntity and
        /// ProcessEntities need Begin to have run first.
        /// </summary>
        protected EventedList<DanceComponent> danceComponents;
        protected EventedList<ModComponent> modComponents;
        protected EventedList<ModInventoryComponent> modInventoryComponents;
        protected EventedList<GameObjectComponent> goComponents;
        protected EventedList<BattleSpawnComponent> battleSpawnComponents;
        protected EventedList<HealthComponent> healthComponents;
        private float inputTreshold = 0.25f;

        /// <summary>
        /// With this constructor, only entities that carry both a DanceComponent and a ModComponent
        /// are cached.
        /// </summary>
        public DanceSystem() : base(new Type[] { typeof(DanceComponent), typeof(ModComponent) })
        {
        }

        public DanceSystem(params Type[] types) : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            this.danceComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<DanceComponent>();
            this.modComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            this.modInventoryComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            this.goComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            this.battleSpawnComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent>();
            this.healthComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
        }

        /// <summary>
        /// Queues the dance's danceSphereEvent on the BattleSpawnComponent of the entity named by
        /// danceSphereLookupName, then writes it back with SetElement. A null or empty name means
        /// the miss sends no sphere event.
        /// </summary>
        private void ApplyWrongHit(int entityIndex)
        {
            if (string.IsNullOrEmpty(this.danceComponents[entityIndex].danceSphereLookupName)) return;
            int danceSphereIndex = this.entityWorld.GetIndex(this.danceComponents[entityIndex].danceSphereLookupName);
            BattleSpawnComponent battleSpawnComponent = this.battleSpawnComponents[danceSphereIndex];
            battleSpawnComponent.AddEvent(this.danceComponents[entityIndex].danceSphereEvent);
            this.battleSpawnComponents.SetElement(danceSphereIndex, battleSpawnComponent);
        }


        public override void ProcessEntity(int entityIndex)
        {
            // A non-negative slot means the dance is running. Any other result goes to the
            // finished or interrupted check in the else branch.
            int index = this.modComponents[entityIndex].IsActiveAndGetIndex("DanceMove");

            if (index >= 0)
            {
                // On the modifier's first frame the clock, score and action queue are reset before
                // the HUD receives the queue and timing values, so the per-frame update below
                // starts from time zero.
                if (this.modComponents[entityIndex].CurrentModifiers.InnerList[index].IsStarted() == true)
                {
                    DanceComponent danceComponent = this.danceComponents[entityIndex];
                    danceComponent.CurrentTime = 0;
                    danceComponent.CurrentScore = 0;
                    danceComponent.GetActionsQueue();
                    this.danceComponents.SetElement(entityIndex, danceComponent);
                    ShaqFuGame.Instance.SessionHud.StartDance(
                        danceComponent.DanceActionQueue,
                        danceComponent.normalGap, danceComponent.perfectGap, danceComponent.hudSpeed, danceComponent.visibleTime, !danceComponent.isEnemy
                        );
                }

                SessionHUDManager hudManager = ShaqFuGame.Instance.SessionHud;

                DanceComponent danceComponent1 = this.danceComponents[entityIndex];
                // The clock advances in seconds of Time.deltaTime and is compared against each
                // DanceAction.Timeline.
                danceComponent1.CurrentTime += Time.deltaTime;

                hudManager.UpdateDance(danceComponent1.CurrentTime, !danceComponent1.isEnemy);
                if (danceComponent1.DanceActionQueue.Count > 0)
                {
                    DanceAction danceAction = danceComponent1.DanceActionQueue.Peek();

                    // Late miss: once the clock passes the front action's Timeline plus normalGap,
                    // the action is reported with result code 2 and dropped, and the fail mod for
                    // its expected input is applied. For example, with Timeline 3.0 and normalGap
                    // 0.5, a clock of 3.6 turns the action into a miss.
                    if (danceComponent1.CurrentTime > (danceAction.Timeline + danceComponent1.normalGap))
                    {
                        hudManager.HitDanceAction(2, danceComponent1.DanceActionQueue.Count, !danceComponent1.isEnemy);
                        danceComponent1.DanceActionQueue.Dequeue();

                        string modWrongInput = danceComponent1.MapFailMods[danceAction.InputOrder];
                        ModHelper.ApplyMods(this.entityWorld, entityIndex, modWrongInput, "danceMods");

                        ApplyWrongHit(entityIndex);
                    }

                    // Both windows are tested against the front action. A pending InputOrder is
                    // then judged in this order: perfect match, normal match, wrong input inside a
                    // window, and press outside any window.
                    bool normalHit = DanceHelper.CheckGap(danceComponent1.CurrentTime, danceComponent1.normalGap, danceAction);
                    bool perfectHit = DanceHelper.CheckGap(danceComponent1.CurrentTime, danceComponent1.perfectGap, danceAction);

                    if (String.IsNullOrEmpty(danceComponent1.InputOrder) == false)
                    {
                        // Perfect is tested first, so a matching press that falls inside both
                        // windows earns perfectScore and result code 0 rather than normalScore and
                        // code 1. Each HitDanceAction call passes the queue count from before
                        // Dequeue.
                        if (perfectHit == true && danceAction.InputOrder == danceComponent1.InputOrder)
                        {
                            danceComponent1.CurrentScore += danceComponent1.perfectScore;
                            hudManager.HitDanceAction(0, danceComponent1.DanceActionQueue.Count, !danceComponent1.isEnemy);
                            hudManager.SetPoints(danceComponent1.CurrentScore, !danceComponent1.isEnemy);
                            danceComponent1.DanceActionQueue.Dequeue();
                            string modSuccess = danceComponent1.MapSuccessMods[danceAction.InputOrder];
                            ModHelper.ApplyMods(this.entityWorld, entityIndex, modSuccess, "danceMods");

                        }
                        else if (normalHit == true && danceAction.InputOrder == danceComponent1.InputOrder)
                        {
                            danceComponent1.CurrentScore += danceComponent1.normalScore;
                            hudManager.HitDanceAction(1, danceComponent1.DanceActionQueue.Count, !danceComponent1.isEnemy);
                            hudManager.SetPoints(danceComponent1.CurrentScore, !danceComponent1.isEnemy);
                            danceComponent1.DanceActionQueue.Dequeue();
                            string modSuccess = danceComponent1.MapSuccessMods[danceAction.InputOrder];
                            ModHelper.ApplyMods(this.entityWorld, entityIndex, modSuccess, "danceMods");
                        }
                        else if (normalHit == true || perfectHit == true)
                        {
                            hudManager.HitDanceAction(2, danceComponent1.DanceActionQueue.Count, !danceComponent1.isEnemy);
                            danceComponent1.DanceActionQueue.Dequeue();

                            string modWrongInput = danceComponent1.MapFailMods[danceAction.InputOrder];
                            ModHelper.ApplyMods(this.entityWorld, entityIndex, modWrongInput, "danceMods");

                            ApplyWrongHit(entityIndex);
                        }
                        else
                        {
                            hudManager.HitDanceAction(2, -1, !danceComponent1.isEnemy);
                            string modWrongInput = danceComponent1.MapFailMods[danceAction.InputOrder];
                            ModHelper.ApplyMods(this.entityWorld, entityIndex, modWrongInput, "danceMods");

                            ApplyWrongHit(entityIndex);
                        }

                        // Clearing the input means each press is judged exactly once.
                        danceComponent1.InputOrder = null;
                    }

                    this.danceComponents.SetElement(entityIndex, danceComponent1);
                }
            }
            else
            {
                // Without an active modifier, a finished or interrupted "DanceMove" ends the HUD
                // dance for this entity's flag value.
                int finishedIndex = this.modComponents[entityIndex].IsFinishedAndGetIndex("DanceMove");
                int interruptedIndex = this.modComponents[entityIndex].IsInterruptedAndGetIndex("DanceMove");

                if (finishedIndex >= 0 || interruptedIndex >= 0)
                {
                    ShaqFuGame.Instance.SessionHud.EndDance(!danceComponents[entityIndex].isEnemy);
                }
            }
        }

        public override void ProcessEntities(int entitiesCount)
        {
            if (this.CachedEntities == null) return;

            // When the player is dead, EndDance is called for both flag values and no entity is
            // processed that frame.
            if (this.healthComponents[this.entityWorld.PlayerIndex].IsDead == true)
            {
                ShaqFuGame.Instance.SessionHud.EndDance(true);
                ShaqFuGame.Instance.SessionHud.EndDance(false);

                return;
            }

            for (int i = 0; i < this.CachedEntities.Count; i++)
            {
                int index = this.CachedEntities[i];
                // Inactive cached entities are skipped.
                if (this.entityWorld.IsEntityActive(index) == false) continue;
                this.ProcessEntity(index);
            }
        }
    }
}
