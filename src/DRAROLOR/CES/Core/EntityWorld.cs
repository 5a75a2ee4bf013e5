/*
 * Entity world for a component-entity-system setup in Unity. It owns the per-entity component
 * bitmasks, the set of active entities, an entity pool, a container GameObject, and the system and
 * component managers. Entities are created through the EWFactory, whose hooks run in a fixed
 * order, and new root GameObjects are parented under the container. Activation, deactivation,
 * showing and hiding are normally queued and only applied in LateUpdate, unless ActivateEntity is
 * asked to act instantly. Removal wipes an entity's mask, records its index as empty and flags
 * every system to recache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Managers;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.DRAROLOR.Utils;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.Time;
using UnityEngine;
using com.lordazo.shaqfu.Utils.Collections;

namespace com.lordazo.DRAROLOR.CES.Core
{
    public sealed class EntityWorld
    {
        /// <summary>
        /// Passed as the initial capacity of entitiesBitMask in the constructor; it is a capacity,
        /// not a count, so the list starts empty and can grow past it.
        /// </summary>
        public static int MAX_ENTITIES_COUNT = 100;

        /// <summary>
        /// One component mask per entity, indexed by entity index; a set bit means the entity has
        /// the component type that ComponentsBitManager assigned to that bit. RemoveEntity replaces
        /// an entry with an empty mask instead of removing it, so indexes stay stable.
        /// </summary>
        internal List<BitArrayMask> entitiesBitMask;

        public int PlayerIndex { get; set; }

        public List<BitArrayMask> EntitiesBitMask
        {
            get { return entitiesBitMask; }
        }

        /// <summary>
        /// Indexes whose entity was removed; RemoveEntity appends here and also checks this list so
        /// the same slot is not removed twice.
        /// </summary>
        internal LinkedList<int> emptyEntitiesIndexes = new LinkedList<int>();
        public LinkedList<int> EmptyEntitiesIndexes
        {
            get { return emptyEntitiesIndexes; }
        }

        public EntityPool EntityPool { get; private set; }

        private bool recache;

        public bool Recache
        {
            get { return recache; }
            // Setting true marks every system in SystemManager.Systems as not cached; setting
            // false only clears the flag.
            set
            {
                recache = value;
                if (recache)
                {
                    if (SystemManager.Systems != null)
                    {
                        foreach (var s in SystemManager.Systems)
                        {
                            s.IsCached = false;
                        }
                    }
                }
            }
        }


        private bool cached;
        /// <summary>
        /// Indexes changed since the last cache pass; RemoveEntity adds to this list and to
        /// recacheRemoveIndexes without duplicates.
        /// </summary>
        List<int> recacheIndexes = new List<int>();

        public List<int> RecacheIndexes
        {
            get { return recacheIndexes; }
            set { recacheIndexes = value; }
        }

        List<int> recacheRemoveIndexes = new List<int>();

        public List<int> RecacheRemoveIndexes
        {
            get { return recacheRemoveIndexes; }
            set { recacheRemoveIndexes = value; }
        }

        public bool Cached
        {
            get
            {
                return cached;
            }
            // Setting true means a cache pass finished: both pending index lists are emptied and
            // the recache field is reset directly, bypassing the Recache setter, so systems'
            // IsCached flags are left alone. Setting false keeps the lists.
            set
            {
                if (value)
                {
                    recacheIndexes.Clear();
                    recacheRemoveIndexes.Clear();
                    recache = false;
                }

                cached = value;
            }
        }

        /// <summary>
        /// Named entity indexes; for example, after SetIndex("door", 5), GetIndex("door") returns
        /// 5.
        /// </summary>
        Dictionary<string, int> Indexer = new Dictionary<string, int>();

        public int GetIndex(string indexerName)
        {
            // The name "playerIndex" is always answered from PlayerIndex and never read from the
            // dictionary, so storing that name with SetIndex does not change what GetIndex
            // returns.
            if (indexerName == "playerIndex")
            {
                return PlayerIndex;
            }

            var index = -1;
            // Unknown names give -1, the same value SetIndex stores by default.
            return Indexer.TryGetValue(indexerName, out index) ? index : -1;
        }

        public Dictionary<string, int> GetIndexDict()
        {
            // Returns the dictionary instance itself, so changes made by the caller affect
            // GetIndex.
            return Indexer;
        }

        /// <summary>
        /// Adds the name or overwrites its existing value.
        /// </summary>
        public void SetIndex(string indexerName, int index = -1)
        {
            if (!Indexer.ContainsKey(indexerName))
            {
                Indexer.Add(indexerName, index);
            }
            else
            {
                Indexer[indexerName] = index;
            }
        }

        /// <summary>
        /// Indexes treated as active; deferred activations and deactivations only reach this set in
        /// LateUpdate.
        /// </summary>
        private readonly HashSet<int> activeEntities;
        public HashSet<int> ActiveEntities
        {
            get { return activeEntities; }
        }

        /// <summary>
        /// Capacity given to each of the four pending queues in the constructor.
        /// </summary>
        int ReuseMaxCapacity = 2048;
        /// <summary>
        /// Pending queues applied in LateUpdate. An entry is added by reserving a slot with
        /// AddNewIndex and writing into InnerList, and every add is preceded by a FindIndex check,
        /// so an index appears at most once per queue.
        /// </summary>
        public ReuseList<int> EntitiesToActivate { get; private set; }
        public ReuseList<int> EntitiesToDeactivate { get; private set; }
        public ReuseList<int> EntitiesToShow { get; private set; }
        public ReuseList<int> EntitiesToHide { get; private set; }

        public bool IsComplete { get; set; }

        public bool IsEnabled { get; set; }

        private DateTime dateTime;
        public GameObject Container { get { return container; } }
        /// <summary>
        /// Ticks passed to the most recent Update(long) call.
        /// </summary>
        public long Delta { get; private set; }
        private bool isInitialized;

        public SystemManager SystemManager { get; private set; }

        public ComponentsManager ComponentsManager { get; private set; }

        /// <summary>
        /// The constructor overwrites this with its world type parameter.
        /// </summary>
        public int CurrentEntityWorldType = (int)EntityWorldType.Gameplay;

        GameObject container;

        public EWFactory entityWorldFactory { get; private set; }
        public int[] CreateEntitiesFromSave(EntitiesSL entities)
        {
            return entityWorldFactory.CreateEntitiesFromSave(entities);
        }
        /// <summary>
        /// Flattens every save group into one entity array, sized up front from the summed lengths,
        /// and hands it to the factory in a single call; for example, groups of 3 and 2 entities
        /// become one batch of 5.
        /// </summary>
        public int[] CreateEntitiesFromSave(List<EntitiesSL> entities)
        {
            int entitiesCount = 0;
            foreach (var entitySLS in entities)
            {
                entitiesCount += entitySLS.entities.Length;
            }
            List<EntitySL> entitiesSLs = new List<EntitySL>(entitiesCount);
            foreach (var entitySLS in entities)
            {
                entitiesSLs.AddRange(entitySLS.entities);
            }

            return entityWorldFactory.CreateEntitiesFromSave(EntitiesSL.CreateEntities(String.Empty, entitiesSLs.ToArray()));
        }

        //Create entities that were initially in the level
        public int[] CreateEntity(EntitySL entitySL)
        {
            // The factory is passed true here; one EntitySL can yield several entity indexes.
            return entityWorldFactory.CreateEntity(entitySL, true);
        }

        public IEnumerator CreateEntityAsync(EntitySL entitySL)
        {
            // Runs the factory coroutine through CoroutineHolder and waits for it, then yields its
            // int[] result as the last value so a caller wrapping this coroutine can read it.
            var requestEntity = CoroutineHolder.Instance.StartCoroutine<int[]>(entityWorldFactory.CreateEntityAsync(entitySL, true));
            yield return requestEntity.coroutine;
            yield return requestEntity.Value;
        }

        //Create a new entity on the air
        public int[] CreateEntityOnTheRun(EntitySL entity, bool poolable = false)
        {
            return CreateEntitiesOnTheRun(new[] { entity }, poolable);
        }

        public IEnumerator CreateEntityOnTheRunAsync(EntitySL entity, bool poolable = false)
        {
            var requestEntities = CoroutineHolder.Instance.StartCoroutine<int[]>(CreateEntitiesOnTheRunAsync(new[] { entity }, poolable));
            yield return requestEntities.coroutine;
            yield return requestEntities.Value;
        }

        /// <summary>
        /// Creates each entity, then runs the factory hooks in order: OnNewEntitiesInitialized once
        /// for the batch, OnSetupEntity for each created index, and OnNewEntitiesComplete last.
        /// Indexes from all EntitySLs are returned together.
        /// </summary>
        public int[] CreateEntitiesOnTheRun(EntitySL[] entities, bool poolable = false)
        {
            
            List<int> indexes = new List<int>(entities.Length);

            foreach (var entity in entities)
            {
                var entityIndexes = CreateEntity(entity);
                indexes.AddRange(entityIndexes);
            }
            entityWorldFactory.OnNewEntitiesInitialized(poolable);

            //Setup transform hierarchy
            var gos = ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            foreach (var index in indexes)
            {
                entityWorldFactory.OnSetupEntity(index);

                // Only GameObjects without a parent are moved under Container, so child objects
                // keep their place in their own hierarchy.
                if (gos[index].transform.parent == null)
                {
                    gos[index].gameObject.transform.parent = Container.transform;
                }
            }

            entityWorldFactory.OnNewEntitiesComplete();

            return indexes.ToArray();
        }

        /// <summary>
        /// Same sequence as CreateEntitiesOnTheRun, but each entity is created in turn through
        /// CreateEntityAsync and awaited; the index array is delivered as the final yield instead
        /// of a return value.
        /// </summary>
        public IEnumerator CreateEntitiesOnTheRunAsync(EntitySL[] entities, bool poolable = false)
        {
            List<int> indexes = new List<int>(entities.Length);

            foreach (var entity in entities)
            {
                var requestEntity = CoroutineHolder.Instance.StartCoroutine<int[]>(CreateEntityAsync(entity));
                yield return requestEntity.coroutine;
                // Value holds the last yield of CreateEntityAsync, the int[] of indexes created
                // for this EntitySL.
                int[] entityIndexes = requestEntity.Value;
                indexes.AddRange(entityIndexes);
            }
            entityWorldFactory.OnNewEntitiesInitialized(poolable);

            //Setup transform hierarchy
            var gos = ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            foreach (var index in indexes)
            {
                entityWorldFactory.OnSetupEntity(index);

                if (gos[index].transform.parent == null)
                {
                    gos[index].gameObject.transform.parent = Container.transform;
                }
            }

            entityWorldFactory.OnNewEntitiesComplete();

            yield return indexes.ToArray();
        }

        public void InitializeEntity(int entityIndex, EntitySL entitySL)
        {
            entityWorldFactory.InitializeEntity(entityIndex, entitySL);
        }

        /// <summary>
        /// Pending deactivation and hide are cancelled first, so an activation requested after a
        /// deactivation in the same frame takes precedence.
        /// </summary>
        public void ActivateEntity(int entityIndex, bool instantly = false)
        {
            EntitiesToDeactivate.RemoveIndexAt(EntitiesToDeactivate.FindIndex(entityIndex));
            EntitiesToHide.RemoveIndexAt(EntitiesToHide.FindIndex(entityIndex));

            if (entityIndex < 0)
            {
                Debug.Log("<color=red>Fuck, wrong entityIndex = " + entityIndex + "</color>");
            }

            // For an entity already in the active set nothing more is done, but the deactivation
            // and hide cancelled above stay cancelled, so it remains active and visible.
            if (activeEntities.Contains(entityIndex))
            {
                return;
            }

            // Instant path: joins the active set, turns the GameObject on when AutoActivate is
            // set, and registers the index with each active-only system through AddActiveEntity.
            if (instantly)
            {
                activeEntities.Add(entityIndex);

                var gos = ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
                var go = gos[entityIndex];

                if (null != go.gameObject)
                {
                    if(go.AutoActivate)
                        go.gameObject.SetActive(true);
                }

                for (int i = 0; i < SystemManager.SystemsActiveOnly.Length; i++)
                {
                    SystemManager.SystemsActiveOnly[i].AddActiveEntity(entityIndex);
                }

            }
            else
            {
                // Deferred path: queued for LateUpdate, which calls InvalidateActive on
                // active-only systems, adds the index to the active set and shows the GameObject.
                if (EntitiesToActivate.FindIndex(entityIndex) < 0)
                {
                    EntitiesToActivate.InnerList[EntitiesToActivate.AddNewIndex()] = entityIndex;
                }

                if (EntitiesToShow.FindIndex(entityIndex) < 0)
                {
                    EntitiesToShow.InnerList[EntitiesToShow.AddNewIndex()] = entityIndex;
                }
            }
        }

        /// <summary>
        /// With checkActiveEntities false, the entity is processed even if it is not yet in the
        /// active set, for example one still waiting in EntitiesToActivate.
        /// </summary>
        public void DeactivateEntity(int entityIndex, bool checkActiveEntities = true)
        {
            if (checkActiveEntities)
            {
                if (!activeEntities.Contains(entityIndex))
                {
                    return;
                }
            }

            // Cancels pending activation and show so LateUpdate does not turn the entity back on.
            EntitiesToActivate.RemoveIndexAt(EntitiesToActivate.FindIndex(entityIndex));
            EntitiesToShow.RemoveIndexAt(EntitiesToShow.FindIndex(entityIndex));

            entityWorldFactory.OnDeactivateEntity(entityIndex);
            
            // An entity currently handed out by the pool is given back to it.
            if (EntityPool.BusyIndexes.Contains(entityIndex))
            {
                EntityPool.ReleaseEntity(entityIndex);
            }

            // The entity stays in activeEntities until LateUpdate processes these queues.
            if (EntitiesToDeactivate.FindIndex(entityIndex) < 0)
            {
                EntitiesToDeactivate.InnerList[EntitiesToDeactivate.AddNewIndex()] = entityIndex;
            }

            if (EntitiesToHide.FindIndex(entityIndex) < 0)
            {
                EntitiesToHide.InnerList[EntitiesToHide.AddNewIndex()] = entityIndex;
            }
        }

        public bool IsEntityActive(int entityIndex, bool checkWaiting = false)
        {
            // With checkWaiting, an entity queued for activation also counts as active, unless it
            // is also queued for deactivation.
            return activeEntities.Contains(entityIndex) || (checkWaiting && EntitiesToActivate.Contains(entityIndex) && !EntitiesToDeactivate.Contains(entityIndex));
        }

        public bool IsEntityActiveStrict(int entityIndex)
        {
            // Excludes entities queued for deactivation, which remain in activeEntities until
            // LateUpdate.
            return activeEntities.Contains(entityIndex) && !EntitiesToDeactivate.Contains(entityIndex);
        }

        public bool EntityHasComponent<T>(int entityIndex)
        {
            // False for negative or out-of-range indexes and for types without a component map;
            // otherwise tests the entity's mask against the single bit ComponentsBitManager gives
            // type T.
            return entityIndex > -1 && null != EntitiesBitMask && EntitiesBitMask.Count > entityIndex && ComponentsManager.HasComponentsMapByType(typeof(T)) &&
                   EntitiesBitMask[entityIndex].IsIncludeAny(ComponentsBitManager.GetBitArrayMaskFor(typeof(T)));
        }

        public bool EntityHasComponent(int entityIndex, Type componentType)
        {
            return entityIndex > -1 && null != EntitiesBitMask && EntitiesBitMask.Count > entityIndex && ComponentsManager.HasComponentsMapByType(componentType) &&
                   EntitiesBitMask[entityIndex].IsIncludeAny(ComponentsBitManager.GetBitArrayMaskFor(componentType));
        }

        /// <summary>
        /// Negative indexes are ignored. The entity leaves the active set first; the method then
        /// returns early if its mask is already empty or its index is already recorded as empty, so
        /// repeated calls do not destroy or queue it twice.
        /// </summary>
        public void RemoveEntity(int entityIndex)
        {
            if (entityIndex < 0) return;

            var gos = ComponentsManager.GetComponentsMapByType<GameObjectComponent>();

            // The animator is re-enabled before the early returns below, so this happens on every
            // call with a valid index.
            if (null != gos[entityIndex].animator)
                gos[entityIndex].animator.enabled = true;

            activeEntities.Remove(entityIndex);
            if (entitiesBitMask[entityIndex].Empty())
            {
                return;
            }

            foreach (var b in emptyEntitiesIndexes)
            {
                if (entityIndex == b)
                {
                    return;
                }
            }

            // The object is moved to y -10000 while keeping x and z; destroying it is then
            // scheduled through DestroyCoroutine, which waits 0.5 seconds.
            if (null != gos[entityIndex].transform)
            {
                gos[entityIndex].transform.position = new Vector3(gos[entityIndex].transform.position.x, -10000,
                    gos[entityIndex].transform.position.z);
            }

            Game.Instance.StartCoroutine(DestroyCoroutine(gos[entityIndex].gameObject));

            entityWorldFactory.OnRemoveEntity(entityIndex);

            // Recorded in both recache lists without duplicates so the next cache pass sees the
            // removal; setting Cached true clears them again.
            if (!RecacheIndexes.Contains(entityIndex))
            {
                RecacheIndexes.Add(entityIndex);
            }

            if (!RecacheRemoveIndexes.Contains(entityIndex))
            {
                RecacheRemoveIndexes.Add(entityIndex);
            }

            // A fresh empty mask of TotalBytesCount bytes replaces the old one, which also makes a
            // later RemoveEntity on this index return early.
            entitiesBitMask[entityIndex] = new BitArrayMask(ComponentsBitManager.TotalBytesCount);
            emptyEntitiesIndexes.AddLast(entityIndex);

            // Drops the index from all four pending queues so LateUpdate does not touch the
            // removed object.
            EntitiesToActivate.RemoveIndexAt(EntitiesToActivate.FindIndex(entityIndex));
            EntitiesToDeactivate.RemoveIndexAt(EntitiesToDeactivate.FindIndex(entityIndex));
            EntitiesToShow.RemoveIndexAt(EntitiesToShow.FindIndex(entityIndex));
            EntitiesToHide.RemoveIndexAt(EntitiesToHide.FindIndex(entityIndex));

            // Through the setter, this marks every system as not cached.
            Recache = true;
        }

        public void SaveEntity(int entityIndex)
        {
            entityWorldFactory.OnSaveEntity(entityIndex);
        }

        /// <summary>
        /// Copies the input first because RemoveEntity changes activeEntities, which may be the
        /// collection passed in. Whenever an index value is a multiple of 20000, including 0, it
        /// forces a garbage collection and waits one frame before removing that entity.
        /// </summary>
        public IEnumerator RemoveEntities(IEnumerable<int> entityIndexes)
        {
            if (entityIndexes == null) yield break;
            foreach (var index in new List<int>(entityIndexes))
            {
                if (index % 20000 == 0)
                {
                    System.GC.Collect();
                    yield return null;
                }
                RemoveEntity(index);
            }
        }

        public void Update()
        {
            var n = FastDateTime.Now;
            // Ticks elapsed since the previous Update or, on the first call, since construction.
            var delta = (n - dateTime).Ticks;
            dateTime = FastDateTime.Now;

            Update(delta);
        }

        /// <summary>
        /// Update the specified delta.
        /// </summary>
        /// <param name="deltaTicks">Time in ticks since last update.</param>
        public void Update(Int64 deltaTicks)
        {
            // Stored before SystemManager.Update runs, so systems reading Delta during it see this
            // frame's value.
            Delta = deltaTicks;

            SystemManager.Update();
            if (null != EntityPool) EntityPool.Update();

        }

        /// <summary>
        /// Applies queued state after the components and systems finish their late update.
        /// Active-only systems get InvalidateActive with the whole activation queue before those
        /// indexes join activeEntities, and deactivations are applied after activations.
        /// </summary>
        public void LateUpdate()
        {
            ComponentsManager.LateUpdate();
            SystemManager.LateUpdate();

            if (EntitiesToActivate.Total > 0)
            {
                for (int i = 0; i < SystemManager.SystemsActiveOnly.Length; i++)
                {
                    SystemManager.SystemsActiveOnly[i].InvalidateActive(EntitiesToActivate);
                }
                for (int i = 0; i < EntitiesToActivate.Total; i++)
                {
                    activeEntities.Add(EntitiesToActivate.InnerList[i]);

                }
                EntitiesToActivate.ClearIndexes();
            }

            for (int i = 0; i < EntitiesToDeactivate.Total; i++)
            {
                activeEntities.Remove(EntitiesToDeactivate.InnerList[i]);
            }
            EntitiesToDeactivate.ClearIndexes();

            // Showing turns a GameObject on only when AutoActivate is set.
            for (int i = 0; i < EntitiesToShow.Total; i++)
            {
                var gos = ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
                var go = gos[EntitiesToShow.InnerList[i]];

                if (null != go.gameObject)
                {
                    if (go.AutoActivate)
                        go.gameObject.SetActive(true);
                }
            }
            EntitiesToShow.ClearIndexes();

            // Hiding clears the proxy behaviour, kills all particles and turns the GameObject off
            // regardless of AutoActivate.
            for (int i = 0; i < EntitiesToHide.Total; i++)
            {
                var gos = ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
                var go = gos[EntitiesToHide.InnerList[i]];
                if (null != go.proxyBehaivour)
                {
                    go.proxyBehaivour.Clear();
                }

                go.KillAllParticles();

                if (null != go.gameObject)
                {
                    go.gameObject.SetActive(false);
                }
            }
            EntitiesToHide.ClearIndexes();

        }

        /// <summary>
        /// Builds a resource ID from the name and type, with the type defaulting to "entity" and
        /// "EN" passed as the third argument.
        /// </summary>
        public static int CreateResourceID(string rName, string rType = "entity")
        {
            return ResourceObject.GetIDByNameAndType(rName, rType, "EN");
        }

        /// <summary>
        /// Runs LateUpdate once so queued activations, deactivations, shows and hides are flushed
        /// before systems are disabled. IsEnabled starts false, so Disable does nothing until
        /// Enable has been called.
        /// </summary>
        public void Disable()
        {
            if (IsEnabled)
            {
                IsEnabled = false;

                LateUpdate();
                SystemManager.Disable();
            }
        }

        public void Enable()
        {
            if (!IsEnabled)
            {
                IsEnabled = true;
                SystemManager.Enable();
            }
        }

        /// <summary>
        /// Sets the world up in order: pool and container, the four pending queues, the factory
        /// link back to this world, the empty mask list, the system manager with each system
        /// pointed at this world, then the ComponentsManager, and finally the time baseline used by
        /// Update.
        /// </summary>
        public EntityWorld(EWFactory pEntityWorldFactory, com.lordazo.DRAROLOR.CES.Systems.EntitySystem[] systems, ActiveSystem[] systemsActiveOnly, int pEntityWorldType = (int)EntityWorldType.Gameplay)
        {

            PlayerIndex = -1;
            EntityPool = new EntityPool(this);
            // A new Guid in the name keeps containers of worlds with the same type apart.
            container = new GameObject("Container_" + pEntityWorldType + "_" + Guid.NewGuid().ToString());
            EntitiesToActivate = new com.lordazo.shaqfu.Utils.Collections.ReuseList<int>(ReuseMaxCapacity, ReuseMaxCapacity);
            EntitiesToDeactivate = new com.lordazo.shaqfu.Utils.Collections.ReuseList<int>(ReuseMaxCapacity, ReuseMaxCapacity);

            EntitiesToShow = new com.lordazo.shaqfu.Utils.Collections.ReuseList<int>(ReuseMaxCapacity, ReuseMaxCapacity);
            EntitiesToHide = new com.lordazo.shaqfu.Utils.Collections.ReuseList<int>(ReuseMaxCapacity, ReuseMaxCapacity);

            activeEntities = new HashSet<int>();

            CurrentEntityWorldType = pEntityWorldType;

            entityWorldFactory = pEntityWorldFactory;
            pEntityWorldFactory.SetEntityWorld(this);

            entitiesBitMask = new List<BitArrayMask>(MAX_ENTITIES_COUNT);

            SystemManager = new SystemManager();
            SystemManager.Systems = systems;
            SystemManager.SystemsActiveOnly = systemsActiveOnly;

            foreach (com.lordazo.DRAROLOR.CES.Systems.EntitySystem system in systems)
            {
                system.EntityWorldInstance = this;
            }

            ComponentsManager = new ComponentsManager(this);

            dateTime = FastDateTime.Now;
            isInitialized = true;
        }

        public void DestroyContainer()
        {
            if (null != container)
            {
                MonoBehaviour.Destroy(container);
            }
        }

        public void PlayStateChanged(PlayStateTypes prevState, PlayStateTypes newState)
        {
            SystemManager.PlayStateChanged(prevState, newState);
        }

        /// <summary>
        /// Returns busy pool entities, clears the pool, then removes a copy of the active set,
        /// because RemoveEntity edits that set; the set is emptied at the end.
        /// </summary>
        public IEnumerator ClearWorld()
        {
            yield return CoroutineHolder.Instance.StartCoroutine(EntityPool.ReleaseAllBusy());
            yield return CoroutineHolder.Instance.StartCoroutine(EntityPool.ClearPool());
            yield return CoroutineHolder.Instance.StartCoroutine(RemoveEntities(new HashSet<int>(activeEntities)));
            activeEntities.Clear();
        }

        public void OnDrawGizmos()
        {
            if (null != SystemManager)
            {
                SystemManager.OnDrawGizmos();
            }
        }

        private IEnumerator DestroyCoroutine(GameObject go)
        {
            yield return new WaitForSeconds(0.5f);
            MonoBehaviour.Destroy(go);
        }

        /// <summary>
        /// Returns the number after the first '%': "crate%12" and "crate%12%a" both give 12, while
        /// a null, empty or '%'-free name gives -1. int.Parse throws if that part is not a whole
        /// number.
        /// </summary>
        public static int GetIndexByName(string entityName)
        {
            if (string.IsNullOrEmpty(entityName))
            {
                return -1;
            }

            string[] folders = entityName.Split(new[] { '%' });
            if (folders.Length < 2)
            {
                return -1;
            }

            return int.Parse(folders[1]);
        }
    }
}
