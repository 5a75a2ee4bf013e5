using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Utils.Vectors;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Movement of a fighter. Lower-case fields come from data; maxRootMotionSpeed is "x;y;z",
	/// noRootMotionSpeeds lists "armed:x;y;z" (the speed used instead of root motion while the
	/// animator's Armed has that value) and targetLayers the layers the ground check pushes off.
	/// LockInput/UnlockInput keep the set of inputs a tutorial step has locked.
	/// </summary>
	public struct ShaqCharacterControllerComponent : IDefaultValueComponent, IResetableComponent
	{
		public float maxMoveSpeed;
		public float dy;
		public float radius;
		public float distance;
		public float cancelAngle;
		public float dashSpeed;
		public float dieselDashSpeed;
		public float moveSpeedMultiplier;
		public float forwardDampTime;
		public float gravityMultiplier;
		public float originGroundDistance;
		public float airSpeed;
		public float airControl;
		public float jumpSpeed;
		public float jumpPower;
		public float altitude;
		public float altitudePeriod;
		public float altitudeRange;
		public float flyForce;
		public float flyDamping;
		public float jumpKickPenaltyTime;
		public float jumpPenaltyTime;
		public float contextLabelOffset;
		public int avoidStunLockKickCount;
		public string footstepSound;
		public string jumpSound;
		public string landingSound;
		public string cameraTrigger;
		public string cameraInt;
		public bool isStrafeDefault;
		public string maxRootMotionSpeed;
		public string[] noRootMotionSpeeds;
		public string[] targetLayers;
		public ShaqRootMotionEnum RootMotion;

		public Vector3 MoveDirection;

		public bool IsCreated { get; set; }
		public bool IsGrounded { get; set; }
		public bool LookAtRight { get; set; }
		public bool IsJumpOrder { get; set; }
		public bool DisableDodge { get; set; }
		public string ExpectedInput { get; set; }
		public Vector3 GroundNormal { get; set; }
		public float checkGroundDistance { get; set; }
		public float forwardAmount { get; set; }
		public float turnAmount { get; set; }
		public float StrafeAmount { get; set; }
		public float AltitudeTimer { get; set; }
		public Transform Shadow { get; set; }
		public ShaqMoveTypeEnum MoveType { get; set; }
		public Vector3 MaxRootMotionSpeed { get; set; }
		public int TargetLayerMask { get; set; }
		public ShaqRootMotionEnum DefaultRootMotion { get; set; }
		public Dictionary<int, Vector3> NoRootMotionSpeedDict { get; set; }
		public HashSet<string> LockedInputs { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			MaxRootMotionSpeed = string.IsNullOrEmpty(maxRootMotionSpeed) ? Vector3.zero : VectorUtils.ParseStrToVec3(maxRootMotionSpeed);
			TargetLayerMask = (targetLayers != null && targetLayers.Length > 0) ? LayerMask.GetMask(targetLayers) : Physics.DefaultRaycastLayers;
			if (NoRootMotionSpeedDict == null)
			{
				NoRootMotionSpeedDict = new Dictionary<int, Vector3>();
				if (noRootMotionSpeeds != null)
				{
					foreach (string entry in noRootMotionSpeeds)
					{
						string[] data = entry.Split(':');
						if (data.Length < 2) continue;
						NoRootMotionSpeedDict[int.Parse(data[0])] = VectorUtils.ParseStrToVec3(data[1]);
					}
				}
			}
			if (LockedInputs == null) LockedInputs = new HashSet<string>();
			// A new fighter faces right, into the level; spawns and placements that face otherwise set it after.
			LookAtRight = true;
			DefaultRootMotion = RootMotion;
			GroundNormal = Vector3.up;
			checkGroundDistance = originGroundDistance;
			IsCreated = true;
		}

		/// <summary>
		/// Clears the movement state of a reused fighter and gives back its own root motion mode.
		/// </summary>
		public void Reset()
		{
			MoveDirection = Vector3.zero;
			IsGrounded = false;
			IsJumpOrder = false;
			DisableDodge = false;
			ExpectedInput = null;
			GroundNormal = Vector3.up;
			checkGroundDistance = originGroundDistance;
			forwardAmount = 0f;
			turnAmount = 0f;
			StrafeAmount = 0f;
			AltitudeTimer = 0f;
			RootMotion = DefaultRootMotion;
			if (LockedInputs != null) LockedInputs.Clear();
		}

		/// <summary>
		/// The speed to move with instead of root motion for this Armed value; zero when none is
		/// set.
		/// </summary>
		public Vector3 GetNoRootMotionSpeed(int armed)
		{
			Vector3 speed;
			if (NoRootMotionSpeedDict != null && NoRootMotionSpeedDict.TryGetValue(armed, out speed))
			{
				return speed;
			}
			return Vector3.zero;
		}

		public bool IsInputAllowed(string action)
		{
			return LockedInputs == null || !LockedInputs.Contains(action);
		}

		public void LockInput(string action)
		{
			if (LockedInputs == null) LockedInputs = new HashSet<string>();
			LockedInputs.Add(action);
		}

		public void UnlockInput(string action)
		{
			if (LockedInputs == null) return;
			LockedInputs.Remove(action);
		}
	}
}
