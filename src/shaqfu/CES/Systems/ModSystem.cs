/*
 * Applies timed modifiers ("mods") to entities and undoes them when they end. Each frame, every
 * entity with a non-empty ModComponent goes through ProcessEntity. ProcessEntity releases due
 * delayed mods, counts down current mods and moves expired ones to ForRemoveList, then undoes
 * those with RemoveMod and files them as finished. After that it tries each waiting mod against a
 * series of gates and moves the ones that pass into CurrentModifiers, where AddMod applies their
 * effects. Attack entities that AddMod or RemoveMod switch on or off are only queued. End applies
 * those queues after all entities, and Begin clears them at the start of the next run.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.CES.Structs;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Model;
using com.lordazo.shaqfu.SystemManagers;
using com.lordazo.shaqfu.Utils.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    /// <summary>
    /// A ModComponent is the only required component passed to the base class. The four ReuseLists
    /// below are scratch shared by all entities: the attack queues last from Begin to End, and the
    /// ignore lists are reset for each entity.
    /// </summary>
    public class ModSystem : ActiveSystem
    {
        /// <summary>
        /// These maps are indexed by entity index. Updates below follow a read, change, SetElement
        /// order, so keep that order when adding new writes.
        /// </summary>
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<ModComponent> modComponents;
        private EventedList<ModInventoryComponent> modInventoryComponents;
        private EventedList<MecanimComponent> mecanimComponents;
        private EventedList<BattleComponent> battleComponents;
        private EventedList<AttackCollisionComponent> attackCollisionComponents;
        private EventedList<ShaqCharacterControllerComponent> characterControllerComponents;
        private EventedList<HealthComponent> healthComponents;
        private EventedList<BattleSpawnComponent> battleSpawnComponents;
        private EventedList<EnergyComponent> energyComponents;
        private EventedList<ModAnimatorComponent> modAnimatorComponents;
        private EventedList<EntityComponent> entityComponents;
        /// <summary>
        /// Receives the sound id that PlaySound returns through its out parameter. The id is copied
        /// into the entity's Sounds list straight away.
        /// </summary>
        private uint _id;
        /// <summary>
        /// Holds the longest clip length among one AddMod call's sound triggers. It is reset to
        /// zero at the start of each sound block.
        /// </summary>
        private float _maxSoundTime;

        /// <summary>
        /// Holds the attack entity indexes that End will activate or deactivate. AddMod and
        /// RemoveMod each remove an index from the other queue before adding it to their own, so
        /// the last call in a frame decides the outcome.
        /// </summary>
        private ReuseList<int> attacksToActivate = new ReuseList<int>(capacity: 8, growthSize: 8);
        private ReuseList<int> attacksToDeactivate = new ReuseList<int>(capacity: 8, growthSize: 8);
        /// <summary>
        /// Holds the names and types removed by an earlier waiting mod's RemoveMods or RemoveTypes
        /// during the current entity's pass. Later waiting mods that match are skipped for that
        /// pass.
        /// </summary>
        private ReuseList<string> ignoreList = new ReuseList<string>(capacity: 32, growthSize: 32);
        private ReuseList<string> ignoreTypeList = new ReuseList<string>(capacity: 32, growthSize: 32);

        /// <summary>
        /// Declares ModComponent as the component type this system requires.
        /// </summary>
        public ModSystem() : base(new Type[] { typeof(ModComponent) }) { }

        /// <summary>
        /// Refetches every component map on each run, so the cached lists always come from the
        /// current world.
        /// </summary>
        protected override void Begin()
        {
            base.Begin();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            mecanimComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MecanimComponent>();
            battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
            attackCollisionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();
            characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
            battleSpawnComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent>();
            energyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EnergyComponent>();
            modAnimatorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModAnimatorComponent>();
            entityComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();

            // Empties the attack queues so that End only acts on requests made during this run.
            attacksToActivate.ClearIndexes();
            attacksToDeactivate.ClearIndexes();
        }

        /// <summary>
        /// Runs after every entity has been processed. It switches each queued attack entity on or
        /// off in the world and sets its AttackCollisionComponent.IsEnabled to match. The queues
        /// are left filled here; Begin empties them.
        /// </summary>
        protected override void End()
        {
            base.End();
            for (int i = attacksToActivate.Total - 1; i >= 0; i--)
            {
                entityWorld.ActivateEntity(attacksToActivate.InnerList[i]);

                AttackCollisionComponent attackCollision = attackCollisionComponents[attacksToActivate.InnerList[i]];
                attackCollision.IsEnabled = true;
                attackCollisionComponents.SetElement(attacksToActivate.InnerList[i], attackCollision);
            }
            for (int i = attacksToDeactivate.Total - 1; i >= 0; i--)
            {
                entityWorld.DeactivateEntity(attacksToDeactivate.InnerList[i]);

                AttackCollisionComponent attackCollision = attackCollisionComponents[attacksToDeactivate.InnerList[i]];
                attackCollision.IsEnabled = false;
                attackCollisionComponents.SetElement(attacksToDeactivate.InnerList[i], attackCollision);
            }
        }

        public override void ProcessActiveOnly()
        {
            // Walks the list backwards so that RemoveIndexAt(i) does not shift an entry that has
            // not been visited yet.
            for (int i = ActiveEntities.Total - 1; i >= 0; i--)
            {
                // Entities that the world no longer reports as active are dropped from this
                // system's list instead of being processed.
                if (!entityWorld.IsEntityActive(ActiveEntities.InnerList[i]))
                {
                    ActiveEntities.RemoveIndexAt(i);
                    continue;
                }
                // An empty ModComponent has nothing to count down or apply, so the entity is
                // skipped.
                if (modComponents[ActiveEntities.InnerList[i]].IsEmpty())
                {
                    continue;
                }
                ProcessEntity(ActiveEntities.InnerList[i]);
            }
            //since Active pool hasn't been updated yet inside world
            for (int i = 0; i < entityWorld.EntitiesToActivate.Total; i++)
            {
                // Interests filters out entities this system does not handle, since the base class
                // has not yet sorted these newly activated entities.
                if (!Interests(entityWorld.EntitiesToActivate.InnerList[i]))
                {
                    continue;
                }
                if (modComponents[entityWorld.EntitiesToActivate.InnerList[i]].IsEmpty())
                {
                    continue;
                }
                ProcessEntity(entityWorld.EntitiesToActivate.InnerList[i]);
            }
        }

        /// <summary>
        /// Counts each delayed mod down by deltaTime and stops at zero. A mod is released once its
        /// time is zero and the mod named in its StartAfter is not active, waiting or delayed. For
        /// example, Time 0.05 with deltaTime 0.1 becomes -0.05 and is clamped to 0. If StartAfter
        /// names a mod that is still active, the entry stays at 0 and is released on a later frame,
        /// after that mod ends.
        /// </summary>
        public void ProcessDelayed(int entityIndex, float deltaTime)
        {
            for (int i = modComponents[entityIndex].DelayedModifiers.Total - 1; i >= 0; i--)
            {
                modComponents[entityIndex].DelayedModifiers.InnerList[i].Time -= deltaTime;
                if (modComponents[entityIndex].DelayedModifiers.InnerList[i].Time < 0)
                {
                    modComponents[entityIndex].DelayedModifiers.InnerList[i].Time = 0;
                }

                bool canApply = modComponents[entityIndex].DelayedModifiers.InnerList[i].Time <= 0;
                bool isReady = true;
                if (!string.IsNullOrEmpty(modComponents[entityIndex].DelayedModifiers.InnerList[i].StartAfter))
                {
                    string modName = modComponents[entityIndex].DelayedModifiers.InnerList[i].StartAfter;
                    isReady = !modComponents[entityIndex].IsActive(modName) && !modComponents[entityIndex].IsWaiting(modName)
                        && !modComponents[entityIndex].IsDelayed(modName);
                }

                if (canApply && isReady)
                {
                    // CopyFromDelayed reads slot i, so it has to run before RemoveIndexAt(i) frees
                    // that slot. The loop runs backwards so the removal does not skip entries.
                    modComponents[entityIndex].CopyFromDelayed(i);
                    modComponents[entityIndex].DelayedModifiers.RemoveIndexAt(i);
                    continue;
                }
            }
        }

        /// <summary>
        /// Subtracts deltaTime from each current mod's TimeRemain. Sound positions are refreshed
        /// every frame for mods whose GetUpdateSound returns true. For example, 0.02 remaining with
        /// deltaTime 0.016 leaves 0.004, so the mod survives; the next frame reaches -0.012 and the
        /// mod expires.
        /// </summary>
        public void ProcessCurrent(int entityIndex, float deltaTime)
        {
            for (int i = modComponents[entityIndex].CurrentModifiers.Total - 1; i >= 0; i--)
            {
                // item is the stored InnerList, so the writes through item[i] change the entry
                // held in CurrentModifiers.
                var item = modComponents[entityIndex].CurrentModifiers.InnerList;
                item[i].TimeRemain -= deltaTime;

                if (item[i].mod.GetUpdateSound())
                {
                    UpdateSoundPosition(entityIndex, item[i].mod);
                }
                if (item[i].TimeRemain <= 0)
                {
                    // TimeRemain is set to -1 before CopyFromCurrentToRemove, so the copy made
                    // there carries the expired value.
                    item[i].TimeRemain = -1;
                    modComponents[entityIndex].CopyFromCurrentToRemove(i);
                    // These three names act only when the mod expires: Kill kills the entity's
                    // health, Deactivate deactivates the entity, and ShowGameObject turns the
                    // GameObject back on.
                    if (item[i].mod.Name == "Kill")
                    {
                        HealthComponent health = healthComponents[entityIndex];
                        health.Kill();
                        healthComponents.SetElement(entityIndex, health);
                    }
                    else if (item[i].mod.Name == "Deactivate")
                    {
                        entityWorld.DeactivateEntity(entityIndex);
                    }
                    else if (item[i].mod.Name == "ShowGameObject")
                    {
                        goComponents[entityIndex].gameObject.SetActive(true);
                    }
                    modComponents[entityIndex].CurrentModifiers.RemoveIndexAt(i);
                    continue;
                }
            }
        }

        /// <summary>
        /// Undoes each expired mod with RemoveMod, then moves it to FinishedModifiers. Because this
        /// runs after ProcessCurrent in ProcessEntity, a mod that expires this frame is undone in
        /// the same frame.
        /// </summary>
        public void ProcessForRemoved(int entityIndex, float deltaTime)
        {
            for (int i = modComponents[entityIndex].ForRemoveList.Total - 1; i >= 0; i--)
            {
                RemoveMod(entityIndex, modComponents[entityIndex].ForRemoveList.InnerList[i].mod);
                modComponents[entityIndex].CopyFromRemoveToFinished(i);
                modComponents[entityIndex].ForRemoveList.RemoveIndexAt(i);
            }
        }

        /// <summary>
        /// Returns true as soon as any listed type has an active mod on the entity. A null or empty
        /// list returns false. For example, ["Stun"] with an active Stun-type mod returns true, and
        /// the waiting mod is then skipped.
        /// </summary>
        public bool IsBlockingTypes(int entityIndex, List<string> blockingTypes)
        {
            bool isBlocked = false;
            if (blockingTypes != null)
            {
                for (int i = 0; i < blockingTypes.Count; i++)
                {
                    string type = blockingTypes[i];
                    if (!modComponents[entityIndex].IsActiveByType(type))
                    {
                        continue;
                    }
                    isBlocked = true;
                    break;
                }
            }
            return isBlocked;
        }

        /// <summary>
        /// The lookup uses the ResistDictionary on the entity's ModComponent, keyed by the mod's
        /// name. A roll from 0 to 1 is lowered by the mod's ChangeCheckResists entry for its own
        /// name, and the mod is resisted when the roll is at most the chance. For example, chance
        /// 0.3 and roll 0.5 is not resisted, but with a 0.25 entry the roll becomes 0.25 and the
        /// mod is resisted.
        /// </summary>
        public bool IsResisted(int entityIndex, Dictionary<string, ModResist> resistDictionary, IMod mod)
        {
            bool isResisted = false;
            if (modComponents[entityIndex].ResistDictionary != null)
            {
                if (modComponents[entityIndex].ResistDictionary.ContainsKey(mod.Name))
                {
                    ModResist resist = modComponents[entityIndex].ResistDictionary[mod.Name];
                    float chance = resist.Chance;
                    float rnd = UnityEngine.Random.Range(0f, 1f);
                    if (mod.ChangeCheckResists != null && mod.ChangeCheckResists.ContainsKey(mod.Name))
                    {
                        rnd -= mod.ChangeCheckResists[mod.Name];
                    }
                    if (rnd <= chance)
                    {
                        // A successful resist can fire a mecanim trigger, which is routed through
                        // MecanimComponent under the resist's name.
                        if (!string.IsNullOrEmpty(resist.MecanimTrigger))
                        {
                            MecanimComponent mecanim = mecanimComponents[entityIndex];
                            mecanim.SetTrigger(resist.MecanimTrigger, resist.Name);
                            mecanimComponents.SetElement(entityIndex, mecanim);
                        }

                        isResisted = true;
                    }
                }
            }
            return isResisted;
        }

        /// <summary>
        /// Clears InterruptedModifiers and FinishedModifiers, so both hold only this frame's
        /// results. The order is delayed, then current, then for-removed, so expiries are undone
        /// before any waiting mod applies. Each waiting mod then passes gates in order: ignored
        /// name, ignored type, target names, blocking types, chance roll and resist. Any waiting
        /// mod that fails a gate is dropped, not retried, because the waiting list is emptied at
        /// the end.
        /// </summary>
        public override void ProcessEntity(int entityIndex)
        {
            modComponents[entityIndex].InterruptedModifiers.ClearIndexes();
            modComponents[entityIndex].FinishedModifiers.ClearIndexes();

            ignoreList.ClearIndexes();
            ignoreTypeList.ClearIndexes();

            ProcessDelayed(entityIndex, Time.deltaTime);
            ProcessCurrent(entityIndex, Time.deltaTime);
            ProcessForRemoved(entityIndex, Time.deltaTime);

            for (int i = 0; i < modComponents[entityIndex].WaitingModifiers.Total; i++)
            {
                IMod mod = modComponents[entityIndex].WaitingModifiers.InnerList[i].mod;


            if (mod.Name == "KnockdownForce")
            {
                Debug.Log("break");
            }

                // Only waiting mods earlier in this same pass can put a name here. A mod listed in
                // a later waiting mod's RemoveMods may already have been applied.
                if (ignoreList.FindIndex(mod.Name) >= 0)
                {
                    continue;
                }

                if (ignoreTypeList.FindIndex(mod.ModType) >= 0)
                {
                    continue;
                }

                string entityName = entityComponents[entityIndex].entityName;
                // A null target list means any entity qualifies. Otherwise the entity's entityName
                // must be in the list.
                List<string> targets = mod.GetTargetNames();
                if (targets != null && !targets.Contains(entityName))
                {
                    continue;
                }

                if (IsBlockingTypes(entityIndex, mod.GetBlockingTypes()))
                {
                    continue;
                }

                // UnityEngine.Random.Range with floats includes both ends. A Chance of 1 therefore
                // always passes, and a Chance of 0.7 fails on a roll of 0.8.
                float rolledChance = UnityEngine.Random.Range(0f, 1f);
                if (mod.Chance < rolledChance)
                {
                    continue;
                }

                if (IsResisted(entityIndex, modComponents[entityIndex].ResistDictionary, mod))
                {
                    continue;
                }

                // Starts from the mod's own time. The non-continuous branch below may raise it to
                // the running copy's remaining time.
                float modTime = mod.Time;

                //Time handling
                int currentSimilarModIndex = modComponents[entityIndex].IsActiveAndGetIndex(mod.Name);

                // Passed to CopyFromWaitingToCurrent. It is -1 when no mod of this name is
                // current, and otherwise the slot of the current one.
                int modIndex = -1;
                bool isNew = true;
                if (currentSimilarModIndex >= 0)
                {
                    modIndex = currentSimilarModIndex;
                    IMod currentMod = modComponents[entityIndex].CurrentModifiers.InnerList[currentSimilarModIndex].mod;
                    // A continuous mod keeps its running slot, and only its time is reset to the
                    // new Time; a Sound-type mod keeps its time as well. The new waiting copy then
                    // goes no further: AddMod, SetTimeMods, RemoveMods and RemoveTypes do not run
                    // for it.
                    if (currentMod.GetIsContinuous())
                    {
                        if (currentMod.ModType != "Sound")
                        {
                            modComponents[entityIndex].CurrentModifiers.InnerList[currentSimilarModIndex].SetTime(mod.Time);
                        }
                        continue;
                    }
                    else
                    {
                        // A non-continuous mod is reapplied in the same slot and keeps the longer
                        // of the two times. For example, 2 seconds remaining and a new time of 1.5
                        // keeps 2. isNew stays false unless RemoveMod runs below, so its resists
                        // are not added a second time.
                        isNew = false;
                        if (modComponents[entityIndex].CurrentModifiers.InnerList[currentSimilarModIndex].TimeRemain > modTime)
                        {
                            modTime = modComponents[entityIndex].CurrentModifiers.InnerList[currentSimilarModIndex].TimeRemain;
                        }
                        // Without a mecanim bool, only the running mod's sounds are stopped, so
                        // AddMod below plays them afresh. With a bool, RemoveMod undoes the
                        // running mod entirely, including its DependMods and attack, before AddMod
                        // sets the bool true again.
                        if (string.IsNullOrEmpty(mod.GetMecanimBool()))
                        {
                            modComponents[entityIndex].StopSounds(currentMod.Name);
                        }
                        else
                        {
                            RemoveMod(entityIndex, currentMod);
                            // RemoveMod took the resists away, so AddMod adds them back once.
                            isNew = true;
                        }
                    }
                }

                // The returned index is the slot actually used, and every later access to this
                // mod's current entry goes through it.
                modIndex = modComponents[entityIndex].CopyFromWaitingToCurrent(i, modIndex);
                modComponents[entityIndex].CurrentModifiers.InnerList[modIndex].SetTime(modTime);

                // For Stun, Knockdown, Knockdown2 and Shake, this sets the animator's OnGround
                // bool before AddMod applies the mod's own animator changes.
                IsHackInAir(entityIndex, mod.Name);

                // RotateTargetCopy is read from the current slot after the copy, so it is the
                // value stored with this entry.
                AddMod(entityIndex, mod, isNew, modComponents[entityIndex].CurrentModifiers.InnerList[modIndex].RotateTargetCopy, modIndex);

                // Overwrites the remaining time of other current mods by name, and names that are
                // not current are ignored. The value replaces the old time whether it is longer or
                // shorter. For example, {"Stun": 0.5} makes a running Stun expire 0.5 seconds
                // later, and 0 makes it expire on the next ProcessCurrent.
                Dictionary<string, float> setTimes = mod.GetSetTimeMods();
                if (setTimes != null)
                {
                    foreach (var p in setTimes)
                    {
                        int currentTargetModIndex = modComponents[entityIndex].IsActiveAndGetIndex(p.Key);
                        if (currentTargetModIndex < 0)
                        {
                            continue;
                        }
                        modComponents[entityIndex].CurrentModifiers.InnerList[currentTargetModIndex].TimeRemain = p.Value;
                    }

                }

                List<string> removeMods = mod.GetRemoveMods();
                if (removeMods != null)
                {
                    for (int j = 0; j < removeMods.Count; j++)
                    {
                        string removeModName = removeMods[j];
                        // The name is added to the ignore list first, so a waiting copy later in
                        // this pass is also skipped.
                        ignoreList.InnerList[ignoreList.AddNewIndex()] = removeModName;

                        // Any delayed copy is dropped too, so the removed mod cannot come back
                        // from the delayed list.
                        modComponents[entityIndex].RemoveDelayedMod(removeModName);
                        int removeModIndex = modComponents[entityIndex].IsActiveAndGetIndex(removeModName);
                        if (removeModIndex >= 0)
                        {
                            // Records which mod interrupted this one, then copies the entry to
                            // Finished before RemoveIndexAt. This order matters because the copy
                            // reads the slot, and RemoveMod works on the Finished copy.
                            modComponents[entityIndex].CopyToInterrupted(removeModName, mod.Name);
                            int removeIndex = modComponents[entityIndex].CopyFromCurrentToFinished(removeModIndex);
                            RemoveMod(entityIndex, modComponents[entityIndex].FinishedModifiers[removeIndex].mod);
                            modComponents[entityIndex].CurrentModifiers.RemoveIndexAt(removeModIndex);
                        }
                    }
                }

                // Removes current mods of each listed type. The loop runs backwards because
                // entries are removed inside it. Entries whose IsActive() returns true are left in
                // place, and so is any entry with this mod's own name.
                List<string> removeTypes = mod.GetRemoveTypes();
                if (removeTypes != null)
                {
                    for (int j = 0; j < removeTypes.Count; j++)
                    {
                        string removeType = removeTypes[j];
                        ignoreTypeList.InnerList[ignoreTypeList.AddNewIndex()] = removeType;
                        for (int k = modComponents[entityIndex].CurrentModifiers.Total - 1; k >= 0; k--)
                        {
                            ModStruct ms = modComponents[entityIndex].CurrentModifiers.InnerList[k];
                            if (ms.mod.ModType != removeType)
                            {
                                continue;
                            }
                            if (ms.IsActive())
                            {
                                continue;
                            }
                            if (ms.mod.Name == mod.Name)
                            {
                                continue;
                            }
                            modComponents[entityIndex].CopyToInterrupted(ms.mod.Name, mod.Name);
                            int removeIndex = modComponents[entityIndex].CopyFromCurrentToFinished(k);
                            RemoveMod(entityIndex, modComponents[entityIndex].FinishedModifiers[removeIndex].mod);
                            modComponents[entityIndex].CurrentModifiers.RemoveIndexAt(k);
                        }

                    }
                }
            }
            // Waiting mods are consumed once per frame, whether they were applied or skipped.
            modComponents[entityIndex].WaitingModifiers.ClearIndexes();
        }

        private void IsHackInAir(int entityIndex, string name)
        {
            if (name == "Stun" || name == "Knockdown" || name == "Knockdown2" || name == "Shake")
            {
                // The cast makes the comparison use UnityEngine.Object equality, so a destroyed
                // animator also counts as null.
                if ((UnityEngine.Object)null != goComponents[entityIndex].animator)
                {
                    goComponents[entityIndex].animator.SetBool("OnGround", true);
                }
            }
        }

        /// <summary>
        /// Moves every sound recorded under this mod's name to the entity's current position. It
        /// returns early when the entity has no sounds.
        /// </summary>
        private void UpdateSoundPosition(int entityIndex, IMod mod)
        {
            if (modComponents[entityIndex].Sounds.Total <= 0)
            {
                return;
            }
            Vector3 position = goComponents[entityIndex].transform.position;
            for (int j = 0; j < modComponents[entityIndex].Sounds.Total; j++)
            {
                if (modComponents[entityIndex].Sounds.InnerList[j].modName != mod.Name)
                {
                    continue;
                }
                AudioManager.Instance.UpdateSoundPosition(position, modComponents[entityIndex].Sounds.InnerList[j].SoundId);
            }
        }

        /// <summary>
        /// Applies a mod's effects to the entity and to shared managers. modIndex must be this
        /// mod's slot in CurrentModifiers, because the sound block writes TimeRemain there. Damage,
        /// mana, energy, cooldowns, stats, spawn events, facing and mecanim ints and floats are
        /// applied here, and RemoveMod does not undo them.
        /// </summary>
        public void AddMod(int entityIndex, IMod mod, bool isNew, string rotateTarget, int modIndex)
        {
            if (!string.IsNullOrEmpty(mod.GetStatsAPI()))
            {
                StatsAchievementsManager.Instance.Api.UpdateStat(mod.GetStatsAPI(), 1);
            }

            if (!string.IsNullOrEmpty(mod.GetCooldownGroup()))
            {
                float timeMin = mod.GetCooldownMin();
                float timeMax = mod.GetCooldownMax();

                // A missing maximum falls back to the minimum. For example, min 2 with max 0 gives
                // a fixed 2, while min 2 with max 5 gives a random time from 2 to 5 for the global
                // cooldown group.
                if (timeMax <= 0 || float.IsNaN(timeMax))
                {
                    timeMax = timeMin;
                }

                float time = UnityEngine.Random.Range(timeMin, timeMax);

                float finalTime = time;

                ZoneManager.Instance.GlobalCooldowns.AddCooldown(mod.GetCooldownGroup(), finalTime);
            }

            if (!string.IsNullOrEmpty(mod.GetMecanimBool()))
            {
                if ((UnityEngine.Object)null != goComponents[entityIndex].animator)
                {
                    // When MecanimComponent is created, the bool goes through it along with the
                    // mod's name. Otherwise it is set directly on the animator.
                    if (mecanimComponents[entityIndex].IsCreated)
                    {
                        MecanimComponent mecanim = mecanimComponents[entityIndex];
                        mecanim.SetBool(mod.GetMecanimBool(), mod.Name, true);
                        mecanimComponents.SetElement(entityIndex, mecanim);
                    }
                    else
                    {
                        goComponents[entityIndex].animator.SetBool(mod.GetMecanimBool(), true);
                    }
                }
            }

            // All ints, and separately all floats, are written into one component copy, which is
            // then stored once.
            if (mod.MecanimInt != null && mod.MecanimInt.Count > 0)
            {
                MecanimComponent mecanim = mecanimComponents[entityIndex];
                foreach (var p in mod.MecanimInt)
                {
                    mecanim.SetInteger(p.Key, p.Value, false);
                }
                mecanimComponents.SetElement(entityIndex, mecanim);
            }
            if (mod.GetMecanimFloat() != null)
            {
                MecanimComponent mecanim = mecanimComponents[entityIndex];
                foreach (var p in mod.GetMecanimFloat())
                {
                    mecanim.SetFloat(p.Key, p.Value);
                }
                mecanimComponents.SetElement(entityIndex, mecanim);
            }

            if (!string.IsNullOrEmpty(mod.GetMecanimEndTrigger()))
            {
                if ((UnityEngine.Object)null != goComponents[entityIndex].animator)
                {
                    // Clears an end trigger that may still be pending, because RemoveMod sets end
                    // triggers when a mod ends.
                    goComponents[entityIndex].animator.ResetTrigger(mod.GetMecanimEndTrigger());
                }
            }

            if (!string.IsNullOrEmpty(mod.GetMecanimStartTrigger()))
            {
                MecanimComponent mecanim = mecanimComponents[entityIndex];
                mecanim.SetTrigger(mod.GetMecanimStartTrigger(), mod.Name);
                mecanimComponents.SetElement(entityIndex, mecanim);
            }

            if (!string.IsNullOrEmpty(mod.GetHudStartTrigger()))
            {
                SessionHUDManager hud = ShaqFuGame.Instance.SessionHud;
                hud.GetHudAnimator().SetTrigger(mod.GetHudStartTrigger());
            }

            SessionCameraManager cam = ShaqFuGame.Instance.SessionCamera;

            if (!string.IsNullOrEmpty(mod.GetCameraBool()))
            {
                cam.SetBool(mod.GetCameraBool(), true);
            }
            if (!string.IsNullOrEmpty(mod.GetHudBool()))
            {
                SessionHUDManager hud = ShaqFuGame.Instance.SessionHud;
                hud.GetHudAnimator().SetBool(mod.GetHudBool(), true);
            }
            if (mod.CameraInt != null && mod.CameraInt.Count > 0)
            {
                foreach (var p in mod.CameraInt)
                {
                    cam.SetInteger(p.Key, p.Value);
                }
            }
            if (mod.GetCameraAutoFocus())
            {
                cam.TargetPosition = goComponents[entityIndex].transform.position;
            }

            cam.SetTrigger(mod.GetCameraStartTrigger());

            List<string> soundTriggers = mod.GetSoundTriggers();
            if (soundTriggers != null)
            {
                // Each trigger name is first mapped through the entity's soundsDictionaryConfig
                // when that map holds it, so entities can swap sounds under one trigger name.
                Dictionary<string, string> dict = modInventoryComponents[entityIndex].soundsDictionaryConfig;
                _maxSoundTime = 0f;
                for (int j = 0; j < soundTriggers.Count; j++)
                {
                    string soundName = soundTriggers[j];
                    string soundTarget = soundName;
                    if (dict != null && dict.ContainsKey(soundTarget))
                    {
                        soundTarget = dict[soundTarget];
                    }
                    float time = AudioManager.Instance.PlaySound(soundTarget, goComponents[entityIndex].transform.position, out _id);
                    _maxSoundTime = Mathf.Max(_maxSoundTime, time);
                    // The id is stored with the mod name so that StopSounds and
                    // UpdateSoundPosition can find this sound later.
                    int index = modComponents[entityIndex].Sounds.AddNewIndex();
                    modComponents[entityIndex].Sounds.InnerList[index].SoundId = _id;
                    modComponents[entityIndex].Sounds.InnerList[index].modName = mod.Name;
                }
                // A mod named Sound, or one with no initial time, lasts as long as its longest
                // clip. For example, clips of 1.2 and 0.8 seconds give a TimeRemain of 1.2.
                if (mod.Name == "Sound" || modComponents[entityIndex].CurrentModifiers.InnerList[modIndex].TimeInitial <= 0f)
                {
                    modComponents[entityIndex].CurrentModifiers.InnerList[modIndex].TimeRemain = _maxSoundTime;
                }
            }


            if (!string.IsNullOrEmpty(mod.GetAttackName()))
            {
                // The attack is not switched on here: its index leaves the deactivate queue and is
                // added once to the activate queue, which End applies.
                int attackIndex = battleComponents[entityIndex].GetAttackIndex(mod.GetAttackName());
                if (attackIndex >= 0)
                {
                    attacksToDeactivate.RemoveIndexAt(attacksToDeactivate.FindIndex(attackIndex));
                    int removeAfterIndex = attacksToActivate.FindIndex(attackIndex);
                    if (removeAfterIndex < 0)
                    {
                        attacksToActivate.InnerList[attacksToActivate.AddNewIndex()] = attackIndex;
                    }
                }
            }


            // left, right and flip set the facing directly, and sameAsPlayer copies the player's
            // facing. Any other string leaves LookAtRight unchanged, but the yaw is still
            // rewritten. Facing right maps to a yaw of 90 degrees and facing left to 270.
            if (!string.IsNullOrEmpty(rotateTarget))
            {
                ShaqCharacterControllerComponent body = characterControllerComponents[entityIndex];
                if (body.IsCreated)
                {
                    switch (rotateTarget)
                    {
                        case "left":
                            body.LookAtRight = false;
                            break;
                        case "right":
                            body.LookAtRight = true;
                            break;
                        case "flip":
                            body.LookAtRight = !body.LookAtRight;
                            break;
                        case "sameAsPlayer":
                            body.LookAtRight = characterControllerComponents[entityWorld.PlayerIndex].LookAtRight;
                            break;
                        case "toPlayer":
                            int playerIndex = entityWorld.PlayerIndex;
                            // For example, with the entity at x 5 and the player at x 2,
                            // targetName is "right". If the entity looks right it flips to look
                            // left, toward the player, and if it already looks left it stays.
                            string targetName = goComponents[entityIndex].transform.position.x > goComponents[playerIndex].transform.position.x ? "right" : "left";
                            if (body.LookAtRight && targetName == "right" ||
                                !body.LookAtRight && targetName == "left")
                            {
                                body.LookAtRight = !body.LookAtRight;
                            }

                            break;
                    }
                    characterControllerComponents.SetElement(entityIndex, body);
                    goComponents[entityIndex].transform.eulerAngles = Vector3.up * (body.LookAtRight ? 90f : 270f);
                }
            }

            // Gives each active live entity a default block mod with this mod's Time and the
            // config value "blockAll". RemoveMod later looks for BlockMove entries with that
            // config value.
            if (mod.GetBlockAll())
            {
                for (int i = 0; i < ZoneManager.Instance.LiveIndexes.Total; i++)
                {
                    if (!entityWorld.IsEntityActive(ZoneManager.Instance.LiveIndexes.InnerList[i], false))
                    {
                        continue;
                    }
                    int liveIndex = ZoneManager.Instance.LiveIndexes.InnerList[i];
                    ModComponent mc = modComponents[liveIndex];
                    mc.AddModifier(ModHelper.CreateDefaultBlockMod(mod.Time, "blockAll"), 0f, null, default);
                }
            }
            // Resists are added only when isNew is true.
            if (isNew && mod.AddResists != null)
            {
                foreach (var p in mod.AddResists)
                {
                    ModComponent mc = modComponents[entityIndex];
                    mc.AddResist(p.Key, p.Value);
                    modComponents.SetElement(entityIndex, mc);
                }
            }

            if (!string.IsNullOrEmpty(mod.GetAlert()))
            {
                SessionHUDManager hud = ShaqFuGame.Instance.SessionHud;
                hud.ShowAlert(mod.GetAlert());
            }


            // NaN means the mod deals no damage. Otherwise health changes by the negated value, so
            // 10 damage becomes Change(-10) and a negative damage heals.
            if (!float.IsNaN(mod.GetDamage()))
            {
                HealthComponent health = healthComponents[entityIndex];
                health.Change(-mod.GetDamage());
                healthComponents.SetElement(entityIndex, health);
            }


            // Values are cast to int, so 2.9 becomes 2. When GetIsGlobalManaPool is true, the
            // zone's global pool is changed instead of the entity's own. The ModComponent is still
            // written back either way.
            if (mod.GetSetMana() != null)
            {
                ModComponent mc = modComponents[entityIndex];
                Dictionary<string, float> dict = mod.GetSetMana();
                ManaPool manaPool = mc.GetManaPool();
                if (mod.GetIsGlobalManaPool())
                {
                    manaPool = ZoneManager.Instance.GlobalMana;
                }
                foreach (var p in dict)
                {
                    manaPool.SetResource(p.Key, (int)p.Value, false);
                }
                modComponents.SetElement(entityIndex, mc);
            }
            if (mod.GetAddMana() != null)
            {
                ModComponent mc = modComponents[entityIndex];
                Dictionary<string, float> dict = mod.GetAddMana();
                ManaPool manaPool = mc.GetManaPool();
                if (mod.GetIsGlobalManaPool())
                {
                    manaPool = ZoneManager.Instance.GlobalMana;
                }
                foreach (var p in dict)
                {
                    manaPool.ChangeResource(p.Key, (int)p.Value);
                }
                modComponents.SetElement(entityIndex, mc);
            }

            // NaN means no energy change. Any other value is added through EnergyComponent.
            if (!float.IsNaN(mod.GetEnergy()))
            {
                EnergyComponent energy = energyComponents[entityIndex];
                energy.AddEnergy(mod.GetEnergy());
                energyComponents.SetElement(entityIndex, energy);
            }

            if (!string.IsNullOrEmpty(mod.GetSpawnEvent()))
            {
                BattleSpawnComponent spawnTrigger = battleSpawnComponents[entityIndex];
                spawnTrigger.AddEvent(mod.GetSpawnEvent());
                battleSpawnComponents.SetElement(entityIndex, spawnTrigger);
            }

            // Animation keeps playing off screen while this mod runs. RemoveMod restores
            // BasedOnRenderers.
            if (mod.Name == "NoAnimCulling")
            {
                goComponents[entityIndex].animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;
            }

            // Sets the animator speed from this mod's entry and records the mod as
            // AnimatorSpeedMod. A later speed mod replaces that record, so when the earlier mod
            // ends the speed is left as the later mod set it.
            ModAnimatorComponent modAnimator = modAnimatorComponents[entityIndex];
            if (modAnimator.speedDictionary != null)
            {
                if (modAnimator.speedDictionary.ContainsKey(mod.Name))
                {
                    goComponents[entityIndex].animator.speed = modAnimator.speedDictionary[mod.Name].Value;
                    ModComponent mc = modComponents[entityIndex];
                    mc.AnimatorSpeedMod = mod;
                    modComponents.SetElement(entityIndex, mc);
                }
            }
        }

        /// <summary>
        /// Undoes a mod's lasting effects: the start trigger is reset, bools go false, end triggers
        /// fire, the block mods are cleared and the attack is queued off. Its sounds are stopped,
        /// its resists are removed, its DependMods are cascaded through and the culling and speed
        /// are restored. Resists are removed on every call, whatever isNew was when the mod was
        /// added.
        /// </summary>
        public void RemoveMod(int entityIndex, IMod mod)
        {
            if (!string.IsNullOrEmpty(mod.GetMecanimStartTrigger()))
            {
                MecanimComponent mecanim = mecanimComponents[entityIndex];
                mecanim.ResetTrigger(mod.GetMecanimStartTrigger(), mod.Name);
                mecanimComponents.SetElement(entityIndex, mecanim);
            }
            if (!string.IsNullOrEmpty(mod.GetMecanimBool()))
            {
                if ((UnityEngine.Object)null != goComponents[entityIndex].animator)
                {
                    if (mecanimComponents[entityIndex].IsCreated)
                    {
                        MecanimComponent mecanim = mecanimComponents[entityIndex];
                        mecanim.SetBool(mod.GetMecanimBool(), mod.Name, false);
                        mecanimComponents.SetElement(entityIndex, mecanim);
                    }
                    else
                    {
                        goComponents[entityIndex].animator.SetBool(mod.GetMecanimBool(), false);
                    }
                }
            }
            if (!string.IsNullOrEmpty(mod.GetMecanimEndTrigger()))
            {
                MecanimComponent mecanim = mecanimComponents[entityIndex];
                mecanim.SetTrigger(mod.GetMecanimEndTrigger(), mod.Name);
                mecanimComponents.SetElement(entityIndex, mecanim);
            }

            SessionCameraManager cam = ShaqFuGame.Instance.SessionCamera;
            if (!string.IsNullOrEmpty(mod.GetCameraBool()))
            {
                cam.SetBool(mod.GetCameraBool(), false);
            }
            if (!string.IsNullOrEmpty(mod.GetHudBool()))
            {
                SessionHUDManager hud = ShaqFuGame.Instance.SessionHud;
                hud.GetHudAnimator().SetBool(mod.GetHudBool(), false);
            }
            if (!string.IsNullOrEmpty(mod.GetHudEndTrigger()))
            {
                SessionHUDManager hud = ShaqFuGame.Instance.SessionHud;
                hud.GetHudAnimator().SetTrigger(mod.GetHudEndTrigger());
            }

            if (!string.IsNullOrEmpty(mod.GetCameraEndTrigger()))
            {
                cam.SetTrigger(mod.GetCameraEndTrigger());
            }

            if (mod.GetBlockAll())
            {
                for (int i = 0; i < ZoneManager.Instance.LiveIndexes.Total; i++)
                {
                    if (!entityWorld.IsEntityActive(ZoneManager.Instance.LiveIndexes.InnerList[i], false))
                    {
                        continue;
                    }
                    int liveIndex = ZoneManager.Instance.LiveIndexes.InnerList[i];
                    int blockModIndex = modComponents[liveIndex].IsActiveAndGetIndex("BlockMove");
                    if (blockModIndex < 0)
                    {
                        continue;
                    }
                    // Only BlockMove entries with the config value blockAll are taken out, so
                    // other BlockMove mods on the same entity stay. The slot is removed directly,
                    // without RemoveMod and without a Finished entry.
                    if (modComponents[liveIndex].CurrentModifiers.InnerList[blockModIndex].mod.GetConfigValue() != "blockAll")
                    {
                        continue;
                    }
                    modComponents[liveIndex].CurrentModifiers.RemoveIndexAt(blockModIndex);
                }
            }


            if (!string.IsNullOrEmpty(mod.GetAttackName()))
            {
                int attackIndex = battleComponents[entityIndex].GetAttackIndex(mod.GetAttackName());
                if (attackIndex >= 0)
                {
                    // This mirrors AddMod: the index leaves the activate queue and is added once
                    // to the deactivate queue, which End applies.
                    attacksToActivate.RemoveIndexAt(attacksToActivate.FindIndex(attackIndex));
                    int deactivateAfterIndex = attacksToDeactivate.FindIndex(attackIndex);
                    if (deactivateAfterIndex < 0)
                    {
                        attacksToDeactivate.InnerList[attacksToDeactivate.AddNewIndex()] = attackIndex;
                    }
                }
            }

            if (modComponents[entityIndex].Sounds.Total > 0)
            {
                modComponents[entityIndex].StopSounds(mod.Name);
            }
            if (mod.AddResists != null)
            {
                ModComponent mc = modComponents[entityIndex];
                foreach (var p in mod.AddResists)
                {
                    mc.RemoveResist(p.Key, p.Value);
                }
                modComponents.SetElement(entityIndex, mc);
            }

            // Each depend mod goes through the same steps as a RemoveMods entry, except that no
            // ignore entry is made. RemoveMod is called on each one, so that mod's own DependMods
            // are removed in turn.
            List<string> dependMods = mod.GetDependMods();
            if (dependMods != null)
            {
                for (int i = 0; i < dependMods.Count; i++)
                {
                    string dependModName = dependMods[i];

                    modComponents[entityIndex].RemoveDelayedMod(dependModName);
                    int dependModIndex = modComponents[entityIndex].IsActiveAndGetIndex(dependModName);
                    if (dependModIndex >= 0)
                    {
                        modComponents[entityIndex].CopyToInterrupted(dependModName, mod.Name);
                        int removeIndex = modComponents[entityIndex].CopyFromCurrentToFinished(dependModIndex);
                        RemoveMod(entityIndex, modComponents[entityIndex].FinishedModifiers[removeIndex].mod);
                        modComponents[entityIndex].CurrentModifiers.RemoveIndexAt(dependModIndex);
                    }
                }
            }

            if (mod.Name == "NoAnimCulling")
            {
                goComponents[entityIndex].animator.cullingMode = AnimatorCullingMode.BasedOnRenderers;
            }

            if (modComponents[entityIndex].AnimatorSpeedMod != null)
            {
                // This is a reference comparison, so speed returns to 1 only when the mod that
                // last set it is the one being removed.
                if (modComponents[entityIndex].AnimatorSpeedMod == mod)
                {
                    goComponents[entityIndex].animator.speed = 1.0f;
                    ModComponent mc = modComponents[entityIndex];
                    mc.AnimatorSpeedMod = null;
                    modComponents.SetElement(entityIndex, mc);
                }
            }
        }

        /// <summary>
        /// modComponents is null until Begin has run, and in that case only the base class acts.
        /// Otherwise it undoes current entries whose IsActive() is true and every ForRemoveList
        /// entry. It then empties the current, for-removed, delayed and waiting lists, so nothing
        /// resumes if the entity is activated again. None of these entries are added to Finished or
        /// Interrupted.
        /// </summary>
        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);

            if (modComponents == null)
            {
                return;
            }
            for (int i = modComponents[entityIndex].CurrentModifiers.Total - 1; i >= 0; i--)
            {
                if (!modComponents[entityIndex].CurrentModifiers.InnerList[i].IsActive())
                {
                    continue;
                }
                RemoveMod(entityIndex, modComponents[entityIndex].CurrentModifiers.InnerList[i].mod);
            }

            for (int i = modComponents[entityIndex].ForRemoveList.Total - 1; i >= 0; i--)
            {
                RemoveMod(entityIndex, modComponents[entityIndex].ForRemoveList.InnerList[i].mod);
            }
            modComponents[entityIndex].CurrentModifiers.ClearIndexes();
            modComponents[entityIndex].ForRemoveList.ClearIndexes();
            modComponents[entityIndex].DelayedModifiers.ClearIndexes();
            modComponents[entityIndex].WaitingModifiers.ClearIndexes();
        }
    }
}
