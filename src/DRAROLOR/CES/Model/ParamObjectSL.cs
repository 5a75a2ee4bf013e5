using System;
using System.Collections;
using System.Reflection;
using System.Xml.Serialization;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.DRAROLOR.Utils.Reflection;

namespace com.lordazo.DRAROLOR.CES.Model
{
	/// <summary>
	/// One named object of a "paramobj" file: parameters for the plain fields of a data class,
	/// and groups for its collection or object fields,
	/// &lt;object name=".."&gt;&lt;parameters&gt;&lt;param name="field" value=".."/&gt;&lt;/parameters&gt;
	/// &lt;groups&gt;&lt;group name="listField"&gt;&lt;parameters&gt;...&lt;/parameters&gt;&lt;/group&gt;&lt;/groups&gt;&lt;/object&gt;.
	/// </summary>
	[Serializable]
	public class ParamObjectSL : DataItem
	{
		[XmlAttribute("name")]
		public string name;

		[XmlArray("parameters")]
		[XmlArrayItem("param")]
		public ParameterValueSL[] parameters;

		[XmlArray("groups")]
		[XmlArrayItem("group")]
		public ParametersGroupSL[] groups;

		public override string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Writes the object's parameters into the same-named fields of objectInstance, as
		/// ParameterValueSL.SetObjectParameters does. Each group then fills the collection field
		/// named after it: a dictionary field gets one entry per parameter (name → value), a list
		/// field gets one new element per group, built from the group's parameters. Groups naming
		/// no field are ignored.
		/// </summary>
		public static void SetObjectParameters(Type objectType, object objectInstance, ParamObjectSL paramObject)
		{
			SetParameters(objectType, objectInstance, paramObject.parameters);

			if (paramObject.groups == null)
			{
				return;
			}

			foreach (ParametersGroupSL group in paramObject.groups)
			{
				FieldInfo field = ReflectionCache.GetMemberInfo<FieldInfo>(objectType, group.name);
				if (field == null)
				{
					continue;
				}

				object fieldValue = field.GetValue(objectInstance);
				IDictionary dictionary = fieldValue as IDictionary;
				if (dictionary != null)
				{
					if (group.parameters != null)
					{
						foreach (ParameterValueSL parameter in group.parameters)
						{
							dictionary[parameter.name] = parameter.value;
						}
					}
				}
				else
				{
					Type itemType = field.FieldType.GetGenericArguments()[0];
					object item = Activator.CreateInstance(itemType);
					SetParameters(itemType, item, group.parameters);
					((IList)fieldValue).Add(item);
				}
			}
		}

		private static void SetParameters(Type type, object instance, ParameterValueSL[] parameters)
		{
			if (parameters != null)
			{
				foreach (ParameterValueSL parameter in parameters)
				{
					ParameterValueSL.SetObjectParameters(type, instance, parameter);
				}
			}
		}
	}
}
