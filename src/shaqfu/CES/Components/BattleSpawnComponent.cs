using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.shaqfu.CES.Structs;
using com.lordazo.shaqfu.Utils.Collections;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Spawns entities on battle events. Every parameter group is one SpawnObject; the group name
	/// is the event that spawns it ("" spawns once on activation), and "atTarget" = true files it
	/// under the events raised at a target (AddEventAtTarget). Events raised this frame are
	/// queued in Events / EventsAtTarget and cleared by the system after the frame.
	/// </summary>
	public struct BattleSpawnComponent : IDefaultValueComponent, IParamGroupComponent
	{
		public float GlobalDeltaX;

		public Dictionary<string, SpawnObject[]> SpawnObjects;
		public Dictionary<string, SpawnObject[]> SpawnObjectsAtTarget;
		public List<SpawnObject> ActiveSpawnObjects;

		public ReuseList<string> Events;
		public ReuseList<SimpleKeyValue<string, int>> EventsAtTarget;
		public ReuseList<SimpleKeyValue<string, int>> DestroyDict;

		public bool IsCreated { get; set; }
		public bool IsDirty { get; set; }
		public bool AutoDeactivate { get; set; }
		public int ParentIndex { get; set; }

		public void SetupParamGroups(ParametersGroupSL[] paramGroups)
		{
			Dictionary<string, List<SpawnObject>> spawns = new Dictionary<string, List<SpawnObject>>();
			Dictionary<string, List<SpawnObject>> spawnsAtTarget = new Dictionary<string, List<SpawnObject>>();

			for (int i = 0; i < paramGroups.Length; i++)
			{
				ParametersGroupSL group = paramGroups[i];
				SpawnObject spawn = new SpawnObject();
				bool atTarget = false;

				if (group.parameters != null)
				{
					foreach (ParameterValueSL param in group.parameters)
					{
						switch (param.name)
						{
							case "entityName":
								string[] names = param.values != null ? param.values : param.GetString.Split(';');
								if (names.Length >= 2) spawn.EntitySequence = new SequenceList<string>(names);
								else spawn.EntityName = names[0];
								break;
							case "eventDestroy": spawn.EventDestroy = param.GetString; break;
							case "socketName": spawn.socketName = param.GetString; break;
							case "socketParent": spawn.socketParent = param.GetString; break;
							case "selfRotation": spawn.selfRotation = param.GetString; break;
							case "setLookupName": spawn.setLookupName = param.GetString; break;
							case "aimLookup": spawn.aimLookup = param.GetString; break;
							case "modGroup": spawn.modGroup = param.GetString; break;
							case "parentModGroup": spawn.parentModGroup = param.GetString; break;
							case "chance": spawn.Chance = param.GetFloat; break;
							case "startTimer": spawn.StartTimer = param.GetFloat; break;
							case "dx": spawn.Dx = param.GetFloat; break;
							case "dy": spawn.Dy = param.GetFloat; break;
							case "dz": spawn.Dz = param.GetFloat; break;
							case "dyRandom": spawn.DyRandom = param.GetFloat; break;
							case "setParent": spawn.setParent = param.GetBool; break;
							case "copyRotation": spawn.copyRotation = param.GetBool; break;
							case "autoAim": spawn.autoAim = param.GetBool; break;
							case "onGround": spawn.onGround = param.GetBool; break;
							case "autoFlip": spawn.autoFlip = param.GetBool; break;
							case "hide": spawn.hide = param.GetBool; break;
							case "actorShouldNotIncreaseDeadCount": spawn.actorShouldNotIncreaseDeadCount = param.GetBool; break;
							case "atTarget": atTarget = param.GetBool; break;
							case "localXRandom":
							case "localZRandom":
							case "xMin":
							case "xMax":
							case "zMin":
							case "zMax":
								spawn.SetOptionalFloat(param.name, param.GetFloat);
								break;
						}
					}
				}

				string key = group.name ?? string.Empty;
				Dictionary<string, List<SpawnObject>> target = atTarget ? spawnsAtTarget : spawns;
				if (!target.ContainsKey(key)) target[key] = new List<SpawnObject>();
				target[key].Add(spawn);
			}

			SpawnObjects = new Dictionary<string, SpawnObject[]>();
			foreach (KeyValuePair<string, List<SpawnObject>> it in spawns) SpawnObjects[it.Key] = it.Value.ToArray();
			SpawnObjectsAtTarget = new Dictionary<string, SpawnObject[]>();
			foreach (KeyValuePair<string, List<SpawnObject>> it in spawnsAtTarget) SpawnObjectsAtTarget[it.Key] = it.Value.ToArray();
		}

		/// <summary>
		/// Back to the state before the first frame: nothing queued, no parent, the auto spawn due
		/// again. Links in DestroyDict are kept.
		/// </summary>
		public void ApplyDefault(int entityIndex = -1)
		{
			if (SpawnObjects == null) SpawnObjects = new Dictionary<string, SpawnObject[]>();
			if (SpawnObjectsAtTarget == null) SpawnObjectsAtTarget = new Dictionary<string, SpawnObject[]>();
			if (ActiveSpawnObjects == null) ActiveSpawnObjects = new List<SpawnObject>();
			else ActiveSpawnObjects.Clear();
			if (Events == null) Events = new ReuseList<string>(8, 8);
			if (EventsAtTarget == null) EventsAtTarget = new ReuseList<SimpleKeyValue<string, int>>(8, 8);
			if (DestroyDict == null) DestroyDict = new ReuseList<SimpleKeyValue<string, int>>(8, 8);
			ClearEvents();
			IsDirty = false;
			ParentIndex = -1;
			IsCreated = true;
		}

		/// <summary>
		/// Queues an event for this frame. An entity without the component takes no events.
		/// </summary>
		public void AddEvent(string eventName)
		{
			if (!IsCreated) return;
			Events.Add(eventName);
		}

		/// <summary>
		/// Queues an event whose spawns are placed at the target entity.
		/// </summary>
		public void AddEventAtTarget(string eventName, int targetIndex)
		{
			if (!IsCreated) return;
			EventsAtTarget.Add(new SimpleKeyValue<string, int>(eventName, targetIndex));
		}

		public void ClearEvents()
		{
			if (Events != null) Events.ClearIndexes();
			if (EventsAtTarget != null) EventsAtTarget.ClearIndexes();
		}
	}
}
