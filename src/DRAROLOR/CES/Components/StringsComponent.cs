/*
 * Groups the string keys for an entity's id, name, icon, descriptions, class and fraction.
 * Identity rests on stringID alone: Equals compares only that field, and GetHashCode uses it.
 */
using System;

namespace com.lordazo.DRAROLOR.CES.Components {
	public struct StringsComponent {
		/// <summary>
		/// Property-name keys exist for six of the fields; nameRG and stringShopDescription have
		/// none.
		/// </summary>
		public const string PROP_STRING_ID = "stringID";
		public const string PROP_STRING_NAME = "stringName";
		public const string PROP_ICON_NAME = "iconName";
		public const string PROP_STRING_DESCRIPTION = "stringDescription";
		public const string PROP_STRING_CLASS = "stringClass";
		public const string PROP_STRING_FRACTION = "stringFraction";

		public string stringID;
		public string stringName;
		public string nameRG;
		public string iconName;
		public string stringDescription;
		public string stringShopDescription;
		public string stringClass;
		public string stringFraction;

		public override bool Equals(object obj) {
			if (obj == null || GetType() != obj.GetType()) {
				return false;
			}
			StringsComponent type = (StringsComponent)obj;
			if (type.stringID != stringID) {
				return false;
			}
			return true;
		}

		public static bool operator ==(StringsComponent c1,
		                               StringsComponent c2) {
			return c1.Equals(c2);
		}
		
		public static bool operator !=(StringsComponent c1,
		                               StringsComponent c2) {
			return !c1.Equals(c2);
		}

		public override int GetHashCode() {
			// Null and empty ids both hash to 0 even though Equals treats them as different, which
			// still keeps equal values on equal hashes.
			return string.IsNullOrEmpty(stringID) ? 0 : stringID.GetHashCode();
		}
		
		public override string ToString() {
			return "stringID: " + stringID;
		}
	}
}
