/*
 * Builds entities in an ECS-style world from serialized descriptions (EntitySL) or from lists of
 * component types. It keeps each entity's component bitmask and GameObject in step with the
 * component maps held by the world's ComponentsManager. A batch load goes through CreateEntities,
 * which allocates indexes (reusing emptied ones first), gives each entity a prefab instance or a
 * bare GameObject, and fills its components. It then drives the systems through the setup and
 * completion hooks. Entities with a pool count are handed to the world's EntityPool as free
 * entries. Systems hear about initialize, setup, save, deactivate and remove events only for
 * entities whose mask holds every bit of the system's mask.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.DRAROLOR.Utils.String;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.Extensions;
using com.lordazo.DRAROLOR.Utils.Reflection;
using UnityEngine;
using com.lordazo.DRAROLOR.CES.Managers;
using SaveData = com.lordazo.DRAROLOR.RMS.SaveData;
using Random = UnityEngine.Random;

namespace com.lordazo.DRAROLOR.CES.Core
{
    /// <summary>
    /// Every method reads and writes the referenced world's EntitiesBitMask, EmptyEntitiesIndexes
    /// and component maps directly, so EntityWorld must be set, through the constructor or
    /// SetEntityWorld, before any creation or hook call.
    /// </summary>
    public class EWFactory
    {
        public EntityWorld EntityWorld;

        public static Dictionary<string, int> Cache = new Dictionary<string, int>();

        public EWFactory()
        {
        }

        public EWFactory(EntityWorld entityWorld)
        {
            EntityWorld = entityWorld;
        }

        public void SetEntityWorld(EntityWorld entityWorld)
        {
            EntityWorld = entityWorld;
        }

        /// <summary>
        /// Joins Application.dataPath, "Resources", "Bundles" and "&lt;levelName&gt;_instances.txt"
        /// with the platform separator; for level "Forest" on a '/' platform the path ends in
        /// "/Resources/Bundles/Forest_instances.txt".
        /// </summary>
        public static string CachePath(string levelName)
        {
            return Application.dataPath + Path.DirectorySeparatorChar + "Resources" + Path.DirectorySeparatorChar +  "Bundles" + Path.DirectorySeparatorChar + levelName + "_instances.txt";
        }

        public static void DumpCacheToFile(string levelName)
        {
        }

        static void CacheResource(string prefabName)
        {
        }

        #region EntitiesCreation

        /// <summary>
        /// Component maps are prepared for the whole array first, so each CreateEntity call finds
        /// the maps it writes into; the returned array lists every created index in creation order,
        /// pooled copies included.
        /// </summary>
        public virtual int[] CreateEntities(EntitySL[] entities)
        {
            EntityWorld.ComponentsManager.InitializeComponentsFromEntitiesArray(entities);

            int[] toReturn = new int[entities.Length];
            int k = 0;

            for (int i = 0; i < entities.Length; i++)
            {
                // Each description is merged with its templates before creation, so inherited
                // components and parameters are present.
                EntitySL entityToCreate = entities[i].RecursiveMerge();

                int[] createdIndexes = CreateEntity(entityToCreate);

                // A pooled description returns poolCount indexes, so the result can outgrow
                // entities.Length; three entries where the second has poolCount 4 resize the array
                // from 3 to 5 (k 1 + 4), then to 6, and k ends at 6.
                if (k + createdIndexes.Length > toReturn.Length)
                    Array.Resize(ref toReturn, k + createdIndexes.Length);

                for (int j = 0; j < createdIndexes.Length; j++)
                {
                    toReturn[k + j] = createdIndexes[j];
                }

                k += createdIndexes.Length;
            }

            // Order matters: the initialized hook runs, then setup for each entity, then
            // completion, which parents GameObjects and marks the world complete.
            OnEntityWorldInitialized();

            // Setup runs for every index in the world, including entities made by earlier calls,
            // not only those created by this call.
            for (int i = 0; i < EntityWorld.EntitiesBitMask.Count; i++)
            {
                OnSetupEntity(i);
            }

            OnEntityWorldComplete();

            return toReturn;
        }

        /// <summary>
        /// The resource's deserialized object must be an EntitiesSL; its component maps are
        /// prepared from the whole set before CreateEntities prepares them again from the array.
        /// </summary>
        public virtual int[] CreateEntitiesFromResource(ResourceObject entitiesResource)
        {
            // An empty resource yields null here, and then no entities are created.
            EntitiesSL entities = !entitiesResource.Empty ? (EntitiesSL)entitiesResource.DeserializedObject : null;
            if (entities == null)
                return new int[0];

            EntityWorld.ComponentsManager.InitializeComponentsFromEntities(entities);

            return CreateEntities(entities.entities);
        }

        /// <summary>
        /// Unlike the resource path, only the array-based component preparation inside
        /// CreateEntities runs here.
        /// </summary>
        public virtual int[] CreateEntitiesFromSave(EntitiesSL entities)
        {
            return CreateEntities(entities.entities);
        }

        /// <summary>
        /// Allocates an index only; callers assign the mask, GameObject and components.
        /// </summary>
        protected virtual int CreateEntity()
        {
            EntityWorld.Recache = true;

            // Emptied indexes are taken from the front of the list, so the first one emptied is
            // the first reused; a reused slot keeps its old mask until the caller overwrites it,
            // which every caller in this class does.
            if (EntityWorld.EmptyEntitiesIndexes.First != null)
            {
                // Reuse a previously emptied entity index
                int index = EntityWorld.EmptyEntitiesIndexes.First.Value;
                EntityWorld.EmptyEntitiesIndexes.RemoveFirst();
                EntityWorld.RecacheIndexes.Add(index);
                return index;
            }
            else
            {
                // Component storage grows by MAX_ENTITIES_COUNT once the entity count reaches
                // capacity, so a new index never lands outside the component arrays; with capacity
                // C and C entities, storage becomes C + MAX_ENTITIES_COUNT before index C is
                // appended.
                if (EntityWorld.EntitiesBitMask.Count >= EntityWorld.ComponentsManager.MaxEntitiesCount)
                {
                    EntityWorld.ComponentsManager.Resize(EntityWorld.ComponentsManager.MaxEntitiesCount + EntityWorld.MAX_ENTITIES_COUNT);
                }

                // Creates a new entity and sets it's components bitmask to empty
                EntityWorld.EntitiesBitMask.Add(new BitArrayMask(ComponentsBitManager.TotalBytesCount));
                // Both paths record the index in RecacheIndexes and set Recache, marking the
                // world's cached lookups for refresh.
                EntityWorld.RecacheIndexes.Add(EntityWorld.EntitiesBitMask.Count - 1);
                return EntityWorld.EntitiesBitMask.Count - 1;
            }
        }

        /// <summary>
        /// Each type is registered with the ComponentsManager before its bit is OR-ed in, so
        /// GetBitMaskFor knows it. Only the mask is built: no component values or GameObject are
        /// created, and unlike the EntitySL path the default components' bits are not added.
        /// </summary>
        public virtual int CreateEntity(params Type[] componentTypes)
        {
            int index = CreateEntity();

            // Finds the new entity bitmask using the given components
            BitArrayMask entityMask = new BitArrayMask(ComponentsBitManager.TotalBytesCount);

            foreach (var type in componentTypes)
            {
                EntityWorld.ComponentsManager.AddComponentType(type);
                entityMask = entityMask.Or(new BitArrayMask(ComponentsBitManager.TotalBytesCount, ComponentsBitManager.GetBitMaskFor(type)));
            }

            // Assigns the new bitmask to the new entity
            EntityWorld.entitiesBitMask[index] = entityMask;

            OnEntityHasCreated(index);

            return index;
        }

        /// <summary>
        /// Creates one entity, or poolCount copies when poolCount is above zero, each with its own
        /// index, GameObject, mask and components. Every copy ends with its GameObject inactive,
        /// and the indexes are returned in creation order.
        /// </summary>
        public virtual int[] CreateEntity(EntitySL entitySL, bool initialize = true)
        {
            int countToCreate = (entitySL.poolCount > 0) ? entitySL.poolCount : 1;
            int[] newIndexes = new int[countToCreate];

            for (int i = 0; i < countToCreate; i++)
            {
                int index = CreateEntity();
                newIndexes[i] = index;

                // We might be missing components
                EntityWorld.ComponentsManager.InitializeComponentsFromEntity(entitySL);

                var gameObjectComponentsMap = EntityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
                if (entitySL.HasComponent(typeof(PrefabComponent)))
                {
                    // Construye la estructura del personaje
                    ComponentSL prefabComp = entitySL.GetComponentByType(typeof(PrefabComponent));

                    string prefabName = string.Empty;
                    // Random.Range with int arguments excludes the upper bound, so each of the N
                    // names is equally likely; with three names idx is 0, 1 or 2, drawn again for
                    // each pooled copy.
                    if (prefabComp.HasParam("randomPrefabs"))
                    {
                        string[] prefabsToChoose = prefabComp.GetParamWithName("randomPrefabs").GetStringArray;
                        int idx = Random.Range(0, prefabsToChoose.Length);

                        prefabName = prefabsToChoose[idx];
                    }
                    else
                    {
                        prefabName = prefabComp.GetParamWithName("prefabName").GetString;
                    }

                    // An empty prefab name assigns no GameObject, leaving whatever the
                    // GameObjectComponent slot at this index already held.
                    if (!string.IsNullOrEmpty(prefabName))
                    {
                        // Uses the prefab already registered under its resource ID and loads it on
                        // demand only when it is absent.
                        var prefabRes = ResourceManager.Instance.GetResourceByID(EntityWorld.CreateResourceID(prefabName, "prefab"));
                        if (prefabRes == null)
                        { 
                            prefabRes = ResourceManager.Instance.LazyLoadResource(new ResourceObject(ResourceTypes.Prefab, ResourceLocationTypes.Internal, prefabName));
                        }

                        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefabRes.DeserializedObject as GameObject, Vector3.zero, Quaternion.identity);

                        PreloadTextures(go);
                        PreloadAnimations(go);

                        // The name joins the entity name and index with '%', so entity "Goblin" at
                        // index 42 becomes "Goblin%42".
                        go.name = entitySL.name + "%" + index;
                        gameObjectComponentsMap[index] = new GameObjectComponent(go);

                        CacheResource(prefabName);
                    }
                }
                else
                {
                    GameObject go = new GameObject(entitySL.name + "%" + index);
                    gameObjectComponentsMap[index] = new GameObjectComponent(go);
                }

                // The mask replaces anything a reused index held: one bit per listed component
                // plus every default component.
                EntityWorld.entitiesBitMask[index] = CreateMaskFromComponents(entitySL.components);

                OnEntityHasCreated(index);

                // With initialize false, component values are not filled from the description and
                // systems are not told, though the mask already lists the components.
                if (initialize)
                    InitializeEntity(index, entitySL);

                // The changed EntityComponent is stored back at its index, so the map holds the
                // new fields whether the type is a value or a reference type. entityType falls
                // back to templateType when type is empty, and templateName receives the entity
                // name.
                var entityComponentsMap = EntityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();
                EntityComponent entityComp = entityComponentsMap[index];
                entityComp.entityName = entitySL.name;
                entityComp.entityType = !string.IsNullOrEmpty(entitySL.type) ? entitySL.type : entitySL.templateType;
                entityComp.templateName = entitySL.name;
                entityComp.guid = entitySL.guid;
                entityComponentsMap[index] = entityComp;
                if (null != gameObjectComponentsMap[index].gameObject)
                    gameObjectComponentsMap[index].gameObject.SetActive(false);
            }

            // Pooled copies are registered under the entity name, which becomes their pool key;
            // AddFreeEntities deactivates them and keeps this description for creating more later.
            if (entitySL.poolCount > 0)
                EntityWorld.EntityPool.AddFreeEntities(entitySL.name, newIndexes, entitySL);

            return newIndexes;
        }

        /// <summary>
        /// Same steps as CreateEntity(EntitySL) but as an iterator: all work runs on the first
        /// MoveNext and the index array is the single yielded value, so the caller reads the
        /// indexes from Current.
        /// </summary>
        public virtual IEnumerator CreateEntityAsync(EntitySL entitySL, bool initialize = true)
        {
            int countToCreate = (entitySL.poolCount > 0) ? entitySL.poolCount : 1;
            int[] newIndexes = new int[countToCreate];

            for (int i = 0; i < countToCreate; i++)
            {
                int index = CreateEntity();
                newIndexes[i] = index;

                // We might be missing components
                EntityWorld.ComponentsManager.InitializeComponentsFromEntity(entitySL);
                var gameObjectComponentsMap = EntityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
                if (entitySL.HasComponent(typeof(PrefabComponent)))
                {
                    // Construye la estructura del personaje
                    ComponentSL prefabComp = entitySL.GetComponentByType(typeof(PrefabComponent));

                    string prefabName = string.Empty;
                    if (prefabComp.HasParam("randomPrefabs"))
                    {
                        string[] prefabsToChoose = prefabComp.GetParamWithName("randomPrefabs").GetStringArray;
                        int idx = Random.Range(0, prefabsToChoose.Length);

                        prefabName = prefabsToChoose[idx];
                    }
                    else
                    {
                        prefabName = prefabComp.GetParamWithName("prefabName").GetString;
                    }

                    if (!string.IsNullOrEmpty(prefabName))
                    {
                        var prefabRes = ResourceManager.Instance.GetResourceByID(EntityWorld.CreateResourceID(prefabName, "prefab"));
                        if (prefabRes == null)
                            prefabRes = ResourceManager.Instance.LazyLoadResource(new ResourceObject(ResourceTypes.Prefab, ResourceLocationTypes.Internal, prefabName));

                        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefabRes.DeserializedObject as GameObject, Vector3.zero, Quaternion.identity);

                        PreloadTextures(go);
                        PreloadAnimations(go);

                        go.name = entitySL.name + "%" + index;
                        gameObjectComponentsMap[index] = new GameObjectComponent(go);

                        CacheResource(prefabName);
                    }
                }
                else
                {
                    GameObject go = new GameObject(entitySL.name + "%" + index);
                    gameObjectComponentsMap[index] = new GameObjectComponent(go);
                }

                EntityWorld.entitiesBitMask[index] = CreateMaskFromComponents(entitySL.components);

                OnEntityHasCreated(index);

                if (initialize)
                    InitializeEntity(index, entitySL);

                var entityComponentsMap = EntityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();
                EntityComponent entityComp = entityComponentsMap[index];
                entityComp.entityName = entitySL.name;
                entityComp.entityType = !string.IsNullOrEmpty(entitySL.type) ? entitySL.type : entitySL.templateType;
                entityComp.templateName = entitySL.name;
                entityComp.guid = entitySL.guid;
                entityComponentsMap[index] = entityComp;
                if (null != gameObjectComponentsMap[index].gameObject)
                    gameObjectComponentsMap[index].gameObject.SetActive(false);
            }

            if (entitySL.poolCount > 0)
                EntityWorld.EntityPool.AddFreeEntities(entitySL.name, newIndexes, entitySL);

            yield return newIndexes;
        }

        /// <summary>
        /// Walks the active Renderers of the instantiated hierarchy, logging an error with the
        /// GameObject as context for any renderer without a shared material and skipping it.
        /// </summary>
        private void PreloadTextures(GameObject go)
        {
            Renderer[] renders = go.GetComponentsInChildren<Renderer>();
            foreach (var rend in renders)
            {
                if(rend != null)
                {
                    if(rend.sharedMaterial == null)
                    {
                        Debug.LogError(go, go);
                        continue;
                    }

                    if (rend.sharedMaterial.mainTexture != null)
                    {
                        int res = rend.sharedMaterial.mainTexture.width; 
                    }
                }
            }
        }

        /// <summary>
        /// Walks the active Animators the same way, logging an error when no controller is assigned
        /// and otherwise visiting every non-null clip of the controller.
        /// </summary>
        private void PreloadAnimations(GameObject go)
        {
            Animator[] anims = go.GetComponentsInChildren<Animator>();

            foreach (var anim in anims)
            {
                if (anims != null)
                {
                    if(anim.runtimeAnimatorController == null)
                    {
                        Debug.LogError(go, go);
                        continue;
                    }
                    AnimationClip[] clips = anim.runtimeAnimatorController.animationClips;

                    foreach (var clip in clips)
                    {
                        if (clip != null)
                        {
                            float len = clip.length;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives each GameObject that has no parent the world Container as its parent, so all
        /// entity roots sit under one object, and then flags the world complete.
        /// </summary>
        public virtual void OnEntityWorldComplete()
        {
            var gameObjectComponentsMap = EntityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            for (int i = 0; i < EntityWorld.EntitiesBitMask.Count; i++)
            {
                GameObjectComponent gameObjectComp = gameObjectComponentsMap[i];

                if (gameObjectComp.transform.parent == null)
                {
                    gameObjectComp.transform.parent = EntityWorld.Container.transform;
                }
            }

            EntityWorld.IsComplete = true;
        }

        /// <summary>
        /// Empty hooks that subclasses can override; the base class only calls
        /// OnEntityWorldInitialized.
        /// </summary>
        public virtual void OnEntityWorldInitialized() { }

        public virtual void OnNewEntitiesInitialized(bool poolable = false) { }

        public virtual void OnNewEntitiesComplete() { }

        /// <summary>
        /// Called from InitializeEntity. A system receives the entity only when the entity's mask
        /// contains every bit of the system's mask, so a system needing bits A and B skips an
        /// entity that has only A. A null Systems array means no systems are registered and nothing
        /// happens.
        /// </summary>
        public virtual void OnEntityHasInitialized(int entityIndex, EntitySL entitySL)
        {
            if (EntityWorld.SystemManager.Systems == null) return;

            var entityMask = EntityWorld.EntitiesBitMask[entityIndex];

            // For each system run the InitializeEntity method.
            for (int i = 0; i < EntityWorld.SystemManager.Systems.Length; i++)
            {
                var system = EntityWorld.SystemManager.Systems[i];

                // If the current entity doesn't have the system bitmask, we don't care
                if (!entityMask.IsIncludeAll(system.SystemBitMask)) continue;

                system.InitializeEntity(entityIndex, entitySL);
            }
        }

        /// <summary>
        /// Same mask filter as OnEntityHasInitialized; CreateEntities calls it for every index
        /// after all entities of the batch exist.
        /// </summary>
        public virtual void OnSetupEntity(int entityIndex)
        {
            if (EntityWorld.SystemManager.Systems == null) return;

            var entityMask = EntityWorld.EntitiesBitMask[entityIndex];

            // For each system run the SetupEntity method.
            for (int i = 0; i < EntityWorld.SystemManager.Systems.Length; i++)
            {
                var system = EntityWorld.SystemManager.Systems[i];

                // If the current entity doesn't have the system bitmask, we don't care
                if (!entityMask.IsIncludeAll(system.SystemBitMask)) continue;

                system.SetupEntity(entityIndex);
            }
        }

        /// <summary>
        /// Same mask filter, forwarding to each matching system's SaveEntity.
        /// </summary>
        public virtual void OnSaveEntity(int entityIndex)
        {
            if (EntityWorld.SystemManager.Systems == null) return;

            var entityMask = EntityWorld.EntitiesBitMask[entityIndex];

            // For each system run the SaveEntity method.
            for (int i = 0; i < EntityWorld.SystemManager.Systems.Length; i++)
            {
                var system = EntityWorld.SystemManager.Systems[i];

                // If the current entity doesn't have the system bitmask, we don't care
                if (!entityMask.IsIncludeAll(system.SystemBitMask)) continue;

                system.SaveEntity(entityIndex);
            }
        }

        /// <summary>
        /// Same mask filter, forwarding to each matching system's DeactivateEntity.
        /// </summary>
        public virtual void OnDeactivateEntity(int entityIndex)
        {
            if (EntityWorld.SystemManager.Systems == null) return;

            var entityMask = EntityWorld.EntitiesBitMask[entityIndex];

            // For each system run the DeactivateEntity method.
            for (int i = 0; i < EntityWorld.SystemManager.Systems.Length; i++)
            {
                var system = EntityWorld.SystemManager.Systems[i];

                // If the current entity doesn't have the system bitmask, we don't care
                if (!entityMask.IsIncludeAll(system.SystemBitMask)) continue;

                system.DeactivateEntity(entityIndex);
            }
        }

        /// <summary>
        /// Systems see the entity first, while its components still hold their values. Then each
        /// default component type that has a map gets a new instance at this index, reset when it
        /// is IResetableComponent and given per-index defaults when it is IDefaultValueComponent.
        /// Other components and the mask are left unchanged here.
        /// </summary>
        public virtual void OnRemoveEntity(int entityIndex)
        {
            if (EntityWorld.SystemManager.Systems == null) return;

            var entityMask = EntityWorld.EntitiesBitMask[entityIndex];

            // For each system run the RemoveEntity method.
            for (int i = 0; i < EntityWorld.SystemManager.Systems.Length; i++)
            {
                var system = EntityWorld.SystemManager.Systems[i];

                // If the current entity doesn't have the system bitmask, we don't care
                if (!entityMask.IsIncludeAll(system.SystemBitMask)) continue;

                system.RemoveEntity(entityIndex);
            }

            foreach (var type in ComponentsManager.DefaultComponents)
            {
                var componentsMap = EntityWorld.ComponentsManager.GetComponentsMapByType(type);
                if (componentsMap == null)
                    continue;

                object component = ((IList)componentsMap)[entityIndex];

                // Activator.CreateInstance needs each default component type to be a value type or
                // to have a public parameterless constructor.
                component = Activator.CreateInstance(type);

                // Hard clean
                if (null != component && component is IResetableComponent)
                {
                    var resetComp = component as IResetableComponent;
                    resetComp.Reset();
                }

                if (component is IDefaultValueComponent)
                {
                    var defaultComp = component as IDefaultValueComponent;
                    defaultComp.ApplyDefault(entityIndex);
                }

                componentsMap.SetElementDeprecated(entityIndex, component);
            }
        }



        /// <summary>
        /// Called once the mask is assigned and before component values are filled in.
        /// </summary>
        public virtual void OnEntityHasCreated(int entityIndex)
        {
        }

        #endregion

        #region Entity Component Modification

        /// <summary>
        /// Merges the description with its templates again and writes each component's value.
        /// Systems are then told with the unmerged description.
        /// </summary>
        public virtual void InitializeEntity(int entityIndex, EntitySL entitySL)
        {
            var entitySLMerged = entitySL.RecursiveMerge();

            foreach (var component in entitySLMerged.components)
            {
                AddComponent(entityIndex, component);
            }

            OnEntityHasInitialized(entityIndex, entitySL);
        }

        /// <summary>
        /// Sets the value only and leaves the mask unchanged, so it relies on the mask already
        /// listing the type, as CreateMaskFromComponents ensures. Types without a registered map
        /// are skipped silently. The component currently at the index and the entity's
        /// GameObjectComponent are passed to CreateComponentFromSL.
        /// </summary>
        public void AddComponent(int entityIndex, ComponentSL componentSL)
        {
            var gameObjectComponentsMap = EntityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();

            Type type = StringUtils.GetTypeByName(componentSL.name);
            if (EntityWorld.ComponentsManager.HasComponentsMapByType(type, true))
            {
                var componentsMap = EntityWorld.ComponentsManager.GetComponentsMapByType(type);
                componentsMap.SetElementDeprecated(entityIndex, ComponentsManager.CreateComponentFromSL(componentSL, type, gameObjectComponentsMap[entityIndex], entityIndex, ((IList)componentsMap)[entityIndex]));
            }
        }

        /// <summary>
        /// Unlike the ComponentSL overload, the mask bit is always set, even when the type has no
        /// map and no value is written.
        /// </summary>
        public void AddComponent(int entityIndex, Type componentType)
        {
            var gameObjectComponentsMap = EntityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();

            if (EntityWorld.ComponentsManager.HasComponentsMapByType(componentType, true))
            {
                var componentsMap = EntityWorld.ComponentsManager.GetComponentsMapByType(componentType);
                componentsMap.SetElementDeprecated(entityIndex, EntityWorld.ComponentsManager.CreateComponent(componentType, gameObjectComponentsMap[entityIndex], entityIndex));
            }

            EntityWorld.entitiesBitMask[entityIndex] = AddMask(EntityWorld.entitiesBitMask[entityIndex], componentType);
        }

        /// <summary>
        /// The early return for an absent component keeps RemoveMask's Xor from setting the bit
        /// instead of clearing it; the slot then receives a fresh instance of the type.
        /// </summary>
        public void RemoveComponent(int entityIndex, Type componentType)
        {
            if (!EntityWorld.EntityHasComponent(entityIndex, componentType)) return; // If the current entity doesn't have the component, we don't care

            if (EntityWorld.ComponentsManager.HasComponentsMapByType(componentType, true))
            {
                var componentsMap = EntityWorld.ComponentsManager.GetComponentsMapByType(componentType);
                componentsMap.SetElementDeprecated(entityIndex, Activator.CreateInstance(componentType));
            }

            EntityWorld.entitiesBitMask[entityIndex] = RemoveMask(EntityWorld.entitiesBitMask[entityIndex], componentType);
        }

        #endregion

        #region Utils

        /// <summary>
        /// Each component is resolved from its name, and its bit is OR-ed in together with every
        /// default component's bit; components named A and B give bits A, B and all default bits.
        /// </summary>
        public BitArrayMask CreateMaskFromComponents(ComponentSL[] components)
        {
            var entityMask = new BitArrayMask(ComponentsBitManager.TotalBytesCount);

            foreach (var component in components)
            {
                Type type = StringUtils.GetTypeByName(component.name);

                entityMask = entityMask.Or(new BitArrayMask(ComponentsBitManager.TotalBytesCount, ComponentsBitManager.GetBitMaskFor(type)));
            }

            foreach (var type in ComponentsManager.DefaultComponents)
            {
                entityMask = AddMask(entityMask, type);
            }

            return entityMask;
        }

        /// <summary>
        /// OR is idempotent, so adding a bit that is already set leaves the mask unchanged.
        /// </summary>
        public BitArrayMask AddMask(BitArrayMask entityMask, Type componentType)
        {
            entityMask = entityMask.Or(new BitArrayMask(ComponentsBitManager.TotalBytesCount, ComponentsBitManager.GetBitMaskFor(componentType)));

            return entityMask;
        }

        /// <summary>
        /// Xor toggles the type's bit, clearing it when set and setting it when clear, so callers
        /// must first check that the component is present, as RemoveComponent does.
        /// </summary>
        public BitArrayMask RemoveMask(BitArrayMask entityMask, Type componentType)
        {
            entityMask = entityMask.Xor(new BitArrayMask(ComponentsBitManager.TotalBytesCount, ComponentsBitManager.GetBitMaskFor(componentType)));

            return entityMask;
        }

        #endregion

        #region Save Game

        public virtual void SaveWorld()
        {
        }

        public virtual void SaveWorldToSave(SaveData s)
        {
            // Optional saving mechanism
        }

        #endregion
    }
}
