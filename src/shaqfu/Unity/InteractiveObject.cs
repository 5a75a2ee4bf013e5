using UnityEngine;

namespace com.lordazo.shaqfu.Unity
{
	/// <summary>
	/// Marks a scene object that LevelManager turns into an entity when the level loads: the
	/// entry EntityName of the "loot", "projectile" or (any other type) interactive entity list.
	/// Right-only objects left of the player's start are dropped. An activator is replaced by a
	/// pooled spawn point of PoolCount copies (optionally grounded), spawned near the camera
	/// (CustomActivatorGap overrides the configured distance); an AI attack activator may tweak
	/// the first AI order's delays with "param=value".
	/// </summary>
	public class InteractiveObject : MonoBehaviour
	{
		public string EntityType;
		public string EntityName;
		public bool IsRightOnly;
		public bool IsActivator;
		public bool IsAiAttack;
		public bool IsRotateChild;
		public bool ActivatorOnGround;
		public int PoolCount;
		public float CustomActivatorGap;
		public string AiOrdersInitialTweak;
		public string AiOrdersDelayTweak;
	}
}
