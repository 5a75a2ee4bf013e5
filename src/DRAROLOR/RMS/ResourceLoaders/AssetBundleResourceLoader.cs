/*
 * Loads an AssetBundle named by a ResourceObject from the AssetBundles/ folder. Internal resources
 * load at once through ResourceManager, and ResourceLoaded fires immediately. Streaming and
 * Persistent ones are fetched through WWWResourceLoader, whose callback either stores the finished
 * bundle or reports progress. The callback writes to CurrentResourceObject, which the ref
 * constructor sets, rather than to the Load argument. Save does nothing.
 */
using System;
using System.IO;
using UnityEngine;

namespace com.lordazo.DRAROLOR.RMS.ResourceLoaders
{
	public class AssetBundleResourceLoader : IResourceLoader
	{
		public const string DEFAULT_PATH = "AssetBundles/";
		
		public event EventHandler ResourceLoaded;
		public event EventHandler ResourceSaved;
		
		public ResourceObject CurrentResourceObject { get; set; }
		
		public AssetBundleResourceLoader() {}
		
		public AssetBundleResourceLoader(ref ResourceObject resourceObject)
		{
			CurrentResourceObject = resourceObject;
		}
		
		public void Load(ref ResourceObject  resourceObject)
		{
			AssetBundle ab = null;
			if(resourceObject.resourceLocationType == ResourceLocationTypes.Internal)
			{
				ab = (AssetBundle)ResourceManager.LoadUnityResource(DEFAULT_PATH + resourceObject.resourceName, typeof(AssetBundle));
				resourceObject.DeserializedObject = ab;
				if(ResourceLoaded != null)
					ResourceLoaded(this, EventArgs.Empty);
			}
			else if(resourceObject.resourceLocationType == ResourceLocationTypes.Streaming)
			{
				// For a resourceName of "ui" this resolves to the streaming assets folder plus
				// "AssetBundles/ui".
				string path = Path.Combine(Application.streamingAssetsPath, DEFAULT_PATH + resourceObject.resourceName);
				WWWResourceLoader.Instance.Load(resourceObject.resourceName, path, new AssetBundle(), WWWResourceLoaded);
			}
			else if(resourceObject.resourceLocationType == ResourceLocationTypes.Persistent)
			{
				if(Application.platform == RuntimePlatform.PS4) {
					WWWResourceLoaded(null, null);
					Debug.LogWarning("Can't use persistent data path on PS4");
					return;
				}
				string path = Path.Combine(Application.persistentDataPath, DEFAULT_PATH + resourceObject.resourceName);
				WWWResourceLoader.Instance.Load(resourceObject.resourceName, path, new AssetBundle(), WWWResourceLoaded);
			}
		}
		
		public void Save(ref ResourceObject resourceObject)
		{
		}

		void WWWResourceLoaded(object sender, WWWLoaderEventArgs eventArgs)
		{
			// A non-null Target is treated as a finished download; any other callback only
			// forwards its progress to ResourceManager.
			if(eventArgs.Target != null)
			{
				CurrentResourceObject.DeserializedObject = eventArgs.Target.assetBundle;
				if(ResourceLoaded != null)
					ResourceLoaded(this, EventArgs.Empty);
			}
			else
				ResourceManager.Instance.ReportProgress(CurrentResourceObject, eventArgs.Progress);
		}
	}
	
	public class WWWLoaderEventArgs : EventArgs
	{
		/// <summary>
		/// The two-argument form describes a completed request: no timeout and progress 1.
		/// </summary>
		public WWWLoaderEventArgs(string name, WWW target)
			: this(name, target, false, 1)
		{
		}

		public WWWLoaderEventArgs(string name, WWW target, bool timeout, float progress = 0)
		{
			Name = name;
			Timeout = timeout;
			Target = target;
			Progress = progress;
		}
		
		public string Name{ get; private set;}
		public bool Timeout{ get; private set;}
		public WWW Target{ get; private set; }
		public float Progress{ get; private set; }
	}
}
