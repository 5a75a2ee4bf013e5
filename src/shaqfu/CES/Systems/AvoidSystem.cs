/*
 * Drives enemy reactions to the player's power attacks and collects which enemies can show a power
 * context label. ProcessEntities skips everything while the player has the Shaqtus mod active;
 * otherwise it handles each living, active entity. For an entity facing the player, ProcessEntity
 * records its label position when it is within contextDistance and the player's power index
 * exceeds its own. When the player's AvoidComponent holds a power attack, ProcessEntity may also
 * issue the entity's avoid order and add avoidPowerAttack modifiers. End clears the player's
 * AttackIndex and hands the collected positions to the session HUD.
 */
using System;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.Extensions;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Core;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class AvoidSystem : EntitySystem
    {
        private EventedList<ModInventoryComponent> modInventoryComponents;
        private EventedList<ModComponent> modComponents;
        private EventedList<HealthComponent> healthComponents;
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<AvoidComponent> avoidComponents;
        private EventedList<BattleComponent> battleComponents;
        private EventedList<AttackComponent> attackComponents;
        private EventedList<ContextActionComponent> contextActionComponents;
        private EventedList<ContextSocketComponent> contextSocketComponents;
        private EventedList<ShaqCharacterControllerComponent> controllerComponents;
        /// <summary>
        /// Set once any entity issues an avoid order; after that, entities whose AvoidComponent is
        /// marked single are skipped. It is reset only in Begin.
        /// </summary>
        private bool single { get; set; }
        /// <summary>
        /// Default label height above the entity, used when its controller's contextLabelOffset is
        /// zero or less.
        /// </summary>
        static float LABEL_OFFSET = 2.65f;

        /// <summary>
        /// Maps an entity index to the world position of its context label. It is cleared in Begin
        /// and passed to the HUD in End. Dictionary.Add throws on a repeated key, so each entity
        /// may be added only once between those calls.
        /// </summary>
        Dictionary<int, Vector3> _powerContextEntities = new Dictionary<int, Vector3>();

        public AvoidSystem() : base(typeof (AvoidComponent))
        {
            
        }

        public AvoidSystem(params Type[] types) : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            avoidComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AvoidComponent>();
            battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
            attackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>();
            contextActionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ContextActionComponent>();
            contextSocketComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ContextSocketComponent>();
            controllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            single = false;
            _powerContextEntities.Clear();
        }

        public override void ProcessEntities(int entitiesCount)
        {
            if (modComponents[entityWorld.PlayerIndex].IsActive("Shaqtus")) return;
            if (CachedEntities != null)
            {
                for (var e = 0; e < CachedEntities.Count; e++)
                {
                    var entityIndex = CachedEntities[e];
                    if (!entityWorld.IsEntityActive(entityIndex) || healthComponents[entityIndex].IsDead) continue;
                    ProcessEntity(entityIndex);

                }
            }
        }

        protected override void End()
        {
            var playerIndex = entityWorld.PlayerIndex;
            if (avoidComponents != null)
            {
                // Resetting AttackIndex to -1 means a stored power attack is reacted to only until
                // the End of the pass in which it was seen.
                if (avoidComponents[playerIndex].AttackIndex >= 0)
                {
                    var avoid = avoidComponents[playerIndex];
                    avoid.AttackIndex = -1;
                    avoidComponents.SetElement(playerIndex, avoid);
                }
            }

            var sessionHud = ShaqFuGame.Instance.SessionHud;
            sessionHud.UpdateContextPower(_powerContextEntities);
        }

        public override void ProcessEntity(int entityIndex)
        {
            var index = entityWorld.PlayerIndex;
            var distance = (goComponents[entityIndex].transform.position - goComponents[index].transform.position).magnitude;
            // Opposite-facing check: if both forward.x values share a sign, the entity is skipped.
            // For example, 1 and 1 gives 1 > 0 and is skipped, while 1 and -1 gives -1 and passes.
            // A zero x also passes.
            if (goComponents[entityIndex].transform.forward.x * goComponents[index].transform.forward.x > 0)
                return;

            if (avoidComponents[entityIndex].contextDistance > 0)
            {
                if (distance < avoidComponents[entityIndex].contextDistance)
                {

                    // Only entities whose powerIndex is below the player's current power index,
                    // and which have no active IgnoreDamage mod, get a label position.
                    if (battleComponents[index].CurrentPowerIndex > avoidComponents[entityIndex].powerIndex)
                    {
                        if(!modComponents[entityIndex].IsActive("IgnoreDamage"))
                            _powerContextEntities.Add(entityIndex, GetContextPosition(entityIndex));
                    }
                    
                }
            }

            if (avoidComponents[index].AttackIndex < 0) return;
            var attackIndex = avoidComponents[index].AttackIndex;
            // The remaining steps run only while the attack stored at the player's AttackIndex has
            // attackType "power".
            if (attackComponents[attackIndex].attackType != "power") return;

            if (avoidComponents[entityIndex].single && single)
                return;
            var modComponent = modComponents[entityIndex];
            if (avoidComponents[entityIndex].distance > 0)
            {
                if (distance < avoidComponents[entityIndex].distance)
                {
                    // The avoid order replaces the Attack modifier and is sent through
                    // InputAttackOrder. It is skipped if the order is empty, a Context-type mod is
                    // active, or Attack is blocked.
                    if (!string.IsNullOrEmpty(avoidComponents[entityIndex].order) &&
                        !modComponent.IsActiveByType("Context") && !modComponent.IsAttackBlocked("Attack"))
                    {
                        modComponent.RemoveModifier("Attack");
                        modComponents.SetElement(entityIndex, modComponent);
                        var battleComponent = battleComponents[entityIndex];
                        battleComponent.InputAttackOrder = avoidComponents[entityIndex].order;
                        battleComponents.SetElement(entityIndex, battleComponent);
                        single = true;
                    }
                }
            }

            // avoidPowerAttack mods are added only when the entity has no active mod at all.
            if (modComponents[entityIndex].IsAnyActive()) return;
            if (modInventoryComponents[entityIndex].HasGroup("avoidPowerAttack"))
            {
                var mods = modInventoryComponents[entityIndex].GetGroup("avoidPowerAttack");
                
                foreach (var mod in mods)
                {
                    // A positive config float acts as a maximum distance: with 4 and a distance of
                    // 5, the mod is skipped. A value of zero or less means no limit.
                    if(mod.GetConfigFloatValue() > 0 && distance > mod.GetConfigFloatValue()) continue;
                    var m = modComponents[entityIndex];
                    // The modifier is added to a copy that is then written back with SetElement.
                    m.AddModifier(mod);
                    modComponents.SetElement(entityIndex, m);
                }
            }
        }

        private Vector3 GetContextPosition(int entityIndex)
        {
            var pos = goComponents[entityIndex].transform.position;
            // Without a socket name, the label sits above the entity: position (3, 0, 0) with
            // offset 0 gives (3, 2.65, 0). With a socket name, the socket's position is used when
            // found, otherwise the entity's, and Offset is added in both cases.
            if (string.IsNullOrEmpty(contextSocketComponents[entityIndex].socketName))
            {
                var contextOffset2 = controllerComponents[entityIndex].contextLabelOffset;
                if (contextOffset2 <= 0)
                    contextOffset2 = LABEL_OFFSET;
                pos += (Vector3.up * contextOffset2);
            }
            else
            {
                var socket =
                    goComponents[entityIndex].transform.FindInChildrenRecursively(
                        contextSocketComponents[entityIndex].socketName);
                if (null != (UnityEngine.Object) socket)
                {
                    pos = socket.position;
                }
                pos += contextSocketComponents[entityIndex].Offset;
            }
            return pos;
        }
    }
}
