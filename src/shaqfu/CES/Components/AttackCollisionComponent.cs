using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// The collision of an attack entity. collisionType picks how targets are found: "laser"
	/// (ray to the first dependent child), "all" (every live enemy), "target" (the attack's
	/// target), "spawned" (the first child of the spawner); anything else, including empty,
	/// "projectile" and "destroy", collects the trigger contacts of Proxy.
	/// </summary>
	public struct AttackCollisionComponent : IDefaultValueComponent
	{
		public const string TYPE_LASER = "laser";
		public const string TYPE_ALL = "all";
		public const string TYPE_TARGET = "target";
		public const string TYPE_SPAWNED = "spawned";
		public const string TYPE_PROJECTILE = "projectile";

		public CollisionMask Mask;
		public string collisionType;
		public bool notIgnoreSelf;
		public bool disposeAfterCollision;
		public bool dispose;
		public string disposeAfterCollisionWith;
		public string[] targetNames;

		public bool IsEnabled { get; set; }
		public bool IsDirty { get; set; }
		public ProxyBehaviour Proxy { get; set; }
		public int ParentEntityId { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			ParentEntityId = -1;
		}

		public bool IsLaser()
		{
			return collisionType == TYPE_LASER;
		}

		public bool IsAll()
		{
			return collisionType == TYPE_ALL;
		}

		public bool IsTarget()
		{
			return collisionType == TYPE_TARGET;
		}

		public bool IsSpawned()
		{
			return collisionType == TYPE_SPAWNED;
		}

		public bool IsProjectile()
		{
			return collisionType == TYPE_PROJECTILE;
		}

		public bool IsRegular()
		{
			return !IsLaser() && !IsAll() && !IsTarget() && !IsSpawned();
		}
	}
}
