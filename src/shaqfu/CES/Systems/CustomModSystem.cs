/*
 * Applies the effects of named modifiers on each entity's mod component every frame. Effects
 * include finisher movements, scaling, loot-group tagging, music swaps, attack-back toggling,
 * backstab teleports and animator float changes. Begin caches the component maps and the main
 * camera's grandparent transform; ProcessActiveOnly then runs ProcessEntity on each still-active
 * entity and on each interesting entity waiting to be activated. Most effects branch on whether a
 * modifier is currently active or has just finished, and one-shot effects also require IsStarted.
 * Component values are read into a local, changed and written back with SetElement so the maps
 * hold the update.
 */
using UnityEngine;
using System;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.CES.Structs;
using com.lordazo.shaqfu.CES.Components.Helpers;
using com.lordazo.shaqfu.Utils;

namespace com.lordazo.shaqfu.CES.Systems
{
    /// <summary>
    /// Entity system that, by default, is interested in entities carrying both CustomModComponent
    /// and ModComponent.
    /// </summary>
    public class CustomModSystem : ActiveSystem
    {
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<ModComponent> modComponents;
        private EventedList<FinisherCollectorComponent> finisherCollectorComponents;
        private EventedList<FinisherZoneComponent> finisherZoneComponents;
        private EventedList<SoundComponent> soundComponents;
        private EventedList<ScalerComponent> scalerComponents;
        private EventedList<BattleComponent> battleComponents;
        private EventedList<AttackComponent> attackComponents;
        private EventedList<AttackCollisionComponent> attackCollisionComponents;
        private EventedList<LootGenerationComponent> lootGenerationComponents;
        private EventedList<HackModComponent> hackModComponents;
        /// <summary>
        /// Grandparent of the main camera's transform; its local space positions finisher-camera
        /// targets, and it is looked up once in Begin.
        /// </summary>
        private Transform cameraParent;

        public CustomModSystem() 
    		:base(new Type[] { typeof(CustomModComponent), typeof(ModComponent) })
        { 

        }

        public CustomModSystem(params Type[] types)
            : base(types)
        {

        }

        /// <summary>
        /// Gives the entity's GameObject a ProxyBehaviour when it has none, storing it on the
        /// GameObjectComponent and clearing it. An existing proxy is left untouched, so repeated
        /// setup does not stack components.
        /// </summary>
        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);

            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            GameObjectComponent goComponent = goComponents[entityIndex];
            if (null == goComponent.gameObject.GetComponent<ProxyBehaviour>())
            {
                goComponent.proxyBehaivour = goComponent.gameObject.AddComponent<ProxyBehaviour>();
                goComponent.proxyBehaivour.Clear();
            }
            goComponents.SetElement(entityIndex, goComponent);
        }

        protected override void Begin()
        {
            base.Begin();

            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            finisherCollectorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<FinisherCollectorComponent>();
            finisherZoneComponents = entityWorld.ComponentsManager.GetComponentsMapByType<FinisherZoneComponent>();
            soundComponents = entityWorld.ComponentsManager.GetComponentsMapByType<SoundComponent>();
            scalerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ScalerComponent>();
            battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
            attackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>();
            attackCollisionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();
            lootGenerationComponents = entityWorld.ComponentsManager.GetComponentsMapByType<LootGenerationComponent>();
            // The hack-mod map is later null-checked before use, so entities can be processed
            // without it.
            hackModComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HackModComponent>();

            if (cameraParent == null)
            {
                // Requires Camera.main and a camera transform with at least two ancestors; any
                // missing link throws a NullReferenceException here.
                cameraParent = Camera.main.GetComponent<Transform>().parent.parent;
            }
        }

        public override void ProcessActiveOnly()
        {
            // Walks backwards so that RemoveIndexAt(i) only disturbs slots that were already
            // visited; inactive entities are pruned, the rest processed.
            for (int i = ActiveEntities.Total - 1; i >= 0; --i)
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

            // check entities to be actived
            for (int i = 0; i < entityWorld.EntitiesToActivate.Total; i++)
            {
                // Entities waiting to be activated are handled in the same frame, but only those
                // matching this system's component types.
                if (!Interests(entityWorld.EntitiesToActivate.InnerList[i]))
                {
                    continue;
                }
                ProcessEntity(entityWorld.EntitiesToActivate.InnerList[i]);
            }
        }

        /// <summary>
        /// Checks finisher kinds in a fixed priority: Finisher, FinisherCamera, FinisherUpstair,
        /// FinisherMortar, each active before finished. The first match is handled and the method
        /// returns, so at most one finisher effect runs per entity per frame.
        /// </summary>
        public void ProcessFinishers(int entityIndex)
        {
            int currentModIndex = -1;
            currentModIndex = modComponents[entityIndex].IsActiveAndGetIndex("Finisher");

            if (currentModIndex >= 0)
            {
                ProcessFinisher(entityIndex, "Finisher", modComponents[entityIndex].CurrentModifiers.InnerList[currentModIndex].FloatValueCopy, modComponents[entityIndex].CurrentModifiers.InnerList[currentModIndex].mod.GetConfigValue());
                return;
            }
            currentModIndex = modComponents[entityIndex].IsFinishedAndGetIndex("Finisher");
            if (currentModIndex >= 0)
            {
                ProcessFinisher(entityIndex, "Finisher", modComponents[entityIndex].FinishedModifiers.InnerList[currentModIndex].FloatValueCopy, modComponents[entityIndex].FinishedModifiers.InnerList[currentModIndex].mod.GetConfigValue());
                return;
            }
            currentModIndex = modComponents[entityIndex].IsActiveAndGetIndex("FinisherCamera");
            if (currentModIndex >= 0)
            {
                ProcessFinisherCamera(entityIndex, "FinisherCamera", modComponents[entityIndex].CurrentModifiers.InnerList[currentModIndex].FloatValueCopy, modComponents[entityIndex].CurrentModifiers.InnerList[currentModIndex].mod.GetConfigValue());
                return;
            }
            currentModIndex = modComponents[entityIndex].IsFinishedAndGetIndex("FinisherCamera");
            if (currentModIndex >= 0)
            {
                ProcessFinisherCamera(entityIndex, "FinisherCamera", modComponents[entityIndex].FinishedModifiers.InnerList[currentModIndex].FloatValueCopy, modComponents[entityIndex].FinishedModifiers.InnerList[currentModIndex].mod.GetConfigValue());
                return;
            }
            currentModIndex = modComponents[entityIndex].IsActiveAndGetIndex("FinisherUpstair");
            if (currentModIndex >= 0)
            {
                ProcessFinisherZone(entityIndex, modComponents[entityIndex].CurrentModifiers.InnerList[currentModIndex].TimeRemain, modComponents[entityIndex].CurrentModifiers.InnerList[currentModIndex].TimeInitial );
                return;
            }
            currentModIndex = modComponents[entityIndex].IsFinishedAndGetIndex("FinisherUpstair");
            if (currentModIndex >= 0)
            {
                // Passing zero remaining time makes the zone lerp land exactly on the socket and
                // fires the zone's selfMods group on this final frame.
                ProcessFinisherZone(entityIndex, 0f, modComponents[entityIndex].FinishedModifiers.InnerList[currentModIndex].mod.Time);
                return;
            }
            currentModIndex = modComponents[entityIndex].IsActiveAndGetIndex("FinisherMortar");
            if (currentModIndex >= 0)
            {
                ProcessFinisherMortat(entityIndex, 
                                        modComponents[entityIndex].CurrentModifiers.InnerList[currentModIndex].mod, 
                                        modComponents[entityIndex].CurrentModifiers.InnerList[currentModIndex].TimeRemain, 
                                        modComponents[entityIndex].CurrentModifiers.InnerList[currentModIndex].TimeInitial );
                return;
            }
            currentModIndex = modComponents[entityIndex].IsFinishedAndGetIndex("FinisherMortar");
            if (currentModIndex >= 0)
            {
                // With zero remaining time the arc parameter clamps to 1, so the entity ends at
                // its base height and the mortar area spawns.
                ProcessFinisherMortat(entityIndex, 
                                        modComponents[entityIndex].FinishedModifiers.InnerList[currentModIndex].mod, 
                                        0f, 
                                        modComponents[entityIndex].FinishedModifiers.InnerList[currentModIndex].mod.Time);
                return;
            }
        }

        public override void ProcessEntity(int entityIndex)
        {
            // Finishers run first, before every other modifier effect in this method.
            ProcessFinishers(entityIndex);

            // block modifier to destroy the axe
            var axeDropIndex = modComponents[entityIndex].IsActiveAndGetIndex("DropArmed");
            if (axeDropIndex >= 0)
            {
                // The drop happens only on frames where the modifier reports IsStarted, not on
                // every frame it stays active.
                if (modComponents[entityIndex].CurrentModifiers.InnerList[axeDropIndex].IsStarted())
                {
                    ModHelper.DropArmed(entityWorld, entityIndex, false);
                }
            }

            // While Scaler is active, the start routine runs each frame and guards itself against
            // reapplying. Once Scaler has finished, the scale is inverted back.
            int scalerModifierIndex = modComponents[entityIndex].IsActiveAndGetIndex("Scaler");
            if (scalerModifierIndex >= 0)
            {
                ProcessStartScaler(entityIndex, modComponents[entityIndex].CurrentModifiers.InnerList[scalerModifierIndex].mod);
            }
            else
            {
                int unScalerModifierIndex = modComponents[entityIndex].IsFinishedAndGetIndex("Scaler");
                if (unScalerModifierIndex >= 0)
                {
                    ProcessEndScaler(entityIndex, modComponents[entityIndex].FinishedModifiers.InnerList[unScalerModifierIndex].mod);
                }
            }

            int lootGenerationModifierIndex = modComponents[entityIndex].IsActiveAndGetIndex("GenerateLoot");
            if (lootGenerationModifierIndex >= 0)
            {
                // On start, tags the loot generator with the modifier's config value as its
                // DirtyGroup.
                if (modComponents[entityIndex].CurrentModifiers.InnerList[lootGenerationModifierIndex].IsStarted())
                {
                    LootGenerationComponent lootGenerationComponent = lootGenerationComponents[entityIndex];
                    lootGenerationComponent.DirtyGroup = modComponents[entityIndex].CurrentModifiers.InnerList[lootGenerationModifierIndex].mod.GetConfigValue();
                    lootGenerationComponents.SetElement(entityIndex, lootGenerationComponent);
                }
            }

            // The theme changes when the modifier starts and is restored on the frame the modifier
            // is reported finished.
            int changeMusicIndex = modComponents[entityIndex].IsActiveAndGetIndex("ChangeMusic");
            if (changeMusicIndex >= 0)
            {
                if (modComponents[entityIndex].CurrentModifiers.InnerList[changeMusicIndex].IsStarted())
                {
                    SoundHelper.ChangeMusicTheme(entityWorld, modComponents[entityIndex].CurrentModifiers.InnerList[changeMusicIndex].mod.GetConfigValue());
                }
            }
            else
            {
                int restoreMusicIndex = modComponents[entityIndex].IsFinishedAndGetIndex("ChangeMusic");
                if (restoreMusicIndex >= 0)
                {
                    SoundHelper.RestoreMusicTheme(entityWorld);
                }
            }

            // The config value is split on ';' and its first token is the attack order key, e.g.
            // "heavy;x" gives "heavy". On start the matching attack entity is activated with its
            // AttackComponent disabled and its collision enabled. On finish this is reversed: the
            // entity is deactivated, the component re-enabled with targets cleared, and collision
            // disabled.
            int attackBackIndex = modComponents[entityIndex].IsActiveAndGetIndex("AttackBack");
            if (attackBackIndex >= 0)
            {
                if (modComponents[entityIndex].CurrentModifiers.InnerList[attackBackIndex].IsStarted())
                {
                    string[] token = modComponents[entityIndex].CurrentModifiers.InnerList[attackBackIndex].mod.GetConfigValue().Split(new char[] { ';' });

                    string attackBackOrder = token[0];
                    var attackIndex = GetAttackIndex(entityIndex, attackBackOrder);
                    if (attackIndex >= 0)
                    {
                        entityWorld.ActivateEntity(attackIndex, false);
                        AttackComponent attackComponent = attackComponents[attackIndex];
                        attackComponent.IsDisabled = true;
                        attackComponents.SetElement(attackIndex, attackComponent);
                        AttackCollisionComponent attackCollisionComponent = attackCollisionComponents[attackIndex];
                        attackCollisionComponent.IsEnabled = true;
                        attackCollisionComponents.SetElement(attackIndex, attackCollisionComponent);
                    }
                }
            }
            else
            {
                var attackFinishedIndex = modComponents[entityIndex].IsFinishedAndGetIndex("AttackBack");
                if (attackFinishedIndex >= 0)
                {
                    string[] token = modComponents[entityIndex].FinishedModifiers.InnerList[attackFinishedIndex].mod.GetConfigValue().Split(new char[] { ';' });

                    string attackBackOrder = token[0];
                    var attackIndex = GetAttackIndex(entityIndex, attackBackOrder);
                    if (attackIndex >= 0)
                    {
                        entityWorld.DeactivateEntity(attackIndex, true);
                        AttackComponent attackComponent = attackComponents[attackIndex];
                        attackComponent.IsDisabled = false;
                        attackComponent.ClearTargets();
                        attackComponents.SetElement(attackIndex, attackComponent);
                        AttackCollisionComponent attackCollisionComponent = attackCollisionComponents[attackIndex];
                        attackCollisionComponent.IsEnabled = false;
                        attackCollisionComponents.SetElement(attackIndex, attackCollisionComponent);
                    }
                }
            }

            // attack teleport modifier
            var attackTeleportFinishedIndex = modComponents[entityIndex].IsFinishedAndGetIndex("AttackTeleport");
            // Teleports only when the modifier finishes. "backstab" claims the slot, asks for the
            // slot position using the config float, snaps it to the ground and moves there.
            // "backstabBack" returns to the stored origin and releases the slot. Any other value
            // does nothing.
            if (attackTeleportFinishedIndex >= 0)
            {
                var configMod = modComponents[entityIndex].FinishedModifiers.InnerList[attackTeleportFinishedIndex].mod;
                var configValue = configMod.GetConfigValue();
                if (configValue == "backstab")
                {
                    SlotManager.Instance.TakeBackstabSlot(entityIndex, goComponents[entityIndex].transform.position);
                    var to = SlotManager.Instance.GetBackstabSlotPosition(configMod.GetConfigFloatValue());

                    to = PhysicsUtils.GetGroundPosition(entityIndex, to, 50f, 10f);

                    goComponents[entityIndex].transform.position = to;
                }
                else if (configValue == "backstabBack")
                {
                    var toOrigin = SlotManager.Instance.GetBackstabOrigPosition();
                    SlotManager.Instance.ReleaseBackstabSlot();

                    goComponents[entityIndex].transform.position = toOrigin;
                }
            }

            // hack, change float anim
            var changeFloatStartedIndex = modComponents[entityIndex].IsActiveAndGetIndex("ChangeFloatAnim");
            // Moves an animator float by the config rate per second. For example, 1.0 at a rate of
            // -2 with deltaTime 0.1 gives 0.8. Reaching zero or below clamps to 0 and removes the
            // modifier, so here only a falling value ends it.
            if (changeFloatStartedIndex >= 0)
            {
                var mod = modComponents[entityIndex].CurrentModifiers.InnerList[changeFloatStartedIndex];
                var animParam = mod.mod.GetConfigValue();
                var movePerSec = mod.mod.GetConfigFloatValue();
                float animParamValue = goComponents[entityIndex].animator.GetFloat(animParam);
                animParamValue += movePerSec * Time.deltaTime;
                if (animParamValue <= 0)
                {
                    animParamValue = 0;
                    modComponents[entityIndex].RemoveModifier("ChangeFloatAnim");
                }
                goComponents[entityIndex].animator.SetFloat(animParam, animParamValue);
            }

            // Watches the observed animator float while it is at least 0.1. Any change larger than
            // 1e-3 records the new value and restarts the count. An unchanged value counts one
            // frame, except while the player has SpecialMove active. After 60 counted frames the
            // float and the stored state are reset to zero; values below 0.1 leave the state
            // untouched.
            if (hackModComponents != null)
            {
                if (hackModComponents[entityIndex].IsCreated)
                {
                    var animParamValue = goComponents[entityIndex].animator.GetFloat(hackModComponents[entityIndex].floatParamObserver);
                    if ( animParamValue >= 0.1f )
                    {
                        var hackModComponent = hackModComponents[entityIndex];
                        if (Math.Abs(hackModComponent.CurrentFloatValue - animParamValue) > 1e-3f)
                        {
                            hackModComponent.CurrentFloatValue = animParamValue;
                            hackModComponent.TotalFrames = 0;
                        }
                        else
                        {
                            // Reads the player's mod component, not this entity's, to pause the
                            // counter during the player's special move.
                            bool isSpecialMove = modComponents[entityWorld.PlayerIndex].IsActive("SpecialMove");
                            if (!isSpecialMove)
                            {
                                ++hackModComponent.TotalFrames;
                            }
                        }

                        if (hackModComponent.TotalFrames >= 60)
                        {
                            hackModComponent.TotalFrames = 0;
                            hackModComponent.CurrentFloatValue = 0;
                            goComponents[entityIndex].animator.SetFloat(hackModComponent.floatParamObserver, 0f);
                            Debug.Log("<color=red>(!) Hack for nazi woman float param</color>" );
                        }
                        hackModComponents.SetElement(entityIndex, hackModComponent);
                    }
                }
            }
        }

        /// <summary>
        /// Maps an attack order key to the attack entity index through the battle component,
        /// returning -1 when the key is not registered.
        /// </summary>
        private int GetAttackIndex(int entityIndex, string attackBackOrder)
        {
            BattleComponent battleComponent = battleComponents[entityIndex];
            if (!battleComponent.attackOrdersDict.ContainsKey(attackBackOrder))
            {
                return -1;
            }
            var attackGo = battleComponent.attackOrdersDict[attackBackOrder];
            var attackIndex = battleComponent.GetAttackIndex(attackGo);
            return attackIndex;
        }

        /// <summary>
        /// Ends a scaling effect by inverting the scaler and enabling it so it plays the scale
        /// back.
        /// </summary>
        private void ProcessEndScaler(int entityIndex, IMod finishedMod)
        {
            ScalerComponent scalerComponent = scalerComponents[entityIndex];
            scalerComponent.InvertScale();
            scalerComponent.IsDisabled = false;
            scalerComponents.SetElement(entityIndex, scalerComponent);
        }

        /// <summary>
        /// Skips work when the scaler is already enabled and not inverted, i.e. already scaling up.
        /// Otherwise it scales from the current localScale, or from the stored OrigScale when
        /// mid-inversion, so a restart does not compound. For example, an original of (1,1,1) with
        /// factor 1.5 targets (1.5,1.5,1.5).
        /// </summary>
        private void ProcessStartScaler(int entityIndex, IMod currentModifier)
        {
            if (!scalerComponents[entityIndex].IsDisabled && !scalerComponents[entityIndex].IsInverted)
            {
                return;
            }
            ScalerComponent scalerComponent = scalerComponents[entityIndex];
            Vector3 origScaleVector3 = goComponents[entityIndex].transform.localScale;
            if (scalerComponent.IsInverted)
            {
                origScaleVector3 = scalerComponent.OrigScale;
            }
            Vector3 newScaleVector3 = origScaleVector3 * currentModifier.GetConfigFloatValue();
            scalerComponent.IsDisabled = false;
            scalerComponent.ApplyCustom(origScaleVector3, newScaleVector3);
            scalerComponents.SetElement(entityIndex, scalerComponent);
        }

        /// <summary>
        /// Pushes the entity along world +Z at floatValue units per second. A ray is cast on the
        /// Level layer from one unit above the position, reaching the capsule radius plus this
        /// frame's step. For example, radius 0.5, speed 10 and deltaTime 0.02 give a 0.7 reach. On
        /// a hit the entity is placed against the wall, a Sound modifier built from value is added,
        /// the finisher is removed and velocity is zeroed. A collider that is not a CapsuleCollider
        /// throws on the cast.
        /// </summary>
        private void ProcessFinisher(int entityIndex, string modName, float floatValue, string value)
        {
            RaycastHit hit;
            float distancePerFixedUpdate = floatValue;
            float entityRadius = ((CapsuleCollider)goComponents[entityIndex].collider).radius;
            float maxRaycastDistance = entityRadius + distancePerFixedUpdate * Time.deltaTime;

            if (Physics.Raycast(goComponents[entityIndex].transform.position + Vector3.up, Vector3.forward, out hit, maxRaycastDistance, 1 << LayerMask.NameToLayer("Level")))
            {
                // Subtracting the radius from the hit distance leaves the capsule's front surface
                // touching the wall instead of overlapping it.
                goComponents[entityIndex].rigidBody.MovePosition(goComponents[entityIndex].transform.position + (hit.distance - entityRadius) * Vector3.forward);

                ModComponent modComponent = modComponents[entityIndex];
                BaseMod stopFinisherMod = new BaseMod("Sound");
                stopFinisherMod.AddStringListFromRawString("soundTriggers", value);
                modComponent.AddModifier(stopFinisherMod);
                modComponent.RemoveModifier(modName, true);

                modComponents.SetElement(entityIndex, modComponent);
                goComponents[entityIndex].rigidBody.velocity = Vector3.zero;
            }
            else
            {
                goComponents[entityIndex].rigidBody.MovePosition(goComponents[entityIndex].transform.position + Vector3.forward * distancePerFixedUpdate * Time.deltaTime);
            }
        }

        /// <summary>
        /// Flies the entity toward a point in the camera parent's space, (-1 + entityIndex % 3, -2,
        /// 5), giving up to three side-by-side lanes. For example, entity 7 gets x = 0. When this
        /// frame's step would overshoot, the entity snaps to the point, a pooled entity named by
        /// value may be spawned there, and the modifier is removed. Otherwise the entity moves one
        /// step along the direction.
        /// </summary>
        private void ProcessFinisherCamera(int entityIndex, string modName, float floatValue, string value)
        {
            Vector3 cameraParentPos = cameraParent.localToWorldMatrix.MultiplyPoint(new Vector3(-1 + (entityIndex % 3), -2, 5)) - goComponents[entityIndex].transform.position;
            float movePerSecond = floatValue;
            if (movePerSecond * Time.deltaTime > cameraParentPos.magnitude)
            {
                ModComponent modComponent = modComponents[entityIndex];
                {
                    if (!String.IsNullOrEmpty(value))
                    {
                        int headIndex = entityWorld.EntityPool.GetFreeEntity(value);
                        if (headIndex >= 0)
                        {
                            entityWorld.ActivateEntity(headIndex, false);

                            if (!String.IsNullOrEmpty(soundComponents[headIndex].soundTrigger))
                            {
                                // The sound plays at the entity's position before the snap, since
                                // MovePosition runs afterwards.
                                AudioManager.Instance.PlaySound(soundComponents[headIndex].soundTrigger, goComponents[entityIndex].transform.position);
                            }

                            GameObjectComponent goHeadComponent = goComponents[headIndex];
                            goHeadComponent.transform.position = goComponents[entityIndex].transform.position + cameraParentPos;
                            goComponents.SetElement(headIndex, goHeadComponent);
                        }
                    }

                    modComponent.RemoveModifier(modName, true);
                    modComponents.SetElement(entityIndex, modComponent);
                }
                goComponents[entityIndex].rigidBody.MovePosition(goComponents[entityIndex].transform.position + cameraParentPos);
                goComponents[entityIndex].rigidBody.velocity = Vector3.zero;
            }
            else
            {
                goComponents[entityIndex].rigidBody.MovePosition(goComponents[entityIndex].transform.position + cameraParentPos.normalized * movePerSecond * Time.deltaTime);
            }
        }

        /// <summary>
        /// Pulls the entity onto its zone socket, scaling its offset by
        /// remaining/previous-remaining time each frame. For example, with remaining 0.5, deltaTime
        /// 0.5 and an offset of (2,0,0), the new offset is (1,0,0). The offset reaches zero exactly
        /// when time runs out, even if the socket moves. The animator float tracks progress from 0
        /// to 1, and at zero time the zone applies its selfMods group.
        /// </summary>
        private void ProcessFinisherZone(int entityIndex, float timeRemain, float timeInitial)
        {
            if (!goComponents[entityIndex].rigidBody.isKinematic)
            {
                goComponents[entityIndex].rigidBody.isKinematic = true;
            }

            Vector3 entityPosition = goComponents[entityIndex].transform.position;
            int zoneIndex = finisherCollectorComponents[entityIndex].FinisherZone;
            Vector3 zoneSocket = finisherZoneComponents[zoneIndex].GetSocket(entityIndex).position;
            Vector3 zoneScalarPos = timeInitial / ((timeRemain + Time.deltaTime)) * (entityPosition - zoneSocket * (1 - (timeRemain + Time.deltaTime) / timeInitial));
            goComponents[entityIndex].transform.position = Vector3.Lerp(zoneSocket, zoneScalarPos, timeRemain / timeInitial);
            goComponents[entityIndex].animator.SetFloat("PoleDeathFloat", Mathf.Clamp01(1f - timeRemain / timeInitial));

            if (timeRemain <= 0)
            {
                ModHelper.ApplyModGroup(entityWorld, zoneIndex, "selfMods", zoneIndex);
            }
        }

        /// <summary>
        /// Moves the entity on a vertical arc of height H, the config float, following 4H(t - t²),
        /// which peaks at H when t = 0.5. Each frame removes the previous frame's offset and adds
        /// the current one, so horizontal movement is untouched. Nothing happens until the
        /// remaining time drops below the initial time.
        /// </summary>
        private void ProcessFinisherMortat(int entityIndex, IMod mod, float timeRemain, float timeInitial)
        {
            if (!goComponents[entityIndex].rigidBody.isKinematic)
            {
                goComponents[entityIndex].rigidBody.isKinematic = true;
            }
            if (timeRemain >= timeInitial)
            {
                return;
            }

            Vector3 entityPosition = goComponents[entityIndex].transform.position;
            float tf = 1 - (timeRemain + Time.deltaTime) / timeInitial;
            float zoneScalarPos = entityPosition.y - 4 * mod.GetConfigFloatValue() * (tf - tf * tf);
            tf = Mathf.Clamp01(1f - timeRemain / timeInitial );
            entityPosition.y = zoneScalarPos + 4 * mod.GetConfigFloatValue() * (tf - tf * tf);
            goComponents[entityIndex].transform.position = entityPosition;
            goComponents[entityIndex].animator.SetFloat("PoleDeathFloat", Mathf.Clamp01(tf));

            // When the arc completes and a pool name is configured, a pooled area entity is
            // spawned at the landing point with its attack collision enabled.
            if ( tf >= 1 && !String.IsNullOrEmpty(mod.GetConfigValue()) )
            {
                var mortarAreaIndex = entityWorld.EntityPool.GetFreeEntity(mod.GetConfigValue());
                if (mortarAreaIndex >= 0)
                {
                    entityWorld.ActivateEntity(mortarAreaIndex, false);
                    goComponents[mortarAreaIndex].transform.position = entityPosition;
                    AttackCollisionComponent attackCollisionComponent = attackCollisionComponents[mortarAreaIndex];
                    attackCollisionComponent.IsEnabled = true;
                    attackCollisionComponents.SetElement(mortarAreaIndex, attackCollisionComponent);
                }
            }
        }
    }
}
