using System.Collections.Generic;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// One spawn of a BattleSpawnComponent: what entity (EntityName, or the next of
	/// EntitySequence), where (a socket, or the Dx/Dy/Dz offset from the parent with the optional
	/// random ranges and clamps), when (StartTimer) and how it is linked. A class, so queued copies
	/// made with ShallowCopy keep their own timers.
	/// </summary>
	public class SpawnObject
	{
		public string EntityName;
		public SequenceList<string> EntitySequence;
		public string EventDestroy;
		public string socketName;
		public string socketParent;
		public Transform socketTransform;
		public string selfRotation;
		public string setLookupName;
		public string aimLookup;
		public string modGroup;
		public string parentModGroup;

		public float Chance = 1f;
		public float StartTimer;
		public float Dx;
		public float Dy;
		public float Dz;
		public float DyRandom;
		public int ParentEntityIndex = -1;

		public bool setParent;
		public bool copyRotation;
		public bool autoAim;
		public bool onGround;
		public bool autoFlip;
		public bool hide;
		public bool actorShouldNotIncreaseDeadCount;

		public Dictionary<string, float> OptionalFloats;

		public bool HasOptionalFloat(string key)
		{
			return OptionalFloats != null && OptionalFloats.ContainsKey(key);
		}

		public float GetOptionalFloat(string key)
		{
			return OptionalFloats[key];
		}

		public void SetOptionalFloat(string key, float value)
		{
			if (OptionalFloats == null) OptionalFloats = new Dictionary<string, float>();
			OptionalFloats[key] = value;
		}

		public SpawnObject ShallowCopy()
		{
			return (SpawnObject) MemberwiseClone();
		}
	}
}
