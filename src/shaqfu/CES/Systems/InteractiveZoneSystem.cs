/*
 * Turns a trigger volume into a zone that reacts when something enters or leaves it. SetupEntity
 * makes sure the GameObject has a ProxyBehaviour and sizes its BoxCollider from the component.
 * ProcessEntity reads the proxy's triggersStay count and acts only on the frame the inside or
 * outside state changes. On entry it may play a voice dialogue, after applying the player's
 * "releaseTargetMods", and it adds ambient themes; on exit it removes them.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Helpers;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Managers;
using System;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems {
    public class InteractiveZoneSystem : EntitySystem {
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<ModInventoryComponent> modInventoryComponents;
        private EventedList<ModComponent> modComponents;
        private EventedList<HitComponent> hitComponents;
        private EventedList<InteractiveZoneComponent> interactiveComponents;

        //======================================================================================================
        public InteractiveZoneSystem()
            : base(typeof(InteractiveZoneComponent)) {
        }

        //======================================================================================================
        public InteractiveZoneSystem(params Type[] types)
            : base(types) {
        }

        //======================================================================================================
        protected override void Begin() {
            base.Begin();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            hitComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HitComponent>();
            interactiveComponents = entityWorld.ComponentsManager.GetComponentsMapByType<InteractiveZoneComponent>();
        }

        //======================================================================================================
        public override void SetupEntity(int entityIndex) {
            base.SetupEntity(entityIndex);
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            interactiveComponents = entityWorld.ComponentsManager.GetComponentsMapByType<InteractiveZoneComponent>();

            GameObjectComponent goc = goComponents[entityIndex];
            // A ProxyBehaviour is added only when none exists; an existing one is not assigned to
            // proxyBehaivour here.
            if(null == goc.gameObject.GetComponent<ProxyBehaviour>()) {
                goc.proxyBehaivour = goc.gameObject.AddComponent<ProxyBehaviour>();
                goc.proxyBehaivour.Clear();
            }
            var interactive = interactiveComponents[entityIndex];
            var collider = goc.collider as BoxCollider;
            var size = new Vector3(interactive.colliderWidth, interactive.colliderHeight, interactive.colliderLength);
            // An all-zero size leaves the collider unchanged. Otherwise, any axis within 0.001 of
            // zero keeps the collider's current size. Example: width 2, height 0 and length 3 on a
            // (1,4,1) collider give (2,4,3).
            if(null != collider && size != Vector3.zero) {
                for(int i = 0; i < 3; i++) {
                    if(Math.Abs(size[i]) > 0.001f)
                        continue;
                    size[i] = collider.size[i];
                }
                collider.size = size;
            }
            
            goComponents.SetElement(entityIndex, goc);
            goComponents.SetElement(entityIndex, goc);
        }

        //======================================================================================================
        public override void ProcessEntity(int i) {
            if(false == entityWorld.IsEntityActive(i))
                return;

            // The zone counts as occupied while the proxy reports at least one trigger staying
            // inside it.
            bool inZone = goComponents[i].proxyBehaivour.triggersStay.Total > 0;

            var zone = interactiveComponents[i];
            // Nothing happens unless the state changed since the last frame, so entry and exit
            // effects run once per transition.
            if(inZone == zone.InZone)
                return;

            zone.InZone = inZone;

            int playerIndex = entityWorld.PlayerIndex;

            if(inZone) {
                // The dialogue plays once. With no ambient themes, the zone entity is deactivated;
                // otherwise the dialogue is cleared, so later entries handle only the themes.
                if(!string.IsNullOrEmpty(zone.dialogue)) {
                    ModHelper.ApplyModGroup(entityWorld, playerIndex, "releaseTargetMods", i);
            
                    SoundHelper.StartVODialogue(entityWorld, zone.dialogue, 0f);
                    if(null == zone.ambientThemes || zone.ambientThemes.Length <= 0)
                        entityWorld.DeactivateEntity(i, true);
                    else
                        zone.dialogue = null;
                }

                // Themes are added on every entry, including the one that played the dialogue.
                AudioManager.Instance.AddAmbientThemes(zone.ambientThemes);
                
            } else {
                AudioManager.Instance.RemoveAmbientThemes(zone.ambientThemes);
            }
            // This stores InZone and any cleared dialogue, and it runs even after the zone was
            // deactivated above.
            interactiveComponents.SetElement(i, zone);
        }
    }
}
