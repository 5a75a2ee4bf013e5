/*
 * Plays random enemy voice lines. Each entity with an ExclamationComponent runs a countdown. When
 * it expires, the countdown is reset to a random time between minTime and maxTime, and with
 * probability chance one eligible enemy from the level's "enemy" group is picked at random. That
 * enemy gets an "Exclamation" modifier whose sound trigger is the line mapped to its entityName.
 * Two scratch lists, reused across frames, collect the candidates and their names.
 */
namespace com.lordazo.shaqfu.CES.Systems
{
    using com.lordazo.DRAROLOR.CES.Components;
    using com.lordazo.DRAROLOR.CES.Systems;
    using com.lordazo.DRAROLOR.Utils.Collections;
    using com.lordazo.shaqfu.CES.Components;
    using com.lordazo.shaqfu.CES.Components.Mods;
    using com.lordazo.shaqfu.Managers;
    using com.lordazo.shaqfu.Utils.Collections;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Manages an entity's exclamation mods.
    /// </summary>
    public class ExclamationSystem : EntitySystem
    {
        private EventedList<ExclamationComponent> exclamationComponents;
        private EventedList<ActorComponent> actorComponents;
        private EventedList<EntityComponent> entityComponents;
        private EventedList<ModComponent> modComponents;
        /// <summary>
        /// Scratch buffers: ableList holds candidate enemy indices and ableNames holds their entity
        /// names. Both are reset before each pick.
        /// </summary>
        private ReuseList<int> ableList = new ReuseList<int>(32, 32);
        private ReuseList<string> ableNames = new ReuseList<string>(32, 32);

        public ExclamationSystem() : base(new Type[] { typeof(ExclamationComponent) })
        {
        }

        public ExclamationSystem(params Type[] types) : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            this.exclamationComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ExclamationComponent>();
            this.actorComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
            this.entityComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();
            this.modComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
        }

        public override void ProcessEntities(int entitiesCount)
        {
            if (this.CachedEntities == null) return;

            for (int i = 0; i < this.CachedEntities.Count; i++)
            {
                int index = this.CachedEntities[i];
                // Entities with no exclamation data, or with maxTime of zero or less, are never
                // processed.
                if (this.entityWorld.IsEntityActive(index) == false || this.exclamationComponents[index].Exclamation == null || this.exclamationComponents[index].Exclamation.maxTime <= 0)
                {
                    continue;
                }
                this.ProcessEntity(index);
            }
        }

        public override void ProcessEntity(int entityIndex)
        {
            ExclamationComponent exclamationComponent = this.exclamationComponents[entityIndex];
            exclamationComponent.Timer -= Time.deltaTime;
            // Example: a Timer of 0.02 with a deltaTime of 0.03 drops to -0.01, so a new Timer is
            // drawn and the chance roll is made. With chance 0.3, Random.value passes the test
            // about 30% of the time.
            if (exclamationComponent.Timer <= 0)
            {
                exclamationComponent.Timer = UnityEngine.Random.Range(exclamationComponent.Exclamation.minTime, exclamationComponent.Exclamation.maxTime);

                if (UnityEngine.Random.value < exclamationComponent.Exclamation.chance) {
                    this.ableList.ClearIndexes();
                    this.ableNames.ClearIndexes();

                    List<int> enemies = LevelManager.Instance.Groups["enemy"];

                    foreach (int enemyIndex in enemies)
                    {
                        ActorComponent actorComponent = this.actorComponents[enemyIndex];
                        string entityName = this.entityComponents[enemyIndex].entityName;
                        int nameableIndex = -1;
                        // An enemy is a candidate only if it is an active, living wave enemy with
                        // a line for its entityName whose name is not already taken. Because names
                        // are deduplicated, two enemies that share a name count as one candidate,
                        // the first one found.
                        if (this.entityWorld.IsEntityActive(enemyIndex) == false 
                            || actorComponent.IsWaveEnemy == false 
                            || actorComponent.IsDead == true
                            || this.ableNames.Contains(entityName) ||
                            exclamationComponent.Exclamation.items.ContainsKey(entityName) == false) continue;


                        // Enemies with an active "Attack" modifier are passed over.
                        if (this.modComponents[enemyIndex].IsActive("Attack")) continue;

                        // An enemy is recorded only when AddNewIndex returns a non-negative slot.
                        if ((nameableIndex = this.ableList.AddNewIndex()) >= 0) { 

                            this.ableList.InnerList[nameableIndex] = enemyIndex;
                            this.ableNames.Add(entityName);
                        }
                    }

                    if (this.ableList.Total > 0) {
                        // Random.Range with int arguments excludes the upper bound, so the pick
                        // runs from 0 to Total-1.
                        int theOne = this.ableList[UnityEngine.Random.Range(0, this.ableList.Total)];

                        ModComponent modComponent = this.modComponents[theOne];

                        BaseMod soundMod = new BaseMod("Exclamation") { StringListValues = 
                                new Dictionary<string, List<string>>() { 
                                    { "soundTriggers", new List<string> { exclamationComponent.Exclamation.items[this.entityComponents[theOne].entityName] } },
                                    { "blockingTypes", new List<string> { "SoundVO" } }
                        } };
                        soundMod.ModType = "SoundVO";

                        modComponent = this.modComponents[theOne];
                        modComponent.AddModifier(soundMod);
                    }
                }

            }

            // The Timer is written back on every processed frame, whether or not it expired.
            this.exclamationComponents.SetElement(entityIndex, exclamationComponent);
        }
        
    }
}
