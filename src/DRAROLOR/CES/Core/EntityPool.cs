/*
 * Keeps pooled entities grouped by a string key, which EWFactory sets to the entity name, and
 * tracks each index as either free or busy. EWFactory registers pooled copies through
 * AddFreeEntities, which deactivates them and parks their GameObjects under a shared container.
 * GetFreeEntity moves an index from free to busy and creates another entity from the stored
 * description when a key runs dry. ReleaseEntity moves it back. ReleaseAllBusy and ClearPool run
 * as coroutines that pause every CLEANING_STEP entries.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.CES.Model;
using UnityEngine;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Utils.Extensions;
using com.lordazo.shaqfu.Utils.Collections;

namespace com.lordazo.DRAROLOR.CES.Core
{
    public class EntityPool
    {
        /// <summary>
        /// At i = 0, 20000, 40000 and so on, ReleaseAllBusy and ClearPool force a garbage
        /// collection and yield a frame, so 45000 entries pause three times.
        /// </summary>
        public const int CLEANING_STEP = 20000;
        private EntityWorld entityWorld;
        /// <summary>
        /// Latest description stored for each key, used to create more entities when that key has
        /// none free.
        /// </summary>
        private Dictionary<string, EntitySL> creators;

        private int ReuseMaxCapacity = 2048; //initial capacity of the reuse lists. it will grown automatically.

        // Key is a fs, value is a free entities index from entityWorld
        private Dictionary<string, ReuseList<int>> freeEntities;
        /// <summary>
        /// freeIndexes and busyIndexes hold every free or busy index across all keys for quick
        /// Contains checks, while freeEntities holds the per-key free lists and busyEntities maps
        /// each busy index back to its key.
        /// </summary>
        private ReuseList<int> freeIndexes;

        // Key is the index, values is the mask
        private Dictionary<int, string> busyEntities;
        private ReuseList<int> busyIndexes;

        /// <summary>
        /// Parent for the GameObjects of free entities, so parked entities stay grouped in the
        /// hierarchy.
        /// </summary>
        private Transform poolContainer;

        public EntityPool(EntityWorld pEntityWorld)
        {
            entityWorld = pEntityWorld;

            creators = new Dictionary<string, EntitySL>();
            freeEntities = new Dictionary<string, ReuseList<int>>();
            busyEntities = new Dictionary<int, string>();
            freeIndexes = new ReuseList<int>(ReuseMaxCapacity, ReuseMaxCapacity);
            busyIndexes = new ReuseList<int>(ReuseMaxCapacity, ReuseMaxCapacity);
            
            // Let's put everything inside 
            if (null == poolContainer)
            {
                // An existing object named "EntityPool%" plus the world type is reused before a
                // new one is created, so pools of worlds with the same type share one container.
                poolContainer = GameObjectEx.Find<Transform>("EntityPool%" + entityWorld.CurrentEntityWorldType);
                if (null == poolContainer)
                    poolContainer = new GameObject("EntityPool%" + entityWorld.CurrentEntityWorldType).transform;
            }
        }

        public ReuseList<int> FreeIndexes
        {
            get { return freeIndexes; }
        }

        public ReuseList<int> BusyIndexes
        {
            get { return busyIndexes; }
        }
        #region Core

        /// <summary>
        /// Every index goes into both the key's list and the flat free set and is deactivated. The
        /// stored description is replaced on each call, so the latest one is used for later
        /// creation. The indexes' GameObjects are then moved under the container.
        /// </summary>
        public void AddFreeEntities(string mask, int[] indexes, EntitySL creatorSL)
        {
            if (!freeEntities.ContainsKey(mask))
            {
                freeEntities.Add(mask, new ReuseList<int>(ReuseMaxCapacity, ReuseMaxCapacity));
            }

            foreach (var index in indexes)
            {
                freeEntities[mask].Add(index);
                freeIndexes.Add(index);
                entityWorld.DeactivateEntity(index, true);
            }

            // Store the creator template for later use
            if (!creators.ContainsKey(mask))
                creators.Add(mask, creatorSL);
            else
                creators[mask] = creatorSL;


            PutFreeToContainer(indexes);
        }

        /// <summary>
        /// True only when the key is known and its free list holds at least one entry.
        /// </summary>
        public bool HasFreeEntity(string mask) 
        {
            if (freeEntities.ContainsKey(mask))
            {
                return freeEntities[mask].Total > 0;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hands out the last free index of the key: a list [5, 9] returns 9 and leaves Total at 1.
        /// An index already busy is returned without any bookkeeping change. When the list becomes
        /// empty, one more entity is created from the stored description. When it was already empty
        /// at the call, one is created but -1 is returned. An unknown key returns -1 and creates
        /// nothing.
        /// </summary>
        public int GetFreeEntity(string mask)
        {
            int entityIndex = -1;

            if (freeEntities.ContainsKey(mask))
            {
                if (freeEntities[mask].Total > 0)
                {
                    entityIndex = freeEntities[mask][freeEntities[mask].Total - 1];

                    bool wasBusy = busyIndexes.Contains(entityIndex);

                    // If it wasnt busy substract free entity
                    if (!wasBusy)
                    {
                        freeEntities[mask].Total--;
                        freeIndexes.Remove(entityIndex);

                        busyEntities.Add(entityIndex, mask);
                        busyIndexes.Add(entityIndex);
                    }

                    // Create more if needed
                    if (freeEntities[mask].Total <= 0)
                    {
                        entityWorld.CreateEntityOnTheRun(GetCreator(mask), true);
                    }
                }
                else
                {
                    entityWorld.CreateEntityOnTheRun(GetCreator(mask), true);
                }
            }

            return entityIndex;
        }

        /// <summary>
        /// Scans every busy entry and counts those with this key; a key never registered as free
        /// gives 0.
        /// </summary>
        public int GetActiveCount(string mask)
        {
            int cont = 0;

            if (freeEntities.ContainsKey(mask))
            {
                foreach(var pair in busyEntities)
                {
                    if (pair.Value == mask)
                        cont ++;
                }
            }

            return cont;
        }

        /// <summary>
        /// Moves a busy index back to its key's free list, recreating the list if it is missing,
        /// and parks its GameObject under the container. The entity is not deactivated here, and
        /// false is returned when the index is not busy.
        /// </summary>
        public bool ReleaseEntity(int index)
        {
            if (busyIndexes.Contains(index))
            {
                if (!freeEntities.ContainsKey(busyEntities[index]))
                {
                    freeEntities.Add(busyEntities[index], new ReuseList<int>(ReuseMaxCapacity, ReuseMaxCapacity));
                }

                freeEntities[busyEntities[index]].Add(index);
                freeIndexes.Add(index);

                busyEntities.Remove(index);
                busyIndexes.Remove(index);

                var gameObjectComponentsMap = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
                GameObjectComponent gameObjectComp = gameObjectComponentsMap[index];
                if(poolContainer != null && gameObjectComp.transform != null)
                    gameObjectComp.transform.parent = poolContainer;

                return true;
            }

            return false;
        }


        public void Update()
        {
        }

        /// <summary>
        /// Deactivates each busy entity in batches; the free and busy tables are not changed by
        /// this method.
        /// </summary>
        public IEnumerator ReleaseAllBusy()
        {
            for (int i = 0; i < busyIndexes.Total; i++)
            {
                if (i % CLEANING_STEP == 0)
                {
                    GC.Collect();
                    yield return null;
                }

                entityWorld.DeactivateEntity(busyIndexes[i], true);
            }
        }

        /// <summary>
        /// Removes every free entity and then every busy one from the world, then empties all
        /// tables and stored descriptions, so afterwards GetFreeEntity returns -1 for every key
        /// until new entities are registered.
        /// </summary>
        public IEnumerator ClearPool()
        {
            for (int i = 0; i < freeIndexes.Total; i++)
            {
                if (i % CLEANING_STEP == 0)
                {
                    GC.Collect();
                    yield return null;
                }

                entityWorld.RemoveEntity(freeIndexes[i]);
            }

            for (int i = 0; i < busyIndexes.Total; i++)
            {
                if (i % CLEANING_STEP == 0)
                {
                    GC.Collect();
                    yield return null;
                }

                entityWorld.RemoveEntity(busyIndexes[i]);
            }

            freeEntities.Clear();
            freeIndexes.ClearIndexes();
            busyIndexes.ClearIndexes();
            busyEntities.Clear();
            creators.Clear();
        }

        public bool IsEntityBusy(int index)
        {
            if (busyIndexes != null)
            {
                return busyIndexes.Contains(index);
            }

            return false;
        }

        public bool IsEntityFree(int index)
        {
            if (freeIndexes != null)
            {
                return freeIndexes.Contains(index);
            }

            return false;
        }

        #endregion

        // INTERNAL
        private void PutFreeToContainer(int[] indexesToPut = null)
        {
            // With no argument, the world's pending deactivation list is used up to its Total.
            // Only indexes currently in the free set are moved under the container.
            int[] indexes;
            int total = 0;

            if (indexesToPut == null)
            {
                indexes = entityWorld.EntitiesToDeactivate.InnerList;
                total = entityWorld.EntitiesToDeactivate.Total;
            }
            else
            {
                indexes = indexesToPut;
                total = indexesToPut.Length;
            }

            var gameObjectComponentsMap = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();

            for (var i = 0; i < total; i++)
            {
                if (freeIndexes.Contains(indexes[i]))
                { 
                    if (gameObjectComponentsMap[indexes[i]].transform != null && poolContainer != null)
                    {
                        gameObjectComponentsMap[indexes[i]].transform.parent = poolContainer;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the default EntitySL value when no description was stored for the key.
        /// </summary>
        private EntitySL GetCreator(string mask)
        {
            if (creators.ContainsKey(mask))
            {
                return creators[mask];
            }

            return default(EntitySL);
        }
    }
}
