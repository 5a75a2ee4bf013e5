/*
 * Loads a prefab GameObject from the Prefabs/ folder and raises ResourceLoaded synchronously. Only
 * Internal resources get an object; for any other location type DeserializedObject is set to null.
 */
using System;
using UnityEngine;

namespace com.lordazo.DRAROLOR.RMS.ResourceLoaders
{
	public class PrefabResourceLoader : IResourceLoader
	{
		public const string DEFAULT_PATH = "Prefabs/";
		
		public event EventHandler ResourceLoaded;
		public event EventHandler ResourceSaved;

		public ResourceObject CurrentResourceObject { get; set; }

		public PrefabResourceLoader() {}
		
		public PrefabResourceLoader(ref ResourceObject resourceObject)
		{
			CurrentResourceObject = resourceObject;
		}
		
		public void Load(ref ResourceObject resourceObject)
		{
			GameObject go = null;
			if(resourceObject.resourceLocationType == ResourceLocationTypes.Internal)
				go = (GameObject)ResourceManager.LoadUnityResource(DEFAULT_PATH + resourceObject.resourceName, typeof(GameObject));
			else if(resourceObject.resourceLocationType == ResourceLocationTypes.AssetBundle)
			{
			}
			// This is assigned even when nothing loaded, so ResourceLoaded listeners must handle a
			// null object.
			resourceObject.DeserializedObject = go;
			if(ResourceLoaded != null)
				ResourceLoaded(this, EventArgs.Empty);
		}
		
		public void Save(ref ResourceObject resourceObject)
		{
		}
	}
}
