/*
 * Moves a player to a checkpoint when it stays inside a teleport trigger. SetupEntity makes sure
 * the teleport object has a ProxyBehaviour, whose triggersStay list is read later. On each
 * processed frame, with the entity active and no zone active, the first staying collider is
 * resolved by name to an entity, and that entity's hit ActorId selects the transform to move. The
 * level's last checkpoint is updated and the camera moves to the player. The teleport entity is
 * then deactivated, so the check at the top stops it from firing again, and the "Teleport" sound
 * plays at the destination.
 */
using System;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Model;
using com.lordazo.shaqfu.Utils.Collections;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class TeleportSystem : EntitySystem
    {
        private EventedList<GameObjectComponent> goComponents;
        
        private EventedList<TeleportComponent> teleportComponents;
        private EventedList<HitComponent> hitComponents;
        private EventedList<TransformComponent> transformComponents;

        public TeleportSystem() : base(typeof(TeleportComponent))
        {
        }

        public TeleportSystem(params Type[] types) : base(types)
        {
        }

        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);
            
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();

            GameObjectComponent goCmp = goComponents[entityIndex];

            // A ProxyBehaviour is added only when none exists; in that case the component's
            // proxyBehaivour field is set and cleared before being written back.
            if (null == goCmp.gameObject.GetComponent<ProxyBehaviour>())
            {
                goCmp.proxyBehaivour = goCmp.gameObject.AddComponent<ProxyBehaviour>();
                goCmp.proxyBehaivour.Clear(); goComponents.SetElement (entityIndex, goCmp);
            }


        }

        protected override void Begin()
        {
            base.Begin();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            teleportComponents = entityWorld.ComponentsManager.GetComponentsMapByType<TeleportComponent>();
            hitComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HitComponent>();
            transformComponents = entityWorld.ComponentsManager.GetComponentsMapByType<TransformComponent>();
        }

        public override void ProcessEntity(int i)
        {
            if (!entityWorld.IsEntityActive(i))
            {
                return;
            }
            // While a zone is active, the teleport does nothing.
            if (ZoneManager.Instance.IsZoneActive()) { return; }
            ReuseList<Collider> lstOther = goComponents[i].proxyBehaivour.triggersStay;
            // Nothing is touching the trigger, so there is nothing to teleport.
            if (lstOther.Total <= 0)
            {
                return;
            }
            // LastCheckPoint comes from the checkpoint field, while the destination position below
            // comes from the separate checkPoint field.
            LevelManager.Instance.LastCheckPoint = teleportComponents[i].checkpoint;

            // Only the first collider in the list is used; any others are ignored.
            string strEntName = lstOther.InnerList[0].name;
            int iPlayerIndex = EntityWorld.GetIndexByName(strEntName);
            CheckPoint checkpoint = teleportComponents[i].checkPoint;
            // The player's ActorId is used as the index into transformComponents for the move.
            int playerActorId = hitComponents[iPlayerIndex].ActorId;
            transformComponents[playerActorId].SetPosition(checkpoint.position);
            SessionCameraManager sessionCamera = ShaqFuGame.Instance.SessionCamera;
            sessionCamera.MoveToPlayer();
            entityWorld.DeactivateEntity(i);
            AudioManager.Instance.PlaySound("Teleport", checkpoint.position);
        }
    }
}
