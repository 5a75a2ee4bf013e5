/*
 * Holds an entity's prefab name. Equality, hashing and ToString all use prefabName alone, so two
 * components are equal exactly when their names match, and a null name hashes to 0. ApplyDefault
 * leaves the component unchanged.
 */
using System;
using UnityEngine;

namespace com.lordazo.DRAROLOR.CES.Components {
	public struct PrefabComponent : IDefaultValueComponent {
		/// <summary>
		/// String keys for the properties. PROP_RANDOM_PREFABS has no matching field in this
		/// struct.
		/// </summary>
		public const string PROP_PREFAB_NAME = "prefabName";
		public const string PROP_RANDOM_PREFABS = "randomPrefabs";
		
		public string prefabName;

		public bool IsDirty { get; set; }


		public override bool Equals(object obj) {
			if (obj == null || GetType() != obj.GetType()) {
				return false;
			}
			PrefabComponent type = (PrefabComponent)obj;
			if (type.prefabName != prefabName) {
				return false;
			}
			return true;
		}

		public static bool operator ==(PrefabComponent c1,
		                          PrefabComponent c2) {
			return c1.Equals(c2);
		}
		
		public static bool operator !=(PrefabComponent c1,
		                          PrefabComponent c2) {
			return !c1.Equals(c2);
		}
		
		public override int GetHashCode() {
			return prefabName == null ? 0 : prefabName.GetHashCode();
		}
		
		public override string ToString() {
			return "prefabName: " + prefabName;
		}

		public void ApplyDefault(int entityIndex = -1) {

		}
	}
}
