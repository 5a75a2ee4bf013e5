/*
 * Gathers where context prompts should appear and hands them to the session HUD in End. Begin
 * clears the prompt dictionary and the hold position, and that state then builds up during
 * ProcessActiveOnly. Inactive entities are pruned from ActiveEntities. Each remaining entity with
 * a hold-context counter or a "Context" mod gets an entry holding its prompt position and whether
 * it is highlighted. The player is then handled: it either records a hold prompt position or
 * highlights its current context target. While the player is in the ShaqDiesel or Shaqtus moveset,
 * pruning still happens but no prompts are added.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Core.Enums;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.Extensions;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Utils.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class ContextActionUISystem : ActiveSystem
    {
        private EventedList<GameObjectComponent>            goComponents;
        private EventedList<ContextActionComponent>         contextActionComponents;
        private EventedList<ModComponent>                   modComponents;
        private EventedList<HoldComponent>                  holdComponents;
        private EventedList<HoldContextComponent>           holdContextComponents;
        private EventedList<RaycastComponent>               raycastComponents;
        private EventedList<ShaqCharacterControllerComponent> controllerComponents;
        private EventedList<ContextSocketComponent>         contextSocketComponents;
        
        /// <summary>
        /// Keyed by entity index; the value pairs the prompt's world position with whether that
        /// prompt is the highlighted one.
        /// </summary>
        private Dictionary<int, KeyValuePair<Vector3, bool>> contextActions = new Dictionary<int, KeyValuePair<Vector3, bool>>();

        /// <summary>
        /// Mods left out when checking whether the player's attack is blocked, so an "Attack" mod
        /// alone does not hide the player's prompt.
        /// </summary>
        private string[] _ignoreMods = new string[] { "Attack" }  ;

        /// <summary>
        /// Null unless the player is holding with at least one kick, in which case it holds the
        /// player's prompt position.
        /// </summary>
        private Vector3? contextActionPosition;

        public ContextActionUISystem() : base(typeof(ModComponent)) { }

        public ContextActionUISystem(params Type[] types) : base(types) { }

        protected override void Begin()
        {
            base.Begin();
            this.goComponents                   = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            this.contextActionComponents        = entityWorld.ComponentsManager.GetComponentsMapByType<ContextActionComponent>();
            this.modComponents                  = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            this.holdComponents                 = entityWorld.ComponentsManager.GetComponentsMapByType<HoldComponent>();
            this.holdContextComponents          = entityWorld.ComponentsManager.GetComponentsMapByType<HoldContextComponent>();
            this.raycastComponents              = entityWorld.ComponentsManager.GetComponentsMapByType<RaycastComponent>();
            this.controllerComponents           = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            this.contextSocketComponents        = entityWorld.ComponentsManager.GetComponentsMapByType<ContextSocketComponent>();

            contextActions.Clear();
            contextActionPosition = null;
        }

        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);

            // Resolves the named socket once at setup by searching the entity's children, so
            // GetContextPosition can read SocketTransform without a lookup.
            this.contextSocketComponents    = entityWorld.ComponentsManager.GetComponentsMapByType<ContextSocketComponent>();

            this.goComponents                = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>() ;

            if (null != this.contextSocketComponents)
            {
                if (!string.IsNullOrEmpty(contextSocketComponents[entityIndex].socketName))
                {
                    ContextSocketComponent csc = contextSocketComponents[entityIndex];
                    csc.SocketTransform = this.goComponents[entityIndex].transform.FindInChildrenRecursively(csc.socketName);
                    contextSocketComponents.SetElement(entityIndex, csc);
                }
            }
        }

        public override void ProcessActiveOnly()
        {
            int PlayerIndex = entityWorld.PlayerIndex;

            // context action in shaqtus and shaqdiesel moveset is disabled
            if (modComponents[PlayerIndex].IsActive("ShaqDiesel") || modComponents[PlayerIndex].IsActive("Shaqtus"))
            {
                // Walks backwards so RemoveIndexAt does not shift entries that have not been
                // visited yet.
                for (int actIdx = this.ActiveEntities.Total - 1; actIdx >= 0; --actIdx )
                {
                    if (!entityWorld.IsEntityActive(this.ActiveEntities.InnerList[actIdx], true)) this.ActiveEntities.RemoveIndexAt(actIdx);
                }

                return;
            }
            else
            {
                for (int actIdx = this.ActiveEntities.Total - 1; actIdx >= 0; --actIdx)
                {
                    if (!entityWorld.IsEntityActive(this.ActiveEntities.InnerList[actIdx], true))
                    {
                        this.ActiveEntities.RemoveIndexAt(actIdx);
                    }
                    else
                    {
                        int entityIndex = this.ActiveEntities.InnerList[actIdx];

                        // An entity with a hold-context Counter gets a prompt in two cases: the
                        // player has no hold target and a negative Timer, or the player's hold
                        // target is this entity. It is highlighted when it is that target or
                        // appears in the player's raycast hits. The continue skips the Context mod
                        // path for it.
                        if (null != holdContextComponents
                            &&  holdContextComponents[entityIndex].Counter > 0 && ( holdContextComponents[ PlayerIndex ].TargetIndex < 0 && holdContextComponents[PlayerIndex].Timer < 0 || holdContextComponents[PlayerIndex].TargetIndex == entityIndex))
                        {
                            if (!contextActions.ContainsKey(entityIndex))
                            {
                                // Entries are only added when missing, so an entity keeps the
                                // first position recorded since Begin.
                                contextActions.Add(entityIndex, GetKVP(entityIndex, holdContextComponents[PlayerIndex].TargetIndex == entityIndex || raycastComponents[PlayerIndex].Entities.FindIndex(entityIndex) >= 0));
                            }

                            continue;
                        }

                        if (modComponents[entityIndex].CurrentModifiers != null && modComponents[entityIndex].CurrentModifiers.Total > 0 && modComponents[entityIndex].GetModeByType("Context") != null)
                        {
                            this.ProcessEntity0(entityIndex);
                        }
                    }
                }

                // The player's own prompt is handled only while the player is active and its
                // attack is not blocked.
                if (entityWorld.IsEntityActive(PlayerIndex,false) && !ModHelper.IsAttackBlocked(modComponents[PlayerIndex],_ignoreMods))
                {
                    this.ProcessEntity1(PlayerIndex);
                }
            }
        }

        public void ProcessEntity0( int entityIndex)
        {
            KeyValuePair<Vector3, bool> kvp = GetKVP(entityIndex,false);
            if (!contextActions.ContainsKey(entityIndex))
            {
                contextActions.Add(entityIndex, kvp);
            }
        }

        public void ProcessEntity1(int entityIndex)
        {
            // While a hold with kicks is active, only the hold prompt position is recorded, and no
            // target is highlighted this frame.
            if ( holdComponents[entityIndex].IsActive() && holdComponents[entityIndex].KickCount > 0 )
            {
                contextActionPosition = GetContextPosition(entityIndex);
                return;
            }

            // Without context entries the player highlights nothing and contextActions is left as
            // built above.
            if (!contextActionComponents[entityIndex].HasEntities)
                return;

            int indx = contextActionComponents[entityIndex].TargetEntityIndex;

            // An existing entry for the target is replaced with a fresh position and the
            // highlighted flag set.
            if (contextActions.ContainsKey(indx))
            {
                KeyValuePair<Vector3, bool> kvp  = GetKVP(indx,true);
                contextActions[indx] = kvp;
            }
            else
            {
                // When the target has no entry yet, the prompt is placed by the target's position.
                var kvp = GetKVP(indx, true); 
                contextActions.Add(indx, kvp);
                contextActions[indx] = kvp;
            }
        }

        private Vector3 GetContextPosition(int entityIndex)
        {
            Vector3 position = goComponents[entityIndex].transform.position;

            // Without a socket name, the prompt sits above the entity's position by
            // contextLabelOffset, falling back to 2.65 when the offset is zero or less: an offset
            // of 0 places it at position + (0, 2.65, 0).
            if (string.IsNullOrEmpty(contextSocketComponents[entityIndex].socketName))
            {
                float offset = controllerComponents[entityIndex].contextLabelOffset;
                if (offset <= 0)
                {
                    offset = 2.65f;
                }
                position += (Vector3.up * offset);
            }
            else
            {
                // If the socket was not found at setup, the entity's own position is used, and
                // Offset is still added to it.
                if(null != contextSocketComponents[entityIndex].SocketTransform)
                {
                    position = contextSocketComponents[entityIndex].SocketTransform.position;
                }

                position += contextSocketComponents[entityIndex].Offset;
            }
            return position;
        }

        private KeyValuePair<Vector3,bool> GetKVP( int entityIndex, bool isActive)
        {
            KeyValuePair<Vector3, bool> kvp = new KeyValuePair<Vector3, bool>(GetContextPosition(entityIndex), isActive);
            return kvp;
        }

        protected override void End()
        {
            base.End();

            var sessionHud = ShaqFuGame.Instance.SessionHud;

            // The third argument is true when either "SpecialMove" or "DanceMove" is active on the
            // player, since IsActiveAndGetIndex returns a non-negative index in that case.
            sessionHud.UpdateContextAction
                (   this.contextActions , 
                    this.contextActionPosition , 
                    modComponents[entityWorld.PlayerIndex].IsActiveAndGetIndex("SpecialMove") >= 0 || modComponents[entityWorld.PlayerIndex].IsActiveAndGetIndex("DanceMove") >= 0
                );

            // Sends the player's position raised 2.65 units along Vector3.up.
            sessionHud.UpdatePlayerPosition(goComponents[entityWorld.PlayerIndex].transform.position + Vector3.up * 2.65f);
           
        }
    }
}
