/*
 * Stores a rigidbody's velocity, angular velocity and sleep and kinematic flags, plus the animator
 * speed.
 */
using com.lordazo.DRAROLOR.CES.Components;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components
{
	public struct PauseComponent : IResetableComponent, IDefaultValueComponent
	{
        public bool alwaysKinamatic;

        public Vector3 RigidbodyVelocity { get; set; }
        public Vector3 RigidbodyAngularVelocity { get; set; }
        public bool RigidbodyIsSleeping { get; set; }
        public bool RigidbodyIsKinematic { get; set; }
        public float AnimatorSpeed { get; set; }

        /// <summary>
        /// The default and reset hooks restore only AnimatorSpeed to 1. The rigidbody values keep
        /// whatever they last held.
        /// </summary>
        public void ApplyDefault(int entityIndex = -1)
        {
            Reset();
        }
        
        public void Reset()
        {
            AnimatorSpeed = 1f;
        }
	}
}
