/*
 * A lazily created singleton that caches loaded resources by the hash ID from ResourceObject, and
 * merged entities by a "type_id" key. To load a resource, it asks the factory for a loader,
 * subscribes to its load event, counts the load as started and calls Load. The handler caches any
 * result that is not empty, and while a list is loading it moves on to the next item. When the
 * queue is empty, AllResourcesLoaded is raised. Static helpers read Unity Resources (checking
 * PreloadedData first), streaming assets and persistent files on behalf of the loaders.
 */
namespace com.lordazo.DRAROLOR.RMS
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.IO;
	using UnityEngine;	
	using UnityEngine.SceneManagement;
	using com.lordazo.DRAROLOR.Utils.Exceptions;
	using com.lordazo.DRAROLOR.RMS.ResourceLoaders;
	using com.lordazo.DRAROLOR.CES.Model;
	using com.lordazo.DRAROLOR;

	public sealed class ResourceManager
	{
		/// <summary>
		/// Default resources path
		/// </summary>
		public const string DEFAULT_RESOURCES_PATH = "";
		public static bool isLoggingEnabled = false;

		private Queue<ResourceObject> resourcesQueueToLoad;
		private bool isLoadingResourcesList = false;
		/// <summary>
		/// This counter is compared before and after each queued load to tell whether a loader was
		/// actually started.
		/// </summary>
		private int startedResourceLoads = 0;
		/// <summary>
		/// Set only when AllResourcesLoaded has at least one subscriber at the moment the list
		/// finishes.
		/// </summary>
		public bool DefaultResourcesHasLoaded = false;

		/// <summary>
		/// Each LoadUnityResource call appends a line here, and nothing shown clears it.
		/// </summary>
		private static StringBuilder resourcesLoadingLog = new StringBuilder();		
		/// <summary>
		/// Checked before every Resources.Load call. Preload empties it.
		/// </summary>
		private static Dictionary<string, UnityEngine.Object> PreloadedData = new Dictionary<string, UnityEngine.Object>();


		/// <summary>
		/// Keyed by entity type and name, so type 5 and "orc" give "5_orc". Clear resets only this
		/// cache; the resources cache is kept.
		/// </summary>
		private Dictionary<string, EntitySL> entities = new Dictionary<string, EntitySL>();
		private Dictionary<int, ResourceObject> resources = new Dictionary<int, ResourceObject>();

		private static ResourceManager _instance;

		public event EventHandler AllResourcesLoaded;

		public static ResourceManager Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new ResourceManager();
				}
				return _instance;
			}
		}

		public void Clear()
		{
			this.entities = new Dictionary<string, EntitySL>();
		}

		public static void WriteResourcesLoadingLogToFile(string fileName)
		{
		}

		/// <summary>
		/// A coroutine that must be driven by StartCoroutine. It loads a scene additively by name
		/// and reports progress once per frame. It does not report again after the scene is done.
		/// </summary>
		public static System.Collections.IEnumerator Preload(string fileName, Action<float> progress)
		{
			PreloadedData.Clear();

			Debug.Log("Try to load bundle: " + fileName);

			AsyncOperation sceneLoader = SceneManager.LoadSceneAsync(fileName, LoadSceneMode.Additive);
			
			while (!sceneLoader.isDone)
			{	
				progress(sceneLoader.progress);
				yield return null;
			}
		}

		/// <summary>
		/// With a loader that raises its event inside Load, as XMLResourceLoader does, the next
		/// item starts before the earlier call returns. The calls therefore nest once for each item
		/// in the list.
		/// </summary>
		public void LoadResourcesList(IEnumerable<ResourceObject> resourcesList)
		{
			this.isLoadingResourcesList = true;
			// Each next item is dequeued after the previous load event, or at once when an item
			// starts no loader, so the list loads in order. An empty list raises no AllResourcesLoaded.
			this.resourcesQueueToLoad = new Queue<ResourceObject>(resourcesList);
			if (this.resourcesQueueToLoad != null && this.resourcesQueueToLoad.Count > 0)
			{
				this.isLoadingResourcesList = true;
				this.LoadNextQueuedResource();
			}
		}

		private void LoadNextQueuedResource()
		{
			// Is there resources need to be loaded?
			while (this.resourcesQueueToLoad.Count > 0)
			{
				int startedLoads = this.startedResourceLoads;
				this.LazyLoadResource(this.resourcesQueueToLoad.Dequeue());
				// Items that start no loader raise no load event, so the next one is taken here.
				if (this.startedResourceLoads != startedLoads)
				{
					// A load was started. The load handler continues the queue when that load
					// reports back.
					return;
				}
			}

			this.isLoadingResourcesList = false;
			if (null != AllResourcesLoaded)
			{
				AllResourcesLoaded(this, EventArgs.Empty);
				DefaultResourcesHasLoaded = true;
			}
		}

		/// <summary>
		/// Prefabs are loaded every time, even when a copy is cached. Other types are loaded only
		/// when neither the cache nor the given object holds data. The cached object is returned
		/// when its ID matches; otherwise the given object is returned.
		/// </summary>
		public ResourceObject LazyLoadResource(ResourceObject resourceObject)
		{
			// if we creating and loading prefab for view
			if (resourceObject.resourceType == ResourceTypes.Prefab)
			{
				ResourceObject prefabResourceObject = this.GetResource(resourceObject);
				this.LoadResource(ref prefabResourceObject);
				return prefabResourceObject;
			}
			else
			{
				ResourceObject returnedResourceObject = this.GetResource(resourceObject);
				if (returnedResourceObject.Empty)
				{
					this.LoadResource(ref returnedResourceObject);
				}
				
				return returnedResourceObject;
			}
		}

		public void SetResource(int resourceID, ResourceObject resourceObject)
		{
			if(this.resources.ContainsKey(resourceID))
			{
				this.resources[resourceID] = resourceObject;
			}
			else
			{
				this.resources.Add(resourceID, resourceObject);
			}
		}

		/// <summary>
		/// TryGetValue sets result to null when the ID is missing, which is why the argument is
		/// returned in that case. GetID may fill in the name and type of the argument.
		/// </summary>
		public ResourceObject GetResource(ResourceObject resourceObject)
		{
			ResourceObject result = resourceObject;
			this.resources.TryGetValue(resourceObject.GetID(), out result);
			
			if (result != null)
			{
				return result;
			}
			else
			{
				return resourceObject;
			}
		}

		public ResourceObject GetResourceByID(int id)
		{
			ResourceObject result = null;
			this.resources.TryGetValue(id, out result);
			return result;
		}

		/// <summary>
		/// entityType is used directly as a resource ID, so it must be the hash ID of the entity
		/// list resource. Missing resources give a new empty EntitySL. An empty entity is returned
		/// without caching. A found entity is merged, its templateName is cleared and it is cached
		/// for later calls.
		/// </summary>
		public EntitySL GetEntityByID(int entityType, string entityID)
		{
			string id = entityType + "_" + entityID;
			if (entities.ContainsKey(id))
			{
				return entities[id];
			}

			var entityRes = GetResourceByID(entityType);
			if (entityRes == null)
				return new EntitySL();

			if (!entityRes.Empty)
			{
				var existEntity = (entityRes.DeserializedObject as EntitiesSL).GetEntityWithName(entityID);
				if (existEntity.IsEmpty)
					return existEntity;
				
				var entity = existEntity.RecursiveMerge();
				entity.templateName = null;
				entities.Add(id, entity);
				return entity;
			}
			else
				return new EntitySL();
		}

		/// <summary>
		/// The locale is always "EN". Here the name comes before the type, matching
		/// GetIDByNameAndType. The cast throws if the stored object is not a T.
		/// </summary>
		public T GetResourcesByTypeAndName<T>(string resourceType, string resourceName) where T : com.lordazo.DRAROLOR.RMS.DataList
		{
			var resource = GetResourceByID(ResourceObject.GetIDByNameAndType(resourceName, resourceType, "EN"));
			if (resource == null)
			{
				return null;
			}

			if (!resource.Empty)
			{
				return (T)resource.DeserializedObject;	
			}
			else
				return null;
		}

		public T GetResourceByTypeAndID<T>(string resourceName, string resourceType, string resourceID) where T : com.lordazo.DRAROLOR.RMS.DataItem
		{
			var resource = GetResourceByID(ResourceObject.GetIDByNameAndType(resourceName, resourceType, "EN"));
			if (resource == null)
			{
				return null;
			}
			
			if (!resource.Empty)
			{
				// Returns the first item whose Name equals resourceID.
				T[] resources = (resource.DeserializedObject as com.lordazo.DRAROLOR.RMS.DataList).Data as T[];
				foreach(T item in resources)
				{
					if (item.Name == resourceID)
					{
						return item;
					}
				}	
			}
			return null;
		}
		
		/// <summary>
		/// Reading Instance creates the manager when it is missing, so this is always true.
		/// </summary>
		public static bool Exists
		{
			get 
			{
				return !(null == Instance);
			}
		}
			
		#region Load and Save Resource by Name

		/// <summary>
		/// Records the name and type in the loading log. A preloaded object with this name is
		/// returned in place of a Resources.Load call.
		/// </summary>
		public static object LoadUnityResource(string resourceName, Type type)
		{
			if(isLoggingEnabled == true)
			{
			}
			
			resourcesLoadingLog.AppendLine(resourceName + ";" + type.FullName + ", " + type.Assembly.FullName);
			
			if (PreloadedData.ContainsKey(resourceName))
				return PreloadedData[resourceName];
			
			return Resources.Load(resourceName, type);
		}

		public static object LoadUnityResource(string resourceName)
		{
			if(isLoggingEnabled == true)
			{
			}
			
			resourcesLoadingLog.AppendLine(resourceName);
			
			if (PreloadedData.ContainsKey(resourceName))
				return PreloadedData[resourceName];
			
			return Resources.Load(resourceName);
		}

		/// <summary>
		/// The path is relative to the streaming assets folder. A missing file gives null.
		/// </summary>
		public static string LoadStreamingTextFileAtPath(string filePath)
		{
			filePath = Path.Combine(Application.streamingAssetsPath, filePath);
			
			if (File.Exists(filePath))
			{
				return File.ReadAllText(filePath);
			}
			
			return null;
		}

		/// <summary>
		/// On PS4 this returns null without trying the Resources fallback. Elsewhere, a missing
		/// persistent file falls back to a TextAsset loaded from Resources under resourceName.
		/// </summary>
		public static string LoadPersistentTextFileAtPath(string filePath, string resourceName)
		{
			// PS4 doesn't allow to save anything on fs
			if(Application.platform == RuntimePlatform.PS4)
			{
				Debug.LogWarning("Can't use persistent data path on PS4");
				return null;
			}
			filePath = Path.Combine(Application.persistentDataPath, filePath);
			
			if (File.Exists(filePath))
			{
				return File.ReadAllText(filePath);
			}
			else
			{
				TextAsset res = (TextAsset) LoadUnityResource(resourceName);
				if (null != res)
				{
					return res.text;	
				}
				else
				{
					return null;
				}
			}
		}
		
		#endregion
		
		/// <summary>
		/// Saving is not counted and does not take part in the list queue. The save handler only
		/// unsubscribes.
		/// </summary>
		public void SaveResource(ref ResourceObject resourceObject)
		{
			IResourceLoader loader = ResourceLoaderFactory.CreateResourceLoader(ref resourceObject);
			if (loader != null)
			{
				loader.ResourceSaved += Handle_ResourceSaved;
				loader.Save(ref resourceObject);
			}
		}

		public void ReportProgress(ResourceObject resourceObject, float progress)
		{
		}
			
		public void LoadResource(ref ResourceObject resourceObject)
		{
			IResourceLoader loader = ResourceLoaderFactory.CreateResourceLoader(ref resourceObject);
			if (loader != null)
			{
				loader.ResourceLoaded += Handle_ResourceLoaded;
				// The count goes up before Load because a loader may raise its event from inside
				// Load.
				this.startedResourceLoads++;
				loader.Load(ref resourceObject);
			}
		}

		/// <summary>
		/// Unsubscribes first, so a reused loader cannot call this handler twice for one load.
		/// Empty results are not cached. The queue moves on only while a list is loading.
		/// </summary>
		private void Handle_ResourceLoaded(object sender, EventArgs e)
		{
			var loader = (sender as IResourceLoader);
			
			loader.ResourceLoaded -= Handle_ResourceLoaded;
			
			if (!loader.CurrentResourceObject.Empty)
			{
				this.SetResource(loader.CurrentResourceObject.GetID(), loader.CurrentResourceObject);
			}
			
			if (this.isLoadingResourcesList)
			{
				this.LoadNextQueuedResource();
			}
		}

		private void Handle_ResourceSaved(object sender, EventArgs e)
		{
			var loader = (sender as IResourceLoader);
			loader.ResourceSaved -= Handle_ResourceSaved;
		}
	}
}
