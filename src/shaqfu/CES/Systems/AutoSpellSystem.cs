/*
 * Applies automatic spells to an entity as modifier groups. For each active cached entity,
 * ProcessEntity runs mana spells, then HP spells, then energy spells. The HP and energy passes
 * work like switches: a spell whose range contains the current value has its mod group applied
 * once and is recorded in ActiveSpells. It is removed again when the value leaves the range. The
 * mana pass instead pays from the entity's mana pool and applies the component's own mod group on
 * every call where the payment and the group are available.
 */
using com.lordazo.DRAROLOR.CES;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Core;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class AutoSpellSystem : EntitySystem
    {
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<ModInventoryComponent> modInventoryComponents;
        private EventedList<ModComponent> modComponents;
        private EventedList<AutoSpellComponent> autoSpellComponents;
        private EventedList<HealthComponent> healthComponents;
        private EventedList<EnergyComponent> energyComponents;

        public AutoSpellSystem() : base(typeof (AutoSpellComponent))
        {
        }

        public AutoSpellSystem(params System.Type[] types) : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            autoSpellComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AutoSpellComponent>();
            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
            energyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EnergyComponent>();
        }

        /// <summary>
        /// Walks CachedEntities directly instead of using entitiesCount, skipping inactive indices;
        /// nothing runs while the cache is null.
        /// </summary>
        public override void ProcessEntities(int entitiesCount)
        {
            if (CachedEntities == null) return;
            for (var e = 0; e < CachedEntities.Count; e++)
            {
                var entityIndex = CachedEntities[e];
                if (!entityWorld.IsEntityActive(entityIndex)) continue;
                ProcessEntity(entityIndex);

            }
        }

        public override void ProcessEntity(int entityIndex)
        {
            ProcessManaSpells(entityIndex);
            ProcessHpSpells(entityIndex);
            ProcessEnergySpells(entityIndex);
        }

        private void ProcessEnergySpells(int entityIndex)
        {
            if (autoSpellComponents[entityIndex].Spells == null || autoSpellComponents[entityIndex].Spells.Length <= 0)
                return;
            foreach (var spell in autoSpellComponents[entityIndex].Spells)
            {
                if(!spell.IsEnergySpell()) continue;
                // Both bounds are inclusive. With minEnergy 20 and maxEnergy 50, a Percent of 20
                // or 50 applies the spell and 51 removes it.
                if (energyComponents[entityIndex].Percent >= spell.minEnergy && 
                    energyComponents[entityIndex].Percent <= spell.maxEnergy)
                {
                    // ActiveSpells keeps the same group from being applied twice while the value
                    // stays in range.
                    if (autoSpellComponents[entityIndex].ActiveSpells.IndexOf(spell) >= 0) continue;
                    ModHelper.ApplyModGroup(entityWorld, entityIndex, spell.modGroup);
                    autoSpellComponents[entityIndex].ActiveSpells.Add(spell);
                }
                else
                {
                    // Outside the range, a spell is removed only if it was recorded as applied;
                    // all others are skipped.
                    var index = autoSpellComponents[entityIndex].ActiveSpells.IndexOf(spell);
                    if(index < 0) continue;
                    var appliedSpell = autoSpellComponents[entityIndex].ActiveSpells[index];
                    ModHelper.RemoveModGroup(entityWorld, entityIndex, appliedSpell.modGroup);
                    autoSpellComponents[entityIndex].ActiveSpells.RemoveAt(index);
                }
            }
        }

        private void ProcessHpSpells(int entityIndex)
        {
            if (autoSpellComponents[entityIndex].Spells == null || autoSpellComponents[entityIndex].Spells.Length <= 0)
                return;
            // Only spells flagged as HP spells are handled here; the energy pass filters the same
            // Spells array for energy spells.
            foreach (var spell in autoSpellComponents[entityIndex].Spells)
            {
                if(!spell.IsHpSpell()) continue;
                // HealthPercent is truncated to an int before the comparison, so 30.9 counts as 30
                // and stays inside a range whose maxHealth is 30.
                var hpPercent = (int) healthComponents[entityIndex].HealthPercent;
                if (hpPercent >= spell.minHealth && hpPercent <= spell.maxHealth)
                {
                    if (autoSpellComponents[entityIndex].ActiveSpells.IndexOf(spell) >= 0) continue;
                    ModHelper.ApplyModGroup(entityWorld, entityIndex, spell.modGroup);
                    autoSpellComponents[entityIndex].ActiveSpells.Add(spell);
                }
                else
                {
                    var index = autoSpellComponents[entityIndex].ActiveSpells.IndexOf(spell);
                    if(index < 0) continue;
                    var appliedSpell = autoSpellComponents[entityIndex].ActiveSpells[index];
                    ModHelper.RemoveModGroup(entityWorld, entityIndex, appliedSpell.modGroup);
                    autoSpellComponents[entityIndex].ActiveSpells.RemoveAt(index);
                }
            }
        }

        private void ProcessManaSpells(int entityIndex)
        {
            // Mana spells need a mana pool, enough of resourceKey to cover amount, and the mod
            // group in the entity's inventory. If any of these is missing, nothing is spent.
            if (modComponents[entityIndex].manaPool == null) return;
            var autoSpellComponent = autoSpellComponents[entityIndex];
            var manaPool = modComponents[entityIndex].GetManaPool();
            if (!manaPool.HasResource(autoSpellComponent.resourceKey, autoSpellComponent.amount)) return;
            if(!modInventoryComponents[entityIndex].HasGroup(autoSpellComponent.modGroup)) return;
            // The cost is spent before the group is applied. Since nothing here marks the group as
            // applied, this repeats on every pass while the resource lasts.
            manaPool.ChangeResource(autoSpellComponent.resourceKey, -autoSpellComponent.amount);
            ModHelper.ApplyModGroup(entityWorld, entityIndex, autoSpellComponent.modGroup, -1);
        }

    }
}
