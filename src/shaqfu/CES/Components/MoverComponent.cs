/*
 * Per-entity mover data: configured speed, angle, gravity, rigidbody, target and delay flags, plus
 * runtime velocity, gravity, inverse, disabled and timer properties.
 */
using com.lordazo.DRAROLOR.CES.Components;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components
{
	public struct MoverComponent
	{
		public float speed;
		public float angle;
		public bool useGravity;
		public bool rigidbody;
		public bool toPlayer;
		public float delay;

		public Vector3 Velocity { get; set; }
		public Vector3 Gravity { get; set; }
		public bool IsInverse { get; set; }
		public bool IsDisabled { get; set; }
		public float Timer { get; set; }
	}
}
