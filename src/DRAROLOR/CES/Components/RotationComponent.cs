/*
 * Holds a rotation in one of two ways: as stored Euler angles x, y and z, or, once GameObject is
 * set, as that object's local rotation. Rotation and SetRotation read and write whichever of the
 * two is active. dx, dy and dz are rates exposed as RotationPerSecond, and IsRotating is true when
 * any of them is nonzero. Flush copies a Transform's angles into the fields, and ApplyDefault
 * pushes the stored fields onto the GameObject.
 */
using System;
using UnityEngine;

namespace com.lordazo.DRAROLOR.CES.Components {
	public struct RotationComponent : IDefaultValueComponent, IGameObjectComponent {
		public const string PROP_X = "x";
		public const string PROP_Y = "y";
		public const string PROP_Z = "z";
		public const string PROP_DX = "dx";
		public const string PROP_DY = "dy";
		public const string PROP_DZ = "dz";
		public const string PROP_TRANSFORM = "transform";

		public float x;
		public float y;
		public float z;
		public float dx;
		public float dy;
		public float dz;
		private Transform transform;

		public GameObject GameObject {
			get;
			set;
		}

		/// <summary>
		/// Reads eulerAngles, which is the world rotation, while SetRotation, Rotation and
		/// ApplyDefault use localRotation. The two agree only when the parent adds no rotation.
		/// </summary>
		public void Flush(Transform t) {
			x = t.eulerAngles.x;
			y = t.eulerAngles.y;
			z = t.eulerAngles.z;
		}

		/// <summary>
		/// When a GameObject is present, only its transform changes; x, y and z keep their old
		/// values until Flush is called.
		/// </summary>
		public void SetRotation(Quaternion newRotation) {
			if (null != GameObject) {
				GameObject.transform.localRotation = newRotation;
			} else {
				x = newRotation.eulerAngles.x;
				y = newRotation.eulerAngles.y;
				z = newRotation.eulerAngles.z;
			}
		}
		
		public bool IsRotating {
			get {
				return dx != 0 || dy != 0 || dz != 0;
			}
		}
		
		public Vector3 RotationPerSecond {
			get {
				return new Vector3(dx, dy, dz);
			}
		}
		
		public Quaternion Rotation {
			get {
				if (null != GameObject) {
					return GameObject.transform.localRotation;
				} else {
					return Quaternion.Euler(x, y, z);
				}
			}
		}

		/// <summary>
		/// Compares only x, y and z, using exact float equality. The rates and GameObject are
		/// ignored, and GetHashCode uses the same three fields.
		/// </summary>
		public override bool Equals(object obj) {
			if (obj == null || GetType() != obj.GetType()) {
				return false;
			}
			RotationComponent type = (RotationComponent) obj;
			if (type.x != x || type.y != y || type.z != z) {
				return false;
			}
			return true;
		}

		public static bool operator ==(RotationComponent c1,
		                          RotationComponent c2) {
			return c1.Equals(c2);
		}

		public static bool operator !=(RotationComponent c1,
		                          RotationComponent c2) {
			return !c1.Equals(c2);
		}

		public override int GetHashCode() {
			return (x.GetHashCode() + y.GetHashCode() + z.GetHashCode()).GetHashCode();
		}

		public void ApplyDefault(int entityIndex = -1) {
			//Only if there is valid transform
			//Otherwise do not change
			if (null != GameObject) {
				GameObject.transform.localRotation = Quaternion.Euler(x, y, z);
			}
		}

		public override string ToString() {
			return "x: " + x + " y: " + y + " z: " + z;
		}
	}
}
