using System.Collections.Generic;

namespace com.lordazo.DRAROLOR.RMS
{
	/// <summary>
	/// A named save: the objects of its sections, kept in memory until Flush writes each of them
	/// to its own save section.
	/// </summary>
	public class SaveData
	{
		private Dictionary<SaveSections, object> sections = new Dictionary<SaveSections, object>();

		public SaveData(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		/// <summary>
		/// Adding a section that is already present replaces its object.
		/// </summary>
		public void AddSection(SaveSections section, object sectionObject)
		{
			sections[section] = sectionObject;
		}

		public bool TryGetSection(SaveSections section, out object sectionObject)
		{
			return sections.TryGetValue(section, out sectionObject);
		}

		public void RemoveSection(SaveSections section)
		{
			sections.Remove(section);
		}

		public void Flush()
		{
			foreach (KeyValuePair<SaveSections, object> pair in sections)
			{
				SaveImplementation.SaveObjectToXML(pair.Key.ToString(), pair.Value);
			}
		}
	}
}
