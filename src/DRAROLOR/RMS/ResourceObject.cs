/*
 * Describes one resource: its kind, its location, a full name of the form "name.type.locale", the
 * CLR type to deserialize into, and a locale. It also holds the loaded object. The constructor
 * splits the full name, so "general.config.ru" gives the name "general", the type ConfigSL and the
 * locale "RU". GetID turns name, type and locale into the cache key that ResourceManager uses, and
 * GetIDByNameAndType builds the same sum from strings. Only the type, location and full name are
 * written as XML attributes. GetID rebuilds the name and object type when they are missing.
 */
namespace com.lordazo.DRAROLOR.RMS
{
	using System;
	using System.Xml.Serialization;
	using com.lordazo.DRAROLOR.CES.Model;

	[System.Serializable]
	public class ResourceObject
	{
		#region const variables

		public const string LOCALE_EN = "EN";
		public const string LOCALE_RU = "RU";
		
		public const string LOCALE_DEFAULT = LOCALE_EN;
		#endregion

		#region public variables
		[XmlAttribute("resourceType")]
		public ResourceTypes resourceType;

		[XmlAttribute("resourceLocationType")]
		public ResourceLocationTypes resourceLocationType;

		[XmlIgnore]
		public string resourceName;

		[XmlAttribute("resourceFullName")]
		public string resourceFullName;

		[XmlIgnore]
		public Type objectType;

		[XmlIgnore]
		public string locale;

		private ResourceObjectDelegate loadCompleted;
		#endregion

		#region constructors
		public ResourceObject()
		{
			this.locale = LOCALE_EN;
		}

		public ResourceObject(ResourceTypes rType, ResourceLocationTypes pResourceLocationType, string rName)
		{
			this.resourceType = rType;
			this.resourceLocationType = pResourceLocationType;
			this.resourceName = GetNameFromFullName(rName);
			this.resourceFullName = rName;

			// Other resource kinds keep a null objectType, and GetID later tries to derive it from
			// the name.
			if ((this.resourceType == ResourceTypes.XML) || (this.resourceType == ResourceTypes.JSON))
			{
				this.objectType = GetObjectTypeFromName(rName);
			}
			else if (this.resourceType == ResourceTypes.Prefab)
			{
				this.objectType = typeof(UnityEngine.GameObject);
			}

			this.locale = GetLocaleFromName(rName);
		}
		#endregion

		#region properties
		[XmlIgnore]
		public object DeserializedObject
		{
			get;
			set;
		}

		[XmlIgnore]
		public object SourceObject
		{
			get;
			set;
		}

		/// <summary>
		/// Adding a handler calls it at once with this object and then clears the list. Every
		/// subscriber therefore runs exactly once, at the moment it subscribes, whatever the load
		/// state is.
		/// </summary>
		public event ResourceObjectDelegate LoadCompleted
		{
			add
			{
				this.loadCompleted += value;
				if (null != this.loadCompleted)
				{
					this.loadCompleted(this);
					this.loadCompleted = null;
				}
			}
			remove
			{
				this.loadCompleted -= value;
			}
		}
		#endregion

		#region public functions
		/// <summary>
		/// This fills in resourceName and objectType as a side effect. The type hash comes from
		/// objectType when there is one; otherwise from resourceType, unless that is None. The
		/// three hashes are added with C#'s default unchecked arithmetic, so the sum wraps on
		/// overflow. The key matches GetIDByNameAndType only when objectType was taken from the
		/// type part of the name.
		/// </summary>
		public int GetID()
		{
			if (string.IsNullOrEmpty(resourceName) &&
				!string.IsNullOrEmpty(this.resourceFullName))
			{
				resourceName = GetNameFromFullName(this.resourceFullName);
			}

			if (this.objectType == null)
			{
				this.objectType = GetObjectTypeFromName(this.resourceFullName);
			}

			int nameHash = this.resourceName.GetHashCode();

			int typeHash = 0;

			if (objectType != null)
			{
				typeHash = this.objectType.GetHashCode();
			}
			else if (resourceType != ResourceTypes.None)
			{
				typeHash = resourceType.GetHashCode();
			}
			int localeHash = string.IsNullOrEmpty(this.locale) ? 0 : this.locale.GetHashCode();

			int hash = nameHash + typeHash + localeHash;

			if (ResourceManager.isLoggingEnabled)
			{
			}

			return hash;
		}

		/// <summary>
		/// rType must be one of the strings that GetResourceObjectType maps to a type. Because the
		/// locale hash is part of the key, a resource stored under "RU" is not found with the
		/// default "EN".
		/// </summary>
		public static int GetIDByNameAndType(string rName, string rType, string locale = LOCALE_EN)
		{
			int nameHash = rName.GetHashCode();
			
			int typeHash = GetResourceObjectType(rType).GetHashCode();
			
			int localeHash = string.IsNullOrEmpty(locale) ? 0 : locale.GetHashCode();
			
			int hash = nameHash + typeHash + localeHash;
			
			return hash;
		}

		public bool Empty
		{
			get
			{
				return (null == this.DeserializedObject);
			}
		}
		#endregion

		#region private functions
		/// <summary>
		/// Returns the text before the first dot, so "a.b.c" gives "a". A name with no dot is
		/// returned whole.
		/// </summary>
		public string GetNameFromFullName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}

			string[] parts = name.Split('.');
			if (parts.Length > 0)
			{
				return parts[0];
			}

			return null;
		}

		public Type GetObjectTypeFromName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}

			string[] parts = name.Split('.');
			if (parts.Length > 1)
			{
				return GetResourceObjectType(parts[1]);
			}

			return null;
		}

		/// <summary>
		/// Only the lowercase tags "en" and "ru" are recognised. Any other third part, or a name
		/// with fewer than three parts, gives the default locale.
		/// </summary>
		public string GetLocaleFromName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return LOCALE_DEFAULT;
			}

			string[] parts = name.Split('.');
			if (parts.Length > 2)
			{
				switch (parts[2])
				{
				case "en":
					{
						return LOCALE_EN;
					}
				case "ru":
					{
						return LOCALE_RU;
					}
				default:
					{
						return LOCALE_DEFAULT;
					}
				}
			}

			return LOCALE_DEFAULT;
		}

		public static Type GetResourceObjectType(string rType)
		{
			switch (rType)
			{
			case ResourceFileTypes.Resources:
				{
					return typeof(ResourcesListSL);
				}
			case ResourceFileTypes.Entity:
				{
					return typeof(EntitiesSL);
				}
            case ResourceFileTypes.Prefab:
                {
                    return typeof(UnityEngine.GameObject);
                }
            case ResourceFileTypes.Config:
				{
					return typeof(ConfigSL);
				}
            case ResourceFileTypes.ParamObject:
                {
                    return typeof(ParamObjectsSL);
                }
            default:
				{
					return null;
				}
			}
		}

		public bool IsValid
		{
			get
			{
				return !string.IsNullOrEmpty(resourceFullName);
			}
		}
		#endregion
	}
}
