using System;
using System.Xml.Serialization;

namespace com.lordazo.DRAROLOR.CES.Model
{
	/// <summary>
	/// One component of an entity entry: the component's class name, its parameters and its
	/// parameter groups,
	/// &lt;component name="HealthComponent"&gt;&lt;parameters&gt;&lt;param .../&gt;&lt;/parameters&gt;
	/// &lt;groups&gt;&lt;group name=".."&gt;...&lt;/group&gt;&lt;/groups&gt;&lt;/component&gt;.
	/// </summary>
	[Serializable]
	public class ComponentSL
	{
		[XmlAttribute("name")]
		public string name;

		[XmlArray("parameters")]
		[XmlArrayItem("param")]
		public ParameterValueSL[] parameters;

		[XmlArray("groups")]
		[XmlArrayItem("group")]
		public ParametersGroupSL[] paramGroups;

		public bool HasParam(string paramName)
		{
			return !ReferenceEquals(GetParamWithName(paramName), null);
		}

		/// <summary>
		/// The first parameter with that name, or null.
		/// </summary>
		public ParameterValueSL GetParamWithName(string paramName)
		{
			if (parameters != null)
			{
				for (int i = 0; i < parameters.Length; i++)
				{
					if (parameters[i].name == paramName)
					{
						return parameters[i];
					}
				}
			}

			return null;
		}

		/// <summary>
		/// A copy with its own arrays; the parameter and group objects are shared.
		/// </summary>
		public ComponentSL Clone()
		{
			ComponentSL copy = new ComponentSL();
			copy.name = name;
			copy.parameters = parameters != null ? (ParameterValueSL[])parameters.Clone() : null;
			copy.paramGroups = paramGroups != null ? (ParametersGroupSL[])paramGroups.Clone() : null;
			return copy;
		}
	}
}
