using UnityEngine;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.System;

namespace com.lordazo.DRAROLOR.CES.Components
{
	/// <summary>
	/// The scene object of an entity with the Unity components that systems use, looked up once
	/// when the component is made. AutoActivate tells the world to switch the object on when the
	/// entity is shown.
	/// </summary>
	public struct GameObjectComponent
	{
		public GameObject gameObject;
		public Transform transform;
		public Animator animator;
		public Rigidbody rigidBody;
		public Collider collider;
		public ParticleSystem[] particleSystems;
		public AnimatorProxyBehaviour animatorProxyBehaviour;
		public ProxyBehaviour proxyBehaivour;

		public bool AutoActivate { get; set; }

		public GameObjectComponent(GameObject go)
			: this()
		{
			Init(go);
			AutoActivate = true;
		}

		/// <summary>
		/// Makes go the entity's object and looks its components up again.
		/// </summary>
		public void Init(GameObject go)
		{
			gameObject = go;
			transform = go.transform;
			animator = go.GetComponent<Animator>();
			rigidBody = go.GetComponent<Rigidbody>();
			collider = go.GetComponent<Collider>();
			particleSystems = go.GetComponentsInChildren<ParticleSystem>();
			animatorProxyBehaviour = go.GetComponent<AnimatorProxyBehaviour>();
			proxyBehaivour = go.GetComponent<ProxyBehaviour>();
		}

		/// <summary>
		/// Removes every live particle of the object's particle systems.
		/// </summary>
		public void KillAllParticles()
		{
			if (particleSystems == null)
			{
				return;
			}

			for (int i = 0; i < particleSystems.Length; i++)
			{
				if (particleSystems[i] != null)
				{
					particleSystems[i].Clear();
				}
			}
		}
	}
}
