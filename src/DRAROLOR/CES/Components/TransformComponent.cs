/*
 * Holds a position in one of two ways: as stored x, y and z, or, once GameObject is set, as that
 * object's world position. Position and SetPosition read and write whichever of the two is active.
 * Flush copies a Transform's position into the fields, and ApplyDefault pushes the fields onto the
 * GameObject, doing nothing when there is none.
 */
using System;
using UnityEngine;

namespace com.lordazo.DRAROLOR.CES.Components {
	public struct TransformComponent : IDefaultValueComponent, IGameObjectComponent {
		public const string PROP_X = "x";
		public const string PROP_Y = "y";
		public const string PROP_Z = "z";
		public const string PROP_TRANSFORM = "transform";

		public float x;
		public float y;
		public float z;

		public GameObject GameObject {
			get;
			set;
		}

		public void Flush(Transform t) {
			x = t.position.x;
			y = t.position.y;
			z = t.position.z;
		}

		/// <summary>
		/// When a GameObject is present, only the transform moves; the fields stay unchanged until
		/// Flush is called, so Equals can disagree with Position.
		/// </summary>
		public void SetPosition(Vector3 newPosition) {
			if (null != GameObject) {
				GameObject.transform.position = newPosition;
			} else {
				x = newPosition.x;
				y = newPosition.y;
				z = newPosition.z;
			}
		}

		public Vector3 Position {
			get {
				if (null != GameObject) {
					return GameObject.transform.position;
				} else {
					return new Vector3(x, y, z);
				}
			}
		}

		/// <summary>
		/// Uses exact float comparison of the stored fields only; GameObject is not compared.
		/// GetHashCode sums the three fields' hashes.
		/// </summary>
		public override bool Equals(object obj) {
			if (obj == null || GetType() != obj.GetType()) {
				return false;
			}
			TransformComponent type = (TransformComponent) obj;
			if (type.x != x || type.y != y || type.z != z) {
				return false;
			}
			return true;
		}

		public static bool operator ==(TransformComponent c1,
		                               TransformComponent c2) {
			return c1.Equals(c2);
		}
		
		public static bool operator !=(TransformComponent c1,
		                               TransformComponent c2) {
			return !c1.Equals(c2);
		}

		public override int GetHashCode() {
			return (x.GetHashCode() + y.GetHashCode() + z.GetHashCode()).GetHashCode();
		}

		public void ApplyDefault(int entityIndex = -1) {
			//Only if there is valid transform
			//Otherwise do not change
			if (null != GameObject) {
				GameObject.transform.position = new Vector3(x, y, z);
			}
		}

		public override string ToString() {
			return "x: " + x + " y: " + y + " z: " + z;
		}
	}
}
