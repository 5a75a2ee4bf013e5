/*
 * Runs the "ShaqDiesel" mod for player entities on each frame it is processed. When the mod
 * starts, it sets the HUD avatar, zeroes energy and refreshes the pressure key and the animator
 * effect. While the mod stays active, it keeps the pressure key and animator parameter in step
 * with the energy percent and drives the HUD alert icon. It then either applies the overheat mods
 * at full energy or charges the dash attack's energy cost during a "dieselDash". Once the mod is
 * reported finished or interrupted, the HUD is reset and energy zeroed. Begin must run first,
 * because every step indexes the component lists it caches.
 */
using System;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Model;
using UnityEngine;
using com.lordazo.shaqfu.Managers;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class ShaqDieselSystem : PlayerSystem
    {
        /// <summary>
        /// Name of the animator integer parameter that SetSpecialEffectIndex writes each frame.
        /// </summary>
        public const string SPECIAL_EFFECT_PARAM = "SpecialEffectIndex";

        protected EventedList<ShaqDieselComponent> dieselComponents;
        protected EventedList<ModComponent> modComponents;
        protected EventedList<ModInventoryComponent> modInventoryComponents;
        protected EventedList<GameObjectComponent> goComponents;
        protected EventedList<BattleSpawnComponent> battleSpawnComponents;
        protected EventedList<EnergyComponent> energyComponents;
        protected EventedList<BattleComponent> battleComponents;
        protected EventedList<AttackComponent> attackComponents;

        /// <summary>
        /// Passes ShaqDieselComponent and ModComponent to the base constructor as this system's
        /// component types.
        /// </summary>
        public ShaqDieselSystem() : base(typeof(ShaqDieselComponent), typeof(ModComponent))
        {
        }

        public ShaqDieselSystem(params Type[] types) : base(types)
        {
        }

        /// <summary>
        /// Caches the component maps that every other method indexes by entity index.
        /// </summary>
        protected override void Begin()
        {
            base.Begin();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            dieselComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqDieselComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            battleSpawnComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent>();
            energyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EnergyComponent>();
            battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
            attackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>();
        }

        public override void ProcessEntity(int entityIndex)
        {
            // A negative result means "ShaqDiesel" is not currently active on this entity.
            int iModIndex = modComponents[entityIndex].IsActiveAndGetIndex("ShaqDiesel");
            
            if (iModIndex >= 0)
            { 
                // On the start frame ProcessStarted runs before ProcessDuration. That frame's
                // duration step therefore already sees energy reset to zero.
                if (modComponents[entityIndex].CurrentModifiers.InnerList[iModIndex].IsStarted())
                {
                    ProcessStarted(entityIndex);
                }

                ProcessDuration(entityIndex);
            }
            else
            {
                // Either a finished or an interrupted "ShaqDiesel" modifier triggers the same
                // cleanup.
                int iFinishedIndex = modComponents[entityIndex].IsFinishedAndGetIndex("ShaqDiesel");
                int iInterruptedIndex = modComponents[entityIndex].IsInterruptedAndGetIndex("ShaqDiesel");

                if (iFinishedIndex >= 0 || iInterruptedIndex >= 0)
                {
                    ProcessFinish(entityIndex);
                }
            }
        }

        private void ProcessStarted(int entityIndex)
        {
            SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;
            // ProcessFinish puts the avatar back to 0.
            sessionHud.AvatarIndex = 2;
            // Each activation starts from zero energy, and ProcessFinish zeroes it again on exit.
            ResetEnergy(entityIndex);
            CalculatePressureKey(entityIndex);
            SetSpecialEffectIndex(entityIndex);
        }

        private void ProcessDuration(int entityIndex)
        {
            CalculatePressureKey(entityIndex);
            SetSpecialEffectIndex(entityIndex);

            SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;
            // The alert icon is 1 at or above the component's alertPercent and 0 below it; with
            // alertPercent 80, a percent of 85 gives 1 and 79.9 gives 0.
            sessionHud.IconAlertIndex = ((energyComponents[entityIndex].Percent >= dieselComponents[entityIndex].alertPercent) ?
                                         1 : 0);

            // At 100 percent or more, the overheat mods are applied on every call while the
            // percent stays there, and dash handling is skipped for that call.
            if (energyComponents[entityIndex].Percent >= 100f)
            {
                ModHelper.ApplyMods(entityWorld, entityIndex, dieselComponents[entityIndex].overheatMods, dieselComponents[entityIndex].modsGroupName);
            }
            else 
            {
                bool isDashing = dieselComponents[entityIndex].IsDashing;
                string currentAttackType = BattleHelper.GetCurrentAttackType(entityWorld, entityIndex);
                // Energy is charged only when the component's dash flag is set and the current
                // attack type is exactly "dieselDash".
                if (isDashing && currentAttackType == "dieselDash")
                {
                    BattleComponent battlecmp = battleComponents[entityIndex];
                    // The attack order for "dieselDash" gives an index that is then used directly
                    // to index attackComponents.
                    int iAttackIndex = battlecmp.GetAttackIndex(battleComponents[entityIndex].attackOrdersDict["dieselDash"]);
                    // The cost may equal the current energy but not exceed it. With a cost of 10
                    // and energy of 25, AddEnergy receives -10; with energy of 8, nothing is
                    // charged and the mod times are left alone.
                    bool hasEnergy = (attackComponents[iAttackIndex].energyCost <= energyComponents[entityIndex].energy);

                    if (hasEnergy)
                    {
                        UpdateEnergy(entityIndex, -attackComponents[iAttackIndex].energyCost);
                        // Each call overwrites the remaining time with 0.1 rather than adding to
                        // it, and only for mods already active on the entity.
                        UpdateModTime(entityIndex, "Attack", 0.1f);
                        UpdateModTime(entityIndex, "BlockMove", 0.1f);
                        UpdateModTime(entityIndex, "IgnoreDamage", 0.1f);
                    }
                }
            }           
        }
        

        private void ProcessFinish(int entityIndex)
        {
            SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;
            // Clears both HUD indices that the start and duration steps set.
            sessionHud.AvatarIndex = 0;
            sessionHud.IconAlertIndex = 0;
            ResetEnergy(entityIndex);
        }
        
        /// <summary>
        /// Feeds the rounded-up energy percent to the component, then writes the component back so
        /// the new pressure key is stored.
        /// </summary>
        protected void CalculatePressureKey(int entityIndex)
        {
            ShaqDieselComponent dieselcmp = dieselComponents[entityIndex];
            dieselcmp.CalculateCurrentPressureKey(GetCurrentPressurePercent(entityIndex));
            dieselComponents.SetElement(entityIndex, dieselcmp);
        }
        
        protected void SetSpecialEffectIndex(int entityIndex)
        {
            // The index comes from the component's current state, so CalculatePressureKey runs
            // before this in both the start and duration steps.
            int iSpecEffectIndex = dieselComponents[entityIndex].GetSpecialEffectIndex();
            goComponents[entityIndex].animator.SetInteger(SPECIAL_EFFECT_PARAM, iSpecEffectIndex);
        }
        
        protected void ResetEnergy(int entityIndex)
        {
            EnergyComponent energycmp = energyComponents[entityIndex];
            // Sets energy straight to zero instead of going through AddEnergy.
            energycmp.energy = 0;
            energyComponents.SetElement(entityIndex, energycmp);
        }
        
        protected void UpdateEnergy(int entityIndex, float amount)
        {
            EnergyComponent energycmp = energyComponents[entityIndex];
            energycmp.AddEnergy(amount);
            energyComponents.SetElement(entityIndex, energycmp);
        }
        
        /// <summary>
        /// Changes a modifier that is already active; an inactive or missing mod name returns
        /// without effect.
        /// </summary>
        protected void UpdateModTime(int entityIndex, string modName, float newTime)
        {
            int iReduceIndex = modComponents[entityIndex].IsActiveAndGetIndex(modName);

            if (iReduceIndex<0)
            {
                return;
            }
            // The modifier is changed in place inside CurrentModifiers, with no SetElement call on
            // modComponents.
            modComponents[entityIndex].CurrentModifiers.InnerList[iReduceIndex].TimeRemain = newTime;

        }
        
        protected int GetCurrentPressurePercent(int entityIndex)
        {
            // CeilToInt rounds up, so 42.1 percent gives 43, and any fraction above zero gives at
            // least 1.
            int iCurrPressurePercent = Mathf.CeilToInt(energyComponents[entityIndex].Percent);
            return iCurrPressurePercent;
        }        

    }
}
