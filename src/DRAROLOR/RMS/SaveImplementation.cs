using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Events;
using com.lordazo.DRAROLOR.Utils.Serialize;

namespace com.lordazo.DRAROLOR.RMS
{
	/// <summary>
	/// The save backend: each section is an XML file named after it under
	/// Application.persistentDataPath (&lt;persistentDataPath&gt;/&lt;section&gt;.xml). The storage
	/// is ready on first use; on PS4 that moment is announced with the global event
	/// OnPlatformStorageLoaded, which the settings wait for there.
	/// </summary>
	public static class SaveImplementation
	{
		private static bool storageReady;

		private static void EnsureStorage()
		{
			if (storageReady)
			{
				return;
			}

			storageReady = true;
			if (Application.platform == RuntimePlatform.PS4)
			{
				EventExtension.DispatchGlobalEvent(typeof(SaveImplementation), gEvents.OnPlatformStorageLoaded);
			}
		}

		private static string GetSectionPath(string section)
		{
			return Path.Combine(Application.persistentDataPath, section + ".xml");
		}

		public static bool HasSection(string section)
		{
			EnsureStorage();
			return File.Exists(GetSectionPath(section));
		}

		/// <summary>
		/// The section's object in SaveManager's current save, while there is one: the game's
		/// state in memory comes before the file.
		/// </summary>
		private static object GetCurrentSection(string section)
		{
			SaveData save = SaveManager.Instance.CurrentSave;
			SaveSections key;
			object sectionObject;
			return null != save && Enum.TryParse(section, out key) && save.TryGetSection(key, out sectionObject) ? sectionObject : null;
		}

		/// <summary>
		/// Hands the section's object to done: the current save's one in memory, else the file's;
		/// a section that was never saved gives default(T). done runs before this call returns.
		/// </summary>
		public static void LoadSectionAsync<T>(string section, Action<T> done)
		{
			EnsureStorage();

			T result = default(T);
			object current = GetCurrentSection(section);
			string path = GetSectionPath(section);
			if (current is T)
			{
				result = (T)current;
			}
			else if (File.Exists(path))
			{
				result = SerializeUtility.XmlStr2Obj<T>(File.ReadAllText(path));
			}

			done(result);
		}

		public static void SaveObjectToXML(string section, object sectionObject)
		{
			EnsureStorage();

			string path = GetSectionPath(section);
			Directory.CreateDirectory(Path.GetDirectoryName(path));

			XmlSerializer serializer = new XmlSerializer(sectionObject.GetType());
			using (FileStream file = File.Create(path))
			{
				serializer.Serialize(file, sectionObject);
			}
		}
	}
}
