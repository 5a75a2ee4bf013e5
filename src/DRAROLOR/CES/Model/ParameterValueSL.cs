/*
 * Holds one XML-serialized named parameter, made of either a single value string or a list of
 * strings, plus optional min, max, maxScale and baseValue text. The typed getters parse the value
 * text on every read. Equality compares the name, the value and an order-insensitive sum of the
 * list's hash codes. SetObjectParameters applies a parameter to an object by reflection: it finds
 * a field named after the parameter, converts the text to the field's type, then passes min/max,
 * maxScale and the base value to the object when it supports them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.DRAROLOR.Utils.Reflection;

namespace com.lordazo.DRAROLOR.CES.Model
{
	[Serializable]
	public class ParameterValueSL : DataItem
	{
		[XmlAttribute("name")]
		public string name;

		[XmlAttribute]
		public string value;

		[XmlAttribute]
		public string min;

		[XmlAttribute]
		public string max;
		[XmlAttribute]
		public string maxScale;
		[XmlAttribute]
		public string baseValue;
		
		[XmlAttribute]
		public string type;
		[XmlAttribute]
		public string title;
		[XmlAttribute]
		public string description;
		[XmlAttribute]
		public string image;
		
		[XmlArray("values")]
		[XmlArrayItem("value")]
		public string[] values;
		
		[XmlAttribute("default")]
		public string defaultValue;
		
		public override string Name
		{
			get { return name; }
		}

		public bool GetBool
		{
			// A null value gives false; bool.Parse accepts only "True" or "False" in any letter
			// case and throws on any other text.
			get { return value != null && bool.Parse(value.ToString()); }
		}
		
		public float GetFloat
		{
			// Uses the invariant culture, so "1.5" parses the same under any locale; a null value
			// gives 0.
			get { return value != null ? float.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture) : 0; }
		}

		public int GetInt
		{
			// int.Parse here uses the current culture, unlike GetFloat; a null value gives 0.
			get { return value != null ? int.Parse(value.ToString()) : 0; }
		}
		
		public string GetString
		{
			get { return value != null ? value.ToString() : string.Empty; }
		}

		public string[] GetStringArray
		{
			// Returns a new empty array when no list is set, so callers can loop without a null
			// check; otherwise it returns the stored array itself.
			get { return values != null ? values : new string[0]; }
		}
		
		public override bool Equals(object obj)
		{
			// The exact-type check means an instance of a subclass never equals an instance of
			// this class.
			if (obj == null || GetType() != obj.GetType())
			{
				return false;
			}
			
			ParameterValueSL p = (ParameterValueSL) obj;
			if (p.name != name)
				return false;

			if (p.value != value)
				return false;

			// Lists are compared by the sum of their element hashes, so ["a","b"] and ["b","a"]
			// count as equal.
			if (p.GetValuesHashCode() != GetValuesHashCode())
				return false;
			
			return true;
		}

		public static bool operator ==(ParameterValueSL c1, ParameterValueSL c2)
		{
			// Handles null operands first, then calls Equals on the left operand.
			return object.Equals(c1, c2);
		}

		public static bool operator !=(ParameterValueSL c1, ParameterValueSL c2)
		{
			return !object.Equals(c1, c2);
		}

		public override int GetHashCode()
		{
			// An empty or null name or value adds 0 to the sum, so null and "" hash the same while
			// Equals still tells them apart.
			return ((!string.IsNullOrEmpty(name) ? name.GetHashCode() : 0)
				+ (value != null && !string.IsNullOrEmpty(value.ToString()) ? value.ToString().GetHashCode() : 0)
				+ GetValuesHashCode()).GetHashCode();
		}

		/// <summary>
		/// The sum ignores element order; a null element inside the array throws when its hash is
		/// taken.
		/// </summary>
		public int GetValuesHashCode()
		{
			int result = 0;
			if (values != null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					result += values[i].GetHashCode();
				}
			}
			
			return result;
		}
		
		public static ParameterValueSL CreateParameter(string name, string value)
		{
			// Sets only the single value; values stays null, so GetStringArray returns an empty
			// array.
			ParameterValueSL result = new ParameterValueSL();
			result.name = name; 
			result.value = value;
			
			return result;
		}

		public static ParameterValueSL CreateParameter(string name, string[] values)
		{
			// Sets only the list; value stays null, so GetString returns "" and GetInt returns 0.
			ParameterValueSL result = new ParameterValueSL();
			result.name = name; 
			result.values = values;
			
			return result;
		}
		
		/// <summary>
		/// Copies this parameter's own list followed by the other's list into a fresh array,
		/// and a null list becomes an empty one.
		/// </summary>
		public ParameterValueSL Merge(ParameterValueSL other)
		{
			// A parameter with a different name leaves this one unchanged. Otherwise this instance
			// is changed in place and returned for chaining, e.g. ["a"] merged with ["b","c"]
			// gives ["a","b","c"].
			if (name != other.name)
				return this;
			
			List<string> resultValues = new List<string>();
			if (values != null)
			{
				resultValues.AddRange(values);
			}
			if (other.values != null)
			{
				resultValues.AddRange(other.values);
			}
			
			// The old array is replaced rather than grown, so a caller still holding it does not
			// see the merged entries.
			values = resultValues.ToArray();

			return this;
		}
		
		public ParameterValueSL MergeOver(ParameterValueSL other)
		{
			// Repeats Merge's own name check, so it behaves the same as Merge.
			if (name != other.name) 
				return this;
			
			return Merge(other);
		}
		
		public static void SetObjectParameters(Type objectType, System.Object objectInstance, ParameterValueSL paramValue)
		{
			// The field is looked up by the parameter's name through ReflectionCache; if no such
			// field exists, nothing at all is applied.
			FieldInfo stats = ReflectionCache.GetMemberInfo<FieldInfo>(objectType, paramValue.name);
			if (stats != null)
			{
				if (stats.FieldType.IsArray)
				{
					// Array fields read only the values list; a null list leaves the field
					// untouched.
					if (paramValue.values != null)
					{
						Array arrayValues = Array.CreateInstance(stats.FieldType.GetElementType(), paramValue.values.Length);
						if (stats.FieldType.GetElementType().IsEnum)
						{
							// Each string is parsed on its own, and a string that fails to parse
							// becomes null in the intermediate object array before that array is
							// copied into the typed array.
							object[] outcome =
								Array.ConvertAll<string, object>(paramValue.values,
									s =>
									{
										try
										{
											return Enum.Parse(stats.FieldType.GetElementType(), s);
										}
										catch (Exception)
										{
											return null;
										}
									});
									
							outcome.CopyTo(arrayValues, 0);
						}
						else if (stats.FieldType.Equals(typeof(string[])))
						{
							paramValue.values.CopyTo(arrayValues, 0);
						}
						else
						{
							// Apart from enum and string arrays, only int[] is supported, e.g.
							// {"3","7"} becomes [3,7]; any other element type throws with the
							// field type's name.
							for (int i = 0; i < paramValue.values.Length; i++)
							{
								if (stats.FieldType.Equals(typeof(int[])))
								{
									arrayValues.SetValue(int.Parse(paramValue.values[i]), i);
								}
								else
								{
									throw new Exception("No implementation for: " + stats.FieldType.Name);
								}
							}
						}

						stats.SetValue(objectInstance, arrayValues);
					}
				}
				else if (stats.FieldType.IsEnum)
				{
					// The enum is parsed from GetString, so a null value passes "" to Enum.Parse.
					stats.SetValue(objectInstance, Enum.Parse(stats.FieldType, paramValue.GetString));
				}
				else
				{
					try
					{
						// Conversion uses the invariant culture; any failure is swallowed and the
						// field keeps its previous value.
						stats.SetValue(objectInstance, Convert.ChangeType(paramValue.value, stats.FieldType, System.Globalization.CultureInfo.InvariantCulture));
					}
					catch (Exception)
					{
					}
				}
				
				// A missing bound is sent as float.MinValue or float.MaxValue, e.g. min="0" with
				// no max gives (0, float.MaxValue).
				if (!string.IsNullOrEmpty(paramValue.min) || !string.IsNullOrEmpty(paramValue.max))
				{
					if (objectInstance is IMinMaxComponent)
					{
						IMinMaxComponent minMaxComp = objectInstance as IMinMaxComponent;
						minMaxComp.SetMinMax(paramValue.name, 
							!string.IsNullOrEmpty(paramValue.min) ? float.Parse(paramValue.min, System.Globalization.CultureInfo.InvariantCulture) : float.MinValue, 
							!string.IsNullOrEmpty(paramValue.max) ? float.Parse(paramValue.max, System.Globalization.CultureInfo.InvariantCulture) : float.MaxValue);
					}
				}
				
				if (!string.IsNullOrEmpty(paramValue.maxScale))
				{
					// The method is found by name at run time, then invoked with the parameter
					// name and the parsed scale.
					MethodInfo setMinMaxScale = objectType.GetMethod("SetMinMaxScale");
					if (setMinMaxScale != null)
					{
						setMinMaxScale.Invoke(objectInstance, new object[] { paramValue.name, float.Parse(paramValue.maxScale, System.Globalization.CultureInfo.InvariantCulture) } );
					}
				}
				
				// Runs for every IMinMaxComponent, even one with no min or max set; baseValue
				// falls back to the value text, which is converted the same way as the field.
				if (objectInstance is IMinMaxComponent)
				{
					IMinMaxComponent minMaxComp = objectInstance as IMinMaxComponent;
					string baseText = string.IsNullOrEmpty(paramValue.baseValue) ? paramValue.value : paramValue.baseValue;
					minMaxComp.SetBaseValue(paramValue.name, stats.FieldType.IsEnum ? Enum.Parse(stats.FieldType, baseText) : Convert.ChangeType(baseText, stats.FieldType, System.Globalization.CultureInfo.InvariantCulture));
				}
			}
		}
	}
}
