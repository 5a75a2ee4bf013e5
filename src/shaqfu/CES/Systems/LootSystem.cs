/*
 * Runs loot pickups. Each cached loot entity counts down a generation timer. It then waits until
 * the current player's socket, raised by dy, comes within pickupRadius, and at that point locks
 * the player as its target. Later updates steer the loot toward that target through its
 * MoverComponent until it is within one unit. It then grants health and energy, applies mod
 * groups, counts the pickup and deactivates the entity. Each component is read, changed and stored
 * back with SetElement, so a change only lasts once that call is made. DeactivateEntity undoes the
 * layer change and resets the LootComponent.
 */
using System;

using com.lordazo.DRAROLOR;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;

using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Helpers;
using com.lordazo.shaqfu.CES.Components.Mods;

using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.Managers;

using com.lordazo.shaqfu.Core;

using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    /// <summary>
    /// With the parameterless constructor, the system handles entities that have a LootComponent.
    /// </summary>
    public class LootSystem : EntitySystem
    {
        /// <summary>
        /// These component maps are indexed by entity index and stay null until Begin assigns them.
        /// </summary>
        EventedList<GameObjectComponent> goComponents;
        EventedList<LootComponent> lootComponents;
        EventedList<MoverComponent> moverComponents;
        EventedList<EnergyComponent> energyComponents;
        EventedList<HealthComponent> healthComponents;
        EventedList<ModInventoryComponent> modInventoryComponents;
        EventedList<ModComponent> modComponents;
        EventedList<BattleStatsComponent> battleStatsComponents;
        EventedList<ActorComponent> actorComponents;
        EventedList<BattleSpawnComponent> spawnComponents;
        EventedList<ContextSocketComponent> contextSocketComponents;

        public LootSystem() : base(typeof(LootComponent))
        {
        }

        public LootSystem(params Type[] types) : base(types)
        {
        }

        /// <summary>
        /// Begin must run before any processing, because every map used below is fetched here.
        /// </summary>
        protected override void Begin()
        {
            base.Begin();

            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            lootComponents = entityWorld.ComponentsManager.GetComponentsMapByType<LootComponent>();
            moverComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MoverComponent>();
            energyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EnergyComponent>();
            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();

            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            battleStatsComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleStatsComponent>();
            actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
            spawnComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent>();
            contextSocketComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ContextSocketComponent>();
        }

        public override void ProcessEntities(int entitiesCount)
        {
            if (CachedEntities != null)
            {
                for (int ii = 0; ii < CachedEntities.Count; ii++)
                {
                    int eIndex = CachedEntities[ii];

                    if (!entityWorld.IsEntityActive(eIndex)) continue;

                    // While the player actor at entityWorld.PlayerIndex is dead, no loot is
                    // processed at all.
                    if (actorComponents[entityWorld.PlayerIndex].IsDead) continue;

                    ProcessEntity(eIndex);
                }
            }
        }

        public override void ProcessEntity(int i)
        {
            LootComponent lootComponent = lootComponents[i];

            // The timer is only stored while it is still positive. For example, starting at 0.5
            // with a deltaTime of 0.02, it passes zero after about 25 updates and the code
            // continues.
            lootComponent.GenerationTimer -= Time.deltaTime;
            if (lootComponent.GenerationTimer > 0f)
            {
                lootComponents.SetElement(i, lootComponent);
                return;
            }

            int playerIndex = ModHelper.GetCurrentPlayerIndex(entityWorld);

            Vector3 playerPos = contextSocketComponents[playerIndex].SocketTransform.position;
            // dy moves the aim point vertically, and both the pickup range and the homing use that
            // point.
            playerPos.y += lootComponent.dy;

            if (lootComponent.TargetId < 0)
            {
                Vector3 dTrg = goComponents[i].transform.position - playerPos;
                // Squared distances avoid a square root. With pickupRadius 3 the limit is 9, so an
                // offset of (2,2,0), which squares to 8, is in range.
                if (dTrg.sqrMagnitude > lootComponent.pickupRadius * lootComponent.pickupRadius)
                {
                    return;
                }

                // Once TargetId is non-negative, this range check is skipped on later updates
                // until Reset runs.
                lootComponent.TargetId = playerIndex;
                lootComponents.SetElement(i, lootComponent);

                int lootedLayer = SFConstants.LAYER_ENEMIES_INACTIVE;
                goComponents[i].gameObject.layer = lootedLayer;

                // selfMods is applied with -1 as its last argument, while activateMods targets the
                // player and passes the loot index.
                ModHelper.ApplyModGroup(entityWorld, i, "selfMods", -1);
                ModHelper.ApplyModGroup(entityWorld, playerIndex, "activateMods", i);
            }

            if (lootComponent.TargetId < 0)
            {
                return;
            }

            ActorComponent targetActor = actorComponents[lootComponent.TargetId];

            Vector3 dPos = goComponents[i].transform.position;
            Vector3 dTarget = playerPos - dPos;
            // Within one unit (squared distance at most 1), the loot is delivered. Otherwise it
            // keeps homing.
            if (dTarget.sqrMagnitude <= 1f)
            {
                // A null or empty acceptTypes accepts any actor. A mismatch deactivates the loot
                // without granting anything.
                if (lootComponent.acceptTypes != null && lootComponent.acceptTypes.Length > 0)
                {
                    bool ok = false;
                    foreach (string t in lootComponent.acceptTypes)
                    {
                        if (targetActor.actorType == t)
                        {
                            ok = true;
                            break;
                        }
                    }
                    if (!ok)
                    {
                        Deactivate(i);
                        return;
                    }
                }

                if (lootComponent.health > 0f)
                {
                    HealthComponent healthComponent = healthComponents[lootComponent.TargetId];
                    healthComponent.Change(lootComponent.health);
                    healthComponents.SetElement(lootComponent.TargetId, healthComponent);
                }

                if (lootComponent.energy > 0f)
                {
                    EnergyComponent energyComponent = energyComponents[lootComponent.TargetId];
                    // The full state is captured before energy is added, so the sound plays only
                    // on the change to full. For example, 80 of 100 plus 30 plays it, while 100 of
                    // 100 plus 30 does not.
                    bool filled = energyComponent.energy >= energyComponent.maxEnergy;
                    energyComponent.AddEnergy(lootComponent.energy);
                    if(!filled && energyComponent.energy >= energyComponent.maxEnergy)
                    {
                        AudioManager.Instance.PlaySound("fullEnergy", dPos);
                    }
                    energyComponents.SetElement(lootComponent.TargetId, energyComponent);
                }

                // targetMods is applied after health and energy, with the loot index passed as the
                // source.
                ModHelper.ApplyModGroup(entityWorld, lootComponent.TargetId, "targetMods", i);

                BattleStatsComponent battleStats = battleStatsComponents[lootComponent.TargetId];
                battleStats.TotalPickupLoot += 1;
                battleStatsComponents.SetElement(lootComponent.TargetId, battleStats);

                // lootComponent is a local value read before this call, so the alert, camera and
                // cutscene settings below are still available after deactivation.
                Deactivate(i);

                if (!string.IsNullOrEmpty(lootComponent.alert))
                {
                    SessionHUDManager hm = ShaqFuGame.Instance.SessionHud;
                    hm.ShowAlert(lootComponent.alert);
                }

                if (lootComponent.cameraOnTarget)
                {
                    SessionCameraManager camMgr = ShaqFuGame.Instance.SessionCamera;
                    // The camera focus keeps only the player's x coordinate, and y and z stay
                    // zero.
                    Vector3 focus = Vector3.zero;
                    focus.x = playerPos.x;
                    camMgr.TargetPosition = focus;
                }

                if (lootComponent.cutscene != null && lootComponent.cutscene.Length > 0)
                {
                    BattleHelper.StartCutscene(entityWorld, lootComponent.cutscene);
                    SoundHelper.StartVODialogue(entityWorld);
                }
            }
            else
            {
                // Velocity is recomputed on every update from the player's current socket
                // position, so the loot follows a moving player at moveSpeed.
                Vector3 moveDir = dTarget.normalized * lootComponent.moveSpeed;
                MoverComponent moverComponent = moverComponents[i];
                moverComponent.Velocity = moveDir;
                moverComponents.SetElement(i, moverComponent);
            }
        }

        /// <summary>
        /// If the spawn component defines a "pickup" object, this queues that event and sets
        /// AutoDeactivate instead of deactivating right away. Otherwise the entity is deactivated
        /// at once through the world.
        /// </summary>
        private void Deactivate(int entityIndex)
        {
            BattleSpawnComponent spawnComponent = spawnComponents[entityIndex];
            if (spawnComponent.SpawnObjects != null && spawnComponent.SpawnObjects.ContainsKey("pickup"))
            {
                spawnComponent.AddEvent("pickup");
                spawnComponent.AutoDeactivate = true;
                spawnComponents.SetElement(entityIndex, spawnComponent);
            }
            else {
                entityWorld.DeactivateEntity(entityIndex);
            }
        }

        /// <summary>
        /// The entity goes back to the loot layer, reversing the inactive-enemy layer set on
        /// lock-on. Reset is then stored back into the LootComponent.
        /// </summary>
        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);

            int lootedLayer = SFConstants.LAYER_LOOT;
            goComponents[entityIndex].gameObject.layer = lootedLayer;

            LootComponent lootComponent = lootComponents[entityIndex];
            lootComponent.Reset();
            lootComponents.SetElement(entityIndex, lootComponent);
        }
    }
}
