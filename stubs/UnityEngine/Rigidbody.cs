// Stand-in for UnityEngine.Rigidbody, Joint and FixedJoint (Unity engine API). Non-kinematic bodies move by their velocity
// and gravity each physics step and are pushed out of solid colliders (along a box's own axes); a FixedJoint pins its body.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        bool m_Sleeping;
        internal Vector3? m_MoveTarget;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; if (value != Vector3.zero) m_Sleeping = false; }
        }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void MovePosition(Vector3 position) { m_MoveTarget = position; m_Sleeping = false; }
        public void Sleep() { m_Sleeping = true; m_Velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { m_Sleeping = false; }
        public bool IsSleeping() { return m_Sleeping; }

        internal bool Sleeping { get { return m_Sleeping; } }

        internal override void EngineAttached() { Physics.s_Bodies.Add(this); }

        internal void SetVelocityRaw(Vector3 v) { m_Velocity = v; }
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
        public Vector3 connectedAnchor { get; set; }
        public bool autoConfigureConnectedAnchor { get; set; } = true;

        internal override void EngineAttached() { Physics.s_Joints.Add(this); }

        /// <summary>Pins the connected body: its connectedAnchor point sits on this body's anchor point.</summary>
        internal void Apply()
        {
            Rigidbody other = connectedBody;
            if (other == null || !m_GameObject.activeInHierarchy) return;
            Vector3 worldAnchor = transform.TransformPoint(anchor);
            Vector3 otherAnchor = autoConfigureConnectedAnchor ? Vector3.zero : connectedAnchor;
            other.transform.position = worldAnchor - other.transform.rotation * Vector3.Scale(other.transform.lossyScale, otherAnchor);
            other.SetVelocityRaw(Vector3.zero);
        }
    }

    public class FixedJoint : Joint
    {
    }
}
