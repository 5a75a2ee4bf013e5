using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using com.lordazo.DRAROLOR.RMS;

namespace com.lordazo.DRAROLOR.CES.Model
{
	/// <summary>
	/// One entity entry: its name and type, the template it derives from (templateName in the
	/// "entity" file named templateType), a guid, how many pooled copies to make, and its
	/// components,
	/// &lt;entity name=".." type=".." templateType=".." templateName=".." guid=".." poolCount=".."&gt;
	/// &lt;components&gt;&lt;component name=".."&gt;...&lt;/component&gt;&lt;/components&gt;&lt;/entity&gt;.
	/// </summary>
	[Serializable]
	public class EntitySL
	{
		[XmlAttribute("name")]
		public string name;

		[XmlAttribute("type")]
		public string type;

		[XmlAttribute("templateType")]
		public string templateType;

		[XmlAttribute("templateName")]
		public string templateName;

		[XmlAttribute("guid")]
		public string guid;

		[XmlAttribute("poolCount")]
		public int poolCount;

		[XmlArray("components")]
		[XmlArrayItem("component")]
		public ComponentSL[] components;

		public EntitySL()
		{
		}

		/// <summary>
		/// True for the entry handed out when a lookup finds nothing.
		/// </summary>
		[XmlIgnore]
		public bool IsEmpty
		{
			get { return string.IsNullOrEmpty(name); }
		}

		/// <summary>
		/// A new entry holding this one merged over its template chain. The template comes from
		/// ResourceManager (already merged over its own template); this entry's components replace
		/// the template's parameters of the same name, and its groups replace the template's
		/// groups of the same name. Without a template the result is a plain copy.
		/// </summary>
		public EntitySL RecursiveMerge()
		{
			if (string.IsNullOrEmpty(templateName))
			{
				return Clone();
			}

			int templateResourceID = ResourceObject.GetIDByNameAndType(templateType, ResourceFileTypes.Entity, ResourceObject.LOCALE_EN);
			EntitySL template = ResourceManager.Instance.GetEntityByID(templateResourceID, templateName);

			EntitySL merged = template.Clone();
			merged.name = name;
			merged.type = !string.IsNullOrEmpty(type) ? type : template.type;
			merged.templateType = templateType;
			merged.templateName = templateName;
			merged.guid = guid;
			merged.poolCount = poolCount > 0 ? poolCount : template.poolCount;

			if (components != null)
			{
				List<ComponentSL> mergedComponents = merged.components != null ? new List<ComponentSL>(merged.components) : new List<ComponentSL>();
				foreach (ComponentSL component in components)
				{
					int index = mergedComponents.FindIndex(c => c.name == component.name);
					if (index < 0)
					{
						mergedComponents.Add(component.Clone());
					}
					else
					{
						mergedComponents[index] = MergeComponent(component, mergedComponents[index]);
					}
				}
				merged.components = mergedComponents.ToArray();
			}

			return merged;
		}

		private static ComponentSL MergeComponent(ComponentSL own, ComponentSL template)
		{
			ComponentSL result = template.Clone();

			if (own.parameters != null)
			{
				List<ParameterValueSL> parameters = result.parameters != null ? new List<ParameterValueSL>(result.parameters) : new List<ParameterValueSL>();
				foreach (ParameterValueSL parameter in own.parameters)
				{
					int index = parameters.FindIndex(p => p.name == parameter.name);
					if (index < 0)
					{
						parameters.Add(parameter);
					}
					else
					{
						parameters[index] = parameter;
					}
				}
				result.parameters = parameters.ToArray();
			}

			if (own.paramGroups != null)
			{
				HashSet<string> ownGroupNames = new HashSet<string>();
				foreach (ParametersGroupSL group in own.paramGroups)
				{
					ownGroupNames.Add(group.name);
				}

				List<ParametersGroupSL> groups = new List<ParametersGroupSL>();
				if (result.paramGroups != null)
				{
					foreach (ParametersGroupSL group in result.paramGroups)
					{
						if (!ownGroupNames.Contains(group.name))
						{
							groups.Add(group);
						}
					}
				}
				groups.AddRange(own.paramGroups);
				result.paramGroups = groups.ToArray();
			}

			return result;
		}

		/// <summary>
		/// A copy with its own component list; parameter objects are shared.
		/// </summary>
		private EntitySL Clone()
		{
			EntitySL copy = new EntitySL();
			copy.name = name;
			copy.type = type;
			copy.templateType = templateType;
			copy.templateName = templateName;
			copy.guid = guid;
			copy.poolCount = poolCount;
			if (components != null)
			{
				copy.components = new ComponentSL[components.Length];
				for (int i = 0; i < components.Length; i++)
				{
					copy.components[i] = components[i].Clone();
				}
			}
			return copy;
		}

		public bool HasComponent(Type componentType)
		{
			return HasComponent(componentType.Name);
		}

		public bool HasComponent(string componentName)
		{
			return GetComponentByName(componentName) != null;
		}

		public ComponentSL GetComponentByType(Type componentType)
		{
			return GetComponentByName(componentType.Name);
		}

		/// <summary>
		/// The first component with that class name, or null.
		/// </summary>
		public ComponentSL GetComponentByName(string componentName)
		{
			if (components != null)
			{
				for (int i = 0; i < components.Length; i++)
				{
					if (components[i].name == componentName)
					{
						return components[i];
					}
				}
			}

			return null;
		}

		public bool HasParameter(string componentName, string paramName)
		{
			ComponentSL component = GetComponentByName(componentName);
			return component != null && component.HasParam(paramName);
		}

		public ParameterValueSL GetParameterValue(Type componentType, string paramName)
		{
			return GetParameterValue(componentType.Name, paramName);
		}

		/// <summary>
		/// The named parameter of the named component, or null when either is missing.
		/// </summary>
		public ParameterValueSL GetParameterValue(string componentName, string paramName)
		{
			ComponentSL component = GetComponentByName(componentName);
			return component != null ? component.GetParamWithName(paramName) : null;
		}
	}
}
