/*
 * Pushes the player's state to the session HUD each frame: energy and diesel bars, health, dash,
 * kick count, score and the health of an enemy in the raycast list. Process runs only the current
 * player entity, bracketed by Begin and End, and does nothing while PlayerIndex is negative. Begin
 * fetches the component maps and takes the HUD from the game instance the first time.
 * UpdateHealthBar picks which enemy's health to show.
 */
using System;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using UnityEngine;
using com.lordazo.shaqfu.Core;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class PlayerUISystem : PlayerSystem
    {
        private EventedList<HealthComponent> healthComponents;
        private EventedList<EnergyComponent> energyComponents;
        private EventedList<RaycastComponent> raycastComponents;
        private EventedList<BattleStatsComponent> battleStatsComponents;
        private EventedList<ActorComponent> actorComponents;

        private SessionHUDManager hud;

        public PlayerUISystem () : base (typeof(PlayerUIComponent))
        {

        }

        public PlayerUISystem (params Type[] types) : base (types)
        {

        }

        protected override void Begin ()
        {
            base.Begin ();
            
            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent> ();
            energyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EnergyComponent> ();
            raycastComponents = entityWorld.ComponentsManager.GetComponentsMapByType<RaycastComponent> ();
            battleStatsComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleStatsComponent> ();
            actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent> ();

            // The HUD is looked up only once, although Begin runs on every Process call.
            if (hud == null) {
                hud = ShaqFuGame.Instance.SessionHud;
            }
        }

        public override void Process ()
        {
            if (CheckProcessing ()) {
                // Begin is called here because Process is overridden; it refreshes the component
                // maps before ProcessEntity reads them.
                Begin ();

                var player = entityWorld.PlayerIndex;
                if (player >= 0)
                    ProcessEntity (player);
                
                End ();
            }
        }

        public override void ProcessEntity (int i)
        {
            //хп
            //всегда обновляем дизель и энергию
            hud.UpdateEnergyBar (energyComponents [i].energy, energyComponents [i].maxEnergy, energyComponents [i].countEnergy);
            hud.UpdateDieselEnergyBar (energyComponents [i].energy, energyComponents [i].maxEnergy);



            // An immortal entity's bar gets a max of 0 instead of MaxHealth.
            hud.UpdateHealthBar (healthComponents [i].health, healthComponents [i].isImmortal ? 0 : healthComponents [i].MaxHealth);

            if (healthComponents [i].IsDead) {
                hud.GetHudAnimator ().SetBool ("VeryLowHP", true);

            }

            // The dash bar is driven by the energy of the entity registered as
            // "globalEnergyIndex", not the player's own energy.
            var globalEnergyIndex = entityWorld.GetIndex ("globalEnergyIndex");

            // Percent is truncated by the int cast, e.g. 57.9 shows as 57.
            hud.UpdateDashBar ((int)energyComponents [globalEnergyIndex].Percent);

            //КИККИ


            if (battleStatsComponents [i].KicksCount >= battleStatsComponents [i].startKickCount) {
                // The count only appears once it reaches startKickCount; with startKickCount 3,
                // two kicks show as 0 and three kicks show as 3.
                hud.ShowKickCount (battleStatsComponents [i].KicksCount);
            } else {
                hud.ShowKickCount (0);
            }
            hud.ShowPoints (battleStatsComponents [i].GetTotalScore ());
            UpdateHealthBar (i);

        }

        /// <summary>
        /// Shows the first entity in the raycast list that is alive, mortal and has no boss name.
        /// Entities with a boss name are passed over, and when none qualifies, -1 with zero health
        /// is sent to the HUD.
        /// </summary>
        private void UpdateHealthBar (int i)
        {
            var r = raycastComponents [i];
            for (int j = 0; j < raycastComponents [i].Entities.Total; j++) {

                int e = raycastComponents [i].Entities.InnerList [j];

                if (healthComponents [e].IsDead)
                    continue;

                if (healthComponents [e].isImmortal)
                    continue;

                if (string.IsNullOrEmpty (actorComponents [e].bossName)) {
                    hud.UpdateEnemyHealthBar (e, healthComponents [e].health, healthComponents [e].MaxHealth);
                    return;
                }
                    
            }
            hud.UpdateEnemyHealthBar (-1, 0, 0);
        }
    }
}
