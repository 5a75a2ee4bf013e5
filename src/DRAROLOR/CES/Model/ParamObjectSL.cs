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
		/// ParameterValueSL.SetObjectParameters does. Each group then fills the field named after
		/// it: a dictionary field gets one entry per parameter (name → value), a list field gets
		/// one new element per group, built from the group's parameters, and any other
		/// field gets an object built from them. Groups naming no field are ignored.
		/// </summary>
		public static void SetObjectParameters(Type objectType, object objectInstance, ParamObjectSL paramObject)
		{
			if (paramObject.parameters != null)
			{
				foreach (ParameterValueSL parameter in paramObject.parameters)
				{
					ParameterValueSL.SetObjectParameters(objectType, objectInstance, parameter);
				}
			}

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

				Type fieldType = field.FieldType;
				object fieldValue = field.GetValue(objectInstance);

				if (typeof(IDictionary).IsAssignableFrom(fieldType))
				{
					if (fieldValue == null)
					{
						fieldValue = Activator.CreateInstance(fieldType);
						field.SetValue(objectInstance, fieldValue);
					}

					Type[] keyValueTypes = fieldType.GetGenericArguments();
					IDictionary dictionary = (IDictionary)fieldValue;
					if (group.parameters != null)
					{
						foreach (ParameterValueSL parameter in group.parameters)
						{
							dictionary[ConvertValue(parameter.name, keyValueTypes[0])] = ConvertValue(parameter.value, keyValueTypes[1]);
						}
					}
				}
				else if (typeof(IList).IsAssignableFrom(fieldType))
				{
					if (fieldValue == null)
					{
						fieldValue = Activator.CreateInstance(fieldType);
						field.SetValue(objectInstance, fieldValue);
					}

					((IList)fieldValue).Add(CreateFromGroup(fieldType.GetGenericArguments()[0], group));
				}
				else
				{
					field.SetValue(objectInstance, CreateFromGroup(fieldType, group));
				}
			}
		}

		private static object CreateFromGroup(Type type, ParametersGroupSL group)
		{
			object instance = Activator.CreateInstance(type);
			if (group.parameters != null)
			{
				foreach (ParameterValueSL parameter in group.parameters)
				{
					ParameterValueSL.SetObjectParameters(type, instance, parameter);
				}
			}
			return instance;
		}

		private static object ConvertValue(string value, Type type)
		{
			if (type.IsEnum)
			{
				return Enum.Parse(type, value);
			}
			return Convert.ChangeType(value, type, global::System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
