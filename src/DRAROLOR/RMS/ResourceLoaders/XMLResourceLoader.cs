/*
 * Loads XML text from one of three locations and deserializes it into the resource's objectType.
 * The result is stored in DeserializedObject, and then ResourceLoaded is raised before Load
 * returns. Save serializes DeserializedObject back to a file and raises ResourceSaved.
 * ResourceManager subscribes to these events before each call, and its handler reads
 * CurrentResourceObject, which is set only by the constructor that takes a resource.
 */
namespace com.lordazo.DRAROLOR.RMS.ResourceLoaders
{
	using System;
	using System.IO;
	using System.Xml;
	using System.Xml.Serialization;
	using UnityEngine;
	using com.lordazo.DRAROLOR.Utils.Exceptions;

	/// <summary>
	/// Reads and writes XML resources. The Internal location reads through Resources; Streaming and
	/// Persistent read files ending in ".xml".
	/// </summary>
	public class XMLResourceLoader : IResourceLoader
	{
		/// <summary>
		/// This prefix is placed before each resource name: under Resources, under streaming
		/// assets, and under the persistent data folder.
		/// </summary>
		public const string DEFAULT_PATH = "XML/";

		public XMLResourceLoader()
		{
		}

		public XMLResourceLoader(ref ResourceObject resourceObject)
		{
			this.CurrentResourceObject = resourceObject;
		}

		public ResourceObject CurrentResourceObject
		{
			get;
			set;
		}

		public event EventHandler ResourceLoaded;

		/// <summary>
		/// ResourceLoaded is raised even when nothing was read or objectType is null. Listeners
		/// tell the two outcomes apart through ResourceObject.Empty.
		/// </summary>
		public void Load(ref ResourceObject resourceObject)
		{
			string rawData = null;

			if (resourceObject.resourceLocationType == ResourceLocationTypes.Internal)
			{
				TextAsset res = (TextAsset)ResourceManager.LoadUnityResource(DEFAULT_PATH + resourceObject.resourceFullName, typeof(TextAsset));
				if (null != res)
				{	
					rawData = res.text;
					// The text has already been copied into a string, so the asset can be released
					// at once.
					Resources.UnloadAsset(res);
				}
			}
			else if (resourceObject.resourceLocationType == ResourceLocationTypes.Streaming)
			{
				rawData = ResourceManager.LoadStreamingTextFileAtPath(DEFAULT_PATH + resourceObject.resourceFullName + ".xml");
			}
			else if (resourceObject.resourceLocationType == ResourceLocationTypes.Persistent)
			{
				// When no persistent file exists, this falls back to Resources under the same name
				// without the extension.
				rawData = ResourceManager.LoadPersistentTextFileAtPath(DEFAULT_PATH + resourceObject.resourceFullName + ".xml",
					DEFAULT_PATH + resourceObject.resourceFullName);

			}

			// If the file is missing or the type is unknown, DeserializedObject keeps whatever it
			// held before.
			if ((rawData != null) && (resourceObject.objectType != null))
			{
				resourceObject.DeserializedObject = com.lordazo.DRAROLOR.Utils.Serialize.SerializeUtility.XmlStr2Obj(rawData, resourceObject.objectType);
			}

			if (null != ResourceLoaded)
			{
				ResourceLoaded(this, new EventArgs());
			}
		}

		public event EventHandler ResourceSaved;

		/// <summary>
		/// File.Create replaces an existing file. Only the persistent location creates missing
		/// folders. On PS4 the method returns early, so ResourceSaved is never raised.
		/// </summary>
		public void Save(ref ResourceObject resourceObject)
		{
			string filePath = string.Empty;

			// Internal and Streaming both write into the streaming assets folder.
			if (resourceObject.resourceLocationType == ResourceLocationTypes.Internal)
			{
				filePath = Application.streamingAssetsPath + "/XML/" + resourceObject.resourceFullName + ".xml";
			}
			else if (resourceObject.resourceLocationType == ResourceLocationTypes.Streaming)
			{
				filePath = Application.streamingAssetsPath + "/XML/" + resourceObject.resourceFullName + ".xml";
			}
			else if (resourceObject.resourceLocationType == ResourceLocationTypes.Persistent)
			{
				// PS4 doesn't allow to save anything on fs
				if(Application.platform == RuntimePlatform.PS4)
				{
					Debug.LogWarning("Can't use persistent data path on PS4");
					return;
				}
				filePath = Application.persistentDataPath + "/XML/" + resourceObject.resourceFullName + ".xml";

				FileInfo f = new FileInfo(filePath);
				if (!f.Directory.Exists)
				{
					f.Directory.Create();
				}
			}

			System.IO.FileStream file = System.IO.File.Create(filePath);

			System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings();
			settings.Indent = true;
			settings.IndentChars = ("\t");
			settings.NewLineChars = ("\r\n");
			XmlWriter writer = XmlWriter.Create(file,settings);

			// The serializer is built from the runtime type of the stored object, not from
			// objectType.
			XmlSerializer serializer = new XmlSerializer(resourceObject.DeserializedObject.GetType());
			serializer.Serialize(writer, resourceObject.DeserializedObject);
			file.Close();

			if (null != ResourceSaved)
			{
				ResourceSaved(this, new EventArgs());
			}
		}
	}
}
