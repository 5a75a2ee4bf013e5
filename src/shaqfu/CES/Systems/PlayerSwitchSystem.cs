/*
 * Carries out the "ChangePlayer" modifier: when one starts on an entity, control moves from the
 * current player entity to another entity named by the modifier's config value. ProcessEntity
 * finds the modifier by name and calls ProcessStarted only on the frame it reports as started.
 * ProcessStarted moves the new entity to the old one's position, swaps or copies battle stats,
 * spawn data, resist dictionaries, expected input and camera tracking, then deactivates the old
 * entity and activates the new one. It finally makes the new entity the world's player and maps
 * the config name to the old entity, so the same modifier switches back.
 */
using System;
using com.lordazo.DRAROLOR.CES.Components;
using UnityEngine;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class PlayerSwitchSystem : EntitySystem
    {
        protected EventedList<ModComponent> modComponents;
        protected EventedList<ModInventoryComponent> modInventoryComponents;
        protected EventedList<GameObjectComponent> goComponents;
        protected EventedList<PlayerSwitchComponent> playerSwitchComponents;
        protected EventedList<BattleStatsComponent> battleStatsComponents;
        protected EventedList<CameraTrackingComponent> cameraTrackingComponents;
        protected EventedList<AutoSpellComponent> autoSpellComponents;
        protected EventedList<BattleSpawnComponent> battleSpawnComponents;
        protected EventedList<EnergyComponent> energyComponents;
        protected EventedList<ShaqCharacterControllerComponent> characterControllerComponents;

        public PlayerSwitchSystem () : base (typeof(PlayerSwitchComponent), typeof(ModComponent))
        {

        }

        public PlayerSwitchSystem (params Type[] types) : base (types)
        {
        }

        protected override void Begin ()
        {
            base.Begin ();

            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent> ();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent> ();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent> ();
            playerSwitchComponents = entityWorld.ComponentsManager.GetComponentsMapByType<PlayerSwitchComponent> ();
            battleStatsComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleStatsComponent> ();
            cameraTrackingComponents = entityWorld.ComponentsManager.GetComponentsMapByType<CameraTrackingComponent> ();
            autoSpellComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AutoSpellComponent> ();
            battleSpawnComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent> ();
            energyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EnergyComponent> ();
            characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent> ();
        }

        public override void ProcessEntity (int entityIndex)
        {
            // A negative result means no active "ChangePlayer" modifier; the finished and
            // interrupted checks run only in that case.
            var active = modComponents [entityIndex].IsActiveAndGetIndex ("ChangePlayer");

            if (active >= 0) {
                // Only the start frame triggers the swap; later frames of the same active modifier
                // just reach ProcessDuration.
                if (modComponents [entityIndex].CurrentModifiers.InnerList [active].IsStarted ()) {
                    ProcessStarted (entityIndex);
                }

                ProcessDuration (entityIndex);
                return;
            }

            var finished = modComponents [entityIndex].IsFinishedAndGetIndex ("ChangePlayer");

            var interrupted = modComponents [entityIndex].IsInterruptedAndGetIndex ("ChangePlayer");

            if (finished >= 0 || interrupted >= 0) {
                ProcessFinish (entityIndex);
            }
        }

        private void ProcessStarted (int entityIndex)
        {

            var activeIndex = modComponents [entityIndex].IsActiveAndGetIndex ("ChangePlayer");
            var mod = modComponents [entityIndex].CurrentModifiers.InnerList [activeIndex].mod;
            var oldObject = entityWorld.PlayerIndex;
            // The name is resolved before SetIndex below remaps it, so this is the entity
            // currently registered under the config value.
            var newObject = entityWorld.GetIndex (mod.GetConfigValue ());

            var oldPosition = goComponents [oldObject].transform.position;
            // The new entity appears exactly where the outgoing player was standing.
            goComponents [newObject].transform.position = oldPosition;

            var tempStat = battleStatsComponents [oldObject];
            var tempStat2 = battleStatsComponents [newObject];
            // Stats and spawn data are swapped, not copied, so the outgoing entity keeps the
            // incoming one's values and gets them back on a return switch.
            battleStatsComponents.SetElement (newObject, tempStat);
            battleStatsComponents.SetElement (oldObject, tempStat2);

            var tempPauns = battleSpawnComponents [oldObject];
            var tempPauns2 = battleSpawnComponents [newObject];
            battleSpawnComponents.SetElement (newObject, tempPauns);
            battleSpawnComponents.SetElement (oldObject, tempPauns2);

            var tempMod = modComponents [oldObject];
            var tempMod2 = modComponents [newObject];
            var temp = tempMod.ResistDictionary;
            // Only ResistDictionary is exchanged; the rest of each ModComponent, including the
            // running modifiers, stays with its own entity. Both elements must be stored for the
            // swap to take effect.
            tempMod.ResistDictionary = tempMod2.ResistDictionary;
            tempMod2.ResistDictionary = temp;
            modComponents.SetElement (oldObject, tempMod);
            modComponents.SetElement (newObject, tempMod2);

            var tempControl = characterControllerComponents [newObject];
            // The incoming entity takes over the pending input so a held action carries across the
            // switch.
            tempControl.ExpectedInput = characterControllerComponents [oldObject].ExpectedInput;
            characterControllerComponents.SetElement (newObject, tempControl);

            var tempSpells = autoSpellComponents [oldObject];

            if (tempSpells.ActiveSpells != null) {
                // Mod groups from the outgoing player's active auto spells are removed from the
                // incoming entity, so those spell effects do not also run on it.
                foreach (var spells in tempSpells.ActiveSpells) {
                    ModHelper.RemoveModGroup (entityWorld, newObject, spells.modGroup);
                }
            }

            var c1 = cameraTrackingComponents [oldObject];
            var c2 = cameraTrackingComponents [newObject];
            // The incoming entity's tracking data is disabled before it moves to the outgoing
            // entity, while the outgoing player's tracking data moves to the new player, so the
            // camera follows the new player.
            c2.IsDisabled = true;
            cameraTrackingComponents.SetElement (newObject, c1);
            cameraTrackingComponents.SetElement (oldObject, c2);

            entityWorld.DeactivateEntity (oldObject, true);
            entityWorld.ActivateEntity (newObject, false);

            entityWorld.PlayerIndex = newObject;
            // Example: player index 3 and the config name mapped to 7; afterwards PlayerIndex is 7
            // and the name maps to 3, so the same modifier swaps back to 3.
            entityWorld.SetIndex (mod.GetConfigValue (), oldObject);

            // GetEnergy returns NaN when the modifier grants no energy; any other value is added
            // to the new player.
            if (!float.IsNaN (mod.GetEnergy ())) {
                var energy = energyComponents [newObject];
                energy.AddEnergy (mod.GetEnergy ());
                energyComponents.SetElement (newObject, energy);
            }

        }

        private void ProcessDuration (int entityIndex)
        {
        }

        private void ProcessFinish (int entityIndex)
        {

        }

        public override void ProcessEntities (int entitiesCount)
        {
            // Walks cachedTotal entries of cachedIndexes and skips entities the world reports as
            // inactive; entitiesCount is not used.
            for (var i = 0; i < cachedTotal; i++) {
                if (!entityWorld.IsEntityActive (cachedIndexes [i], false)) {
                    continue;
                }

                ProcessEntity (cachedIndexes [i]);
            }
        }
    }
}
