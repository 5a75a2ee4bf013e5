/*
 * Checkpoint entities become one-shot triggers. SetupEntity gives each checkpoint's GameObject a
 * ProxyBehaviour, which collects trigger contacts. Begin caches the component maps that the
 * per-frame pass reads. Each frame, every checkpoint not yet Activated is processed. A checkpoint
 * gated by CompletedZone waits until ZoneManager reports that zone completed, and plays its show
 * animation once. Once anything touches its trigger, the checkpoint applies its mod groups to the
 * player and to itself, marks itself Activated, and unlocks the chapter named by its Index.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Managers;
using System;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class CheckPointSystem : EntitySystem
    {
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<ModComponent> modComponents;
        private EventedList<ModInventoryComponent> modInventoryComponents;
        private EventedList<CheckPointComponent> checkPointComponents;

        public CheckPointSystem() : base(typeof(CheckPointComponent)) { }
        public CheckPointSystem(params Type[] types) : base(types) { }

        /// <summary>
        /// Looks up the GameObject map itself instead of using the field cached in Begin, so it
        /// does not depend on Begin having run first.
        /// </summary>
        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);

            this.goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();

            GameObjectComponent go = this.goComponents[entityIndex];

            // A ProxyBehaviour is added and cleared only when the GameObject has none; an existing
            // one is left as it is.
            if(null== go.gameObject.GetComponent<ProxyBehaviour>())
            {
                go.proxyBehaivour = go.gameObject.AddComponent<ProxyBehaviour>();
                go.proxyBehaivour.Clear();
            }

            // Stores the component back through SetElement so the map records the new
            // proxyBehaivour reference.
            this.goComponents.SetElement(entityIndex, go);
        }

        protected override void Begin()
        {
            base.Begin();
            this.goComponents               = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            this.modComponents              = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            this.modInventoryComponents     = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            this.checkPointComponents       = entityWorld.ComponentsManager.GetComponentsMapByType<CheckPointComponent>();
        }

        public override void ProcessEntities(int entitiesCount)
        {
            if(this.CachedEntities != null)
            {
                for (int i = 0; i < this.CachedEntities.Count; i++)
                {
                    int entityIndex = this.CachedEntities[i];

                    // Activated checkpoints are skipped here, so a checkpoint fires at most once
                    // even while the player keeps standing in it.
                    if (checkPointComponents[entityIndex].Activated) continue;

                    this.ProcessEntity(entityIndex);
                }
            }
        }

        public override void ProcessEntity(int entityIndex)
        {
            // An empty or null CompletedZone means the checkpoint is not gated by a zone and goes
            // straight to the contact check.
            if (!string.IsNullOrEmpty(checkPointComponents[entityIndex].CompletedZone))
            {
                // Until the zone is completed, nothing below runs, so contact with a locked
                // checkpoint has no effect.
                if (!ZoneManager.Instance.WasZoneCompleted(checkPointComponents[entityIndex].CompletedZone)) return;

                // WasShowed keeps the ShowTrigger animation from being fired again on later
                // frames.
                if (!checkPointComponents[entityIndex].WasShowed)
                {
                    goComponents[entityIndex].animator.SetTrigger("ShowTrigger");

                    CheckPointComponent cpc = checkPointComponents[entityIndex];
                    cpc.WasShowed = true;
                    checkPointComponents.SetElement(entityIndex, cpc);
                }
            } 

            // Enter and stay contacts are summed; a total of zero means nothing is touching the
            // checkpoint this frame.
            if (goComponents[entityIndex].proxyBehaivour.triggersEnter.Total + goComponents[entityIndex].proxyBehaivour.triggersStay.Total <= 0) return;

            int playerIndex = ModHelper.GetCurrentPlayerIndex(entityWorld);

            // Applies "targetMods" to the current player and "selfMods" to the checkpoint, with
            // both calls passing the checkpoint index as the last argument.
            ModHelper.ApplyModGroup(entityWorld, playerIndex, "targetMods" , entityIndex);
            ModHelper.ApplyModGroup(entityWorld, entityIndex, "selfMods"   , entityIndex);

            // Activated is set and written back before the chapter unlock, which keeps
            // ProcessEntities from reaching this entity again.
            CheckPointComponent cpc2 = checkPointComponents[entityIndex];
            cpc2.Activated = true;
            checkPointComponents.SetElement(entityIndex, cpc2);

            LevelManager.Instance.UnlockChapter(cpc2.Index);
        }
    }
}
