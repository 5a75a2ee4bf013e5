using System;
using System.Xml.Serialization;

namespace com.lordazo.DRAROLOR.CES.Model
{
	/// <summary>
	/// An "entity" file: a list of entity entries,
	/// &lt;EntitiesSL&gt;&lt;entities&gt;&lt;entity name=".." .../&gt;...&lt;/entities&gt;&lt;/EntitiesSL&gt;.
	/// </summary>
	[Serializable]
	public class EntitiesSL
	{
		[XmlAttribute("name")]
		public string name;

		[XmlArray("entities")]
		[XmlArrayItem("entity")]
		public EntitySL[] entities;

		/// <summary>
		/// The first entry with that name; an empty entry (IsEmpty) when there is none.
		/// </summary>
		public EntitySL GetEntityWithName(string entityName)
		{
			if (entities != null)
			{
				for (int i = 0; i < entities.Length; i++)
				{
					if (entities[i].name == entityName)
					{
						return entities[i];
					}
				}
			}

			return new EntitySL();
		}

		public static EntitiesSL CreateEntities(string name, EntitySL[] entities)
		{
			EntitiesSL result = new EntitiesSL();
			result.name = name;
			result.entities = entities;
			return result;
		}
	}
}
