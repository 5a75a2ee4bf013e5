/*
 * Helpers that read and change entity modifier state through the entity world's per-type component
 * lists. The query methods test named modifiers on a ModComponent, as active or waiting, to decide
 * whether movement, attacks or damage are blocked, and they read damage multipliers from active
 * mods. The write methods fetch a component by entity index, add or remove modifiers, and store it
 * back with SetElement. ModInventoryComponent builds named groups of BaseMod objects from
 * parameter groups, and ApplyMods, ApplyModGroup, ApplyTargetModGroup and RemoveModGroup look
 * those groups up by name. The extension classes store and read a mod's string and string-list
 * parameters by key, both while groups are parsed and while default mods are built.
 */
using System.Collections.Generic;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Structs;
using com.lordazo.shaqfu.Utils;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components.Mods
{
	public class ModHelper
	{
		/// <summary>
		/// Movement is blocked while BlockMove, Stun, Knockdown or Knockdown2 is active, or while
		/// Shake is active unless ignoreShake is set. Mods that are only waiting do not count here,
		/// unlike in IsIgnoreDamage.
		/// </summary>
		public static bool IsMoveBlocked(ModComponent modComponent, bool ignoreShake = false)
		{
			bool flag = (modComponent.IsActive("BlockMove") || 
				modComponent.IsActive("Stun") || 
				modComponent.IsActive("Knockdown") ||
				modComponent.IsActive("Knockdown2") || 
				((!ignoreShake) && modComponent.IsActive("Shake")));
			return flag;
		}

		/// <summary>
		/// Reads GlobalBlockMove from the current player's mods only. It returns false when there
		/// is no player, meaning PlayerIndex is negative.
		/// </summary>
		public static bool IsGlobalMoveBlocked(DRAROLOR.CES.Core.EntityWorld ew)
		{
			return CheckPlayerMod(ew, "GlobalBlockMove");
		}

        /// <summary>
        /// Same check as IsGlobalMoveBlocked, made for GlobalTurnOffAI on the current player.
        /// </summary>
        public static bool IsGlobalTurnOffAI(DRAROLOR.CES.Core.EntityWorld ew)
        {
            return CheckPlayerMod(ew, "GlobalTurnOffAI");
        }

        /// <summary>
        /// A null or empty ignoreMods takes the first branch. Otherwise names are matched exactly
        /// and case-sensitively with Array.IndexOf. For example, with ignoreMods {"Stun"}, and Stun
        /// the only active mod, the result is false.
        /// </summary>
        public static bool IsAttackBlocked(ModComponent modComponent, string[] ignoreMods = null)
		{
			// Knockdown2 is checked by type rather than by name, with or without an ignore list.
			if (ignoreMods == null || ignoreMods.Length <= 0) {
				bool flag = (
					modComponent.IsActive("Attack") || 
					modComponent.IsActive("Knockdown") || 
					modComponent.IsActive("Stun") || 		
					modComponent.IsActive("Shake") || 
					modComponent.IsActiveByType("RandomTaunt") ||
					modComponent.IsActiveByType("Knockdown2") ||
					modComponent.IsActive("BlockAttack"));
				return (bool)flag;
			}

			// Only Attack, Stun, Knockdown and Shake can be ignored. RandomTaunt, Knockdown2 and
			// BlockAttack always block.
			bool attack = modComponent.IsActive("Attack") && System.Array.IndexOf(ignoreMods, "Attack") < 0;
			bool stun = modComponent.IsActive("Stun") && System.Array.IndexOf(ignoreMods, "Stun") < 0;
			bool knockdown = modComponent.IsActive("Knockdown") && System.Array.IndexOf(ignoreMods, "Knockdown") < 0;
			bool shake = modComponent.IsActive("Shake") && System.Array.IndexOf(ignoreMods, "Shake") < 0;

			return attack || stun || knockdown || shake ||modComponent.IsActiveByType("RandomTaunt") || 
				modComponent.IsActiveByType("Knockdown2") || modComponent.IsActive("BlockAttack");
		}

		/// <summary>
		/// Counts mods that are active or still waiting, so damage is also ignored just before
		/// IgnoreDamage or a knockdown starts. Each pass flag cancels one part. For example, with
		/// Knockdown waiting and passKnockdown false the result is true, and with passKnockdown
		/// true it depends only on IgnoreDamage.
		/// </summary>
		public static bool IsIgnoreDamage(ModComponent modComponent, bool passIgnoreDamage = false, bool passKnockdown = false)
		{
			bool ignoreVulnerable 	= ((modComponent.IsActive("IgnoreDamage") || modComponent.IsWaiting("IgnoreDamage")) && !passIgnoreDamage);
			bool ignoreKnockdown 	= ((modComponent.IsActive("Knockdown") || 
				modComponent.IsActive("Knockdown2") || 
				modComponent.IsWaiting("Knockdown") || 
				modComponent.IsWaiting("Knockdown2")) && !passKnockdown);
			bool flag = (ignoreKnockdown ||
				ignoreVulnerable);
			return flag;
		}

		public static float GetDamageMultiplierTarget(ModComponent modComponent)	// damage against target
		{
			float mult = 1f;
			// An uncreated component has no modifier list to search, so the neutral multiplier 1
			// is returned.
			if (!modComponent.isCreated)
				return mult;

			// A negative index means no active DamageMul. The result then stays 1, and otherwise
			// it is that mod's configured float.
			int i = modComponent.IsActiveAndGetIndex("DamageMul");
			if (i >= 0)
				mult = modComponent.CurrentModifiers.InnerList[i].mod.GetConfigFloatValue();
			return mult;
		}

        /// <summary>
        /// Same lookup as GetDamageMultiplierTarget, made for DamageMulOwn, which is the mod that
        /// CreateOrUpdateDamageMulMod adds and grows.
        /// </summary>
        public static float GetDamageMultiplierOwn(ModComponent modComponent)
        {
            float mult = 1f;
            if (!modComponent.isCreated)
                return mult;

            int i = modComponent.IsActiveAndGetIndex("DamageMulOwn");
            if (i >= 0)
                mult = modComponent.CurrentModifiers.InnerList[i].mod.GetConfigFloatValue();
            return mult;
        }

        public static int GetCurrentPlayerIndex(DRAROLOR.CES.Core.EntityWorld entityWorld)
		{
			return entityWorld.PlayerIndex;
		}

		public static bool IsPlayerIndex(DRAROLOR.CES.Core.EntityWorld entityWorld, int index)
		{
			return GetCurrentPlayerIndex(entityWorld) == index;
		}

		public static bool CheckPlayerMods(DRAROLOR.CES.Core.EntityWorld entityWorld, string[] modsToCheck)
		{
			EventedList<ModComponent> modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
			// Indexes by the current player index as it stands. PlayerIndex must be valid here,
			// and an empty modsToCheck gives false.
			ModComponent modComponent = modComponents[GetCurrentPlayerIndex(entityWorld)];
			for (int i = 0; i < modsToCheck.Length; i++)
			{
				if (modComponent.IsActive(modsToCheck[i]))
				{
					return true;
				}
			}
			return false;
		}
		
		public static bool CheckPlayerMod(DRAROLOR.CES.Core.EntityWorld entityWorld, string modName)
		{
			EventedList<ModComponent> modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            int playerIndex = GetCurrentPlayerIndex(entityWorld);
            // No current player, so no mod can be active.
            if (playerIndex < 0)
                return false;
            return modComponents[playerIndex].IsActive(modName);
		}

        /// <summary>
        /// The first call adds a DamageMulOwn mod. Each later call, while that mod is active, adds
        /// delta to its FloatValueCopy instead of adding a second mod.
        /// </summary>
        public static void CreateOrUpdateDamageMulMod(DRAROLOR.CES.Core.EntityWorld entityWorld, int entityIndex, float startFrom = 3f, float delta = 1f)
        {
            EventedList<ModComponent> modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();

            ModComponent modComponent = modComponents[entityIndex];
            int mod_index = modComponent.IsActiveAndGetIndex("DamageMulOwn");
            if (mod_index < 0)
            {
                // The constructor arguments are name, time, value, modType and floatValue, in that
                // order, as in SetupParamGroups. The mod therefore lasts 50000 time units and
                // starts with floatValue startFrom, which is 3 by default.
                BaseMod dmgMod = new BaseMod("DamageMulOwn", 50000, null, null, startFrom);
                modComponent.AddModifier(dmgMod);
                // The changed component is stored back so the list holds the new modifier.
                modComponents.SetElement(entityIndex, modComponent);
                return;
            }

            // The stored element is read into a local copy. The increment below changes that
            // local value, so it is written back afterwards.
            ModStruct ms = modComponent.CurrentModifiers.InnerList[mod_index];
            ms.FloatValueCopy += delta;
            modComponent.CurrentModifiers.InnerList[mod_index] = ms;
            modComponents.SetElement(entityIndex, modComponent);
        }

        /// <summary>
        /// Builds the BlockMove mod that IsMoveBlocked checks, lasting time and carrying an
        /// optional value string.
        /// </summary>
        public static IMod CreateDefaultBlockMod(float time, string value = null)
		{
			IMod modBlockMove = new BaseMod("BlockMove", time, value);
			return modBlockMove;
		}
		
		/// <summary>
		/// Builds a Death mod of type Finisher lasting 4, with chance 1. Its removeMods list holds
		/// only Attack. addMana is added only when addDeathMana is set.
		/// </summary>
		public static IMod CreateDefaultDeathMod(bool addDeathMana = false)
		{
			BaseMod modDeath = new BaseMod("Death", 4f, null, "Finisher")
			{
				MecanimInt = new Dictionary<string, int> { { "FinisherGroup", 0 }, { "FinisherIndex", 3 } }
			};
			modDeath.AddStringValue("mecanimStartTrigger", "Finisher");
			// Raw strings are split on ';', so here removeMods becomes a one-entry list.
			modDeath.AddStringListFromRawString("removeMods", "Attack");
			if (addDeathMana)
				modDeath.AddDictFloatKvpFromRawString("addMana", "deathMana=10");
			modDeath.Chance = 1f;
			return modDeath;
		}

		public static IMod CreateShaqDefaultDeathMod()
		{
			// Like CreateDefaultDeathMod, but it lasts 3.5 and uses FinisherIndex 0. The
			// ';'-separated strings below become lists: removeMods holds Attack, Stun and Shake,
			// and soundTriggers has two entries. It also blocks the Finisher type.
			BaseMod modDeath = new BaseMod("Death", 3.5f, null, "Finisher")
			{
				MecanimInt = new Dictionary<string, int> { { "FinisherGroup", 0 }, { "FinisherIndex", 0 } }
			};
			modDeath.AddStringValue("mecanimStartTrigger", "Finisher");
			modDeath.AddStringListFromRawString("removeMods", "Attack;Stun;Shake");
			modDeath.AddStringListFromRawString("soundTriggers", "ShaqDeath;ShaqDeathVO");
			modDeath.AddStringListFromRawString("blockingTypes", "Finisher");
			modDeath.Chance = 1f;
			return modDeath;
		}

		public static void DropArmed(DRAROLOR.CES.Core.EntityWorld entityWorld, int entityIndex, bool dontDrop = false)
		{
			EventedList<BattleSpawnComponent>   battleSpawnComponents   = entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent>();
			EventedList<DRAROLOR.CES.Components.GameObjectComponent>   gameObjectComponents  = entityWorld.ComponentsManager.GetComponentsMapByType<DRAROLOR.CES.Components.GameObjectComponent>();
			EventedList<ShaqCharacterControllerComponent> characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
			EventedList<ModComponent>           modComponents            = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
			// An Armed animator value of zero or below means nothing is held, and the method does
			// nothing.
			if (gameObjectComponents[entityIndex].animator.GetInteger("Armed") <= 0)
				return;

			// The drop event name is read before Armed is reset below. If the order were reversed
			// it would always be built from 0.
			if (!dontDrop)
			{
				BattleSpawnComponent bsc = battleSpawnComponents[entityIndex];
				// For example, with Armed at 2 the queued spawn event is "drop2".
				bsc.AddEvent("drop" + gameObjectComponents[entityIndex].animator.GetInteger("Armed"));
				battleSpawnComponents.SetElement(entityIndex, bsc);
			}

			// Even with dontDrop set, the entity is disarmed: the animator value is cleared, the
			// Armed mod is removed and dodging is enabled again. Each changed component is written
			// back.
			gameObjectComponents[entityIndex].animator.SetInteger("Armed", 0);

			ModComponent mc = modComponents[entityIndex];
			mc.RemoveModifier("Armed", true);
			modComponents.SetElement(entityIndex, mc);
			ShaqCharacterControllerComponent ccc = characterControllerComponents[entityIndex];
			ccc.DisableDodge = false;
			characterControllerComponents.SetElement(entityIndex, ccc);
		}

		/// <summary>
		/// Adds only those mods of the owner's group whose names appear in mods, a ';'-separated
		/// list, to the ModComponent of entityIndex. For example, mods "Stun;Shake" against a group
		/// holding Stun and Knockdown adds only Stun.
		/// </summary>
		public static void ApplyMods(DRAROLOR.CES.Core.EntityWorld entityWorld, int entityIndex, string mods, string modGroup, int ownerIndex = -1)
		{
			if (string.IsNullOrEmpty(mods))
				return;

			EventedList<ModInventoryComponent> modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
			EventedList<ModComponent> modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
			
			// A negative ownerIndex means the entity's own inventory supplies the group.
			if (ownerIndex < 0)
				ownerIndex = entityIndex;
			// A missing, null or empty group ends the call before any component is changed.
			if (!modInventoryComponents[ownerIndex].HasGroup(modGroup))
				return;
			
			IMod[] invmods = modInventoryComponents[ownerIndex].GetGroup(modGroup);
			string[] modNames = mods.Split(';');

			ModComponent ownerModComponent = modComponents[entityIndex];
			for (int i = 0; i < invmods.Length; i++)
			{
				if (System.Array.IndexOf(modNames, invmods[i].Name) < 0)
					continue;
				// Unlike ApplyModGroup, this uses AddModifier, with no position or other extra
				// arguments.
				ownerModComponent.AddModifier(invmods[i]);
			}
			// All additions are stored with one write-back after the loop.
			modComponents.SetElement(entityIndex, ownerModComponent);
		}

		/// <summary>
		/// Adds every mod of the owner's group to entityIndex with AddModifierAuto. It returns
		/// early on an empty group name or a missing group.
		/// </summary>
		public static void ApplyModGroup(DRAROLOR.CES.Core.EntityWorld entityWorld, int entityIndex, string modGroup, int ownerIndex = -1)
		{
			if (string.IsNullOrEmpty(modGroup))
				return;

			EventedList<ModInventoryComponent> modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
			EventedList<ModComponent> modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
			EventedList<DRAROLOR.CES.Components.GameObjectComponent> gameObjectComponents = entityWorld.ComponentsManager.GetComponentsMapByType<DRAROLOR.CES.Components.GameObjectComponent>();

			if (ownerIndex < 0)
				ownerIndex = entityIndex;
			if (!modInventoryComponents[ownerIndex].HasGroup(modGroup))
				return;

			ModComponent ownerModComponent = modComponents[entityIndex];
			foreach (IMod mod in modInventoryComponents[ownerIndex].GetGroup(modGroup))
			{
				Vector3 pos = new Vector3();
				// A MoveTo target lies in front of the owner, at a distance equal to the mod's
				// configured float. For example, an owner at the origin facing +z with value 2
				// gives (0,0,2), which is then passed through PhysicsUtils.GetGroundPosition.
				if (mod.Name == "MoveTo")
				{
					pos = PhysicsUtils.GetGroundPosition(entityIndex, gameObjectComponents[ownerIndex].transform.position + gameObjectComponents[ownerIndex].transform.forward * mod.GetConfigFloatValue());
				}
				// Mods other than MoveTo receive the zero vector as their position.
				ownerModComponent.AddModifierAuto(mod, 0f, null, pos);
			}
			modComponents.SetElement(entityIndex, ownerModComponent);
		}

        /// <summary>
        /// Each mod in the owner's group picks its own target entity, so one group can affect
        /// several entities.
        /// </summary>
        public static void ApplyTargetModGroup(DRAROLOR.CES.Core.EntityWorld entityWorld, int ownerIndex, string modGroup)
        {
            if (string.IsNullOrEmpty(modGroup))
                return;

            EventedList<ModInventoryComponent> modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            EventedList<ModComponent> modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            EventedList<DRAROLOR.CES.Components.GameObjectComponent> gameObjectComponents = entityWorld.ComponentsManager.GetComponentsMapByType<DRAROLOR.CES.Components.GameObjectComponent>();

            if (!modInventoryComponents[ownerIndex].HasGroup(modGroup))
                return;

            foreach (IMod mod in modInventoryComponents[ownerIndex].GetGroup(modGroup))
            {
                // An empty or missing lookupName targets the current player. Any other name is
                // resolved with GetIndex, and a negative result skips that mod.
                int entityIndex = (string.IsNullOrEmpty(mod.GetLookupName()))? entityWorld.PlayerIndex : entityWorld.GetIndex(mod.GetLookupName());
                if (entityIndex < 0) continue;

                ModComponent ownerModComponent = modComponents[entityIndex];
                Vector3 pos = new Vector3();
                if (mod.Name == "MoveTo")
                {
                    pos = PhysicsUtils.GetGroundPosition(entityIndex, gameObjectComponents[ownerIndex].transform.position + gameObjectComponents[ownerIndex].transform.forward * mod.GetConfigFloatValue());
                }
                ownerModComponent.AddModifierAuto(mod, 0f, null, pos);
                // The component is read and written back inside the loop, so two mods aimed at the
                // same entity both land and the second does not overwrite the first.
                modComponents.SetElement(entityIndex, ownerModComponent);
            }
        }
        
        /// <summary>
        /// Removes from the entity every modifier whose name appears in its own inventory group. It
        /// does nothing for an empty group name or a missing group.
        /// </summary>
        public static void RemoveModGroup(DRAROLOR.CES.Core.EntityWorld entityWorld, int entityIndex, string modGroup)
		{
			if (string.IsNullOrEmpty(modGroup))
				return;

			EventedList<ModInventoryComponent> modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
			EventedList<ModComponent> modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
			
			if (!modInventoryComponents[entityIndex].HasGroup(modGroup))
				return;
			
			ModComponent modComponent = modComponents[entityIndex];
			IMod[] invMods = modInventoryComponents[entityIndex].GetGroup(modGroup);
			for (int i = 0; i < invMods.Length; i++)
			{
				modComponent.RemoveModifier(invMods[i].Name, true);
			}
			modComponents.SetElement(entityIndex, modComponent);
		}

		/// <summary>
		/// Adds each given mod to the entity with AddModifierAuto's default arguments and writes
		/// the component back once. A null or empty array changes nothing.
		/// </summary>
		public static void ApplyModList(DRAROLOR.CES.Core.EntityWorld entityWorld, int entityIndex, IMod[] mods)
		{
			if (mods == null || mods.Length <= 0)
				return;
			
			EventedList<ModComponent> modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
			ModComponent modComponent = modComponents[entityIndex];
			for (int i = 0; i < mods.Length; i++)
			{
				modComponent.AddModifierAuto(mods[i]);
			}
			modComponents.SetElement(entityIndex, modComponent);
		}
	}

	/// <summary>
	/// Per-entity store of named mod groups, filled once from configuration by SetupParamGroups.
	/// Because it is a struct, the changes made by SetupParamGroups stay on the instance it is
	/// called on.
	/// </summary>
	public struct ModInventoryComponent : DRAROLOR.CES.Components.IParamGroupComponent
	{
		/// <summary>
		/// Maps a group name to its mods in configuration order. It is null until SetupParamGroups
		/// runs.
		/// </summary>
		public Dictionary<string, IMod[]> groupDictionary;
		/// <summary>
		/// Raw name-to-value pairs of the group named "sounds". They are not parsed into mods.
		/// </summary>
		public Dictionary<string, string> soundsDictionaryConfig;

		/// <summary>
		/// Returns false for an unset dictionary, an unknown name, or a group that is null or
		/// empty. Callers can then use GetGroup's array without further checks.
		/// </summary>
		public bool HasGroup(string groupName)
		{
			if (groupDictionary == null)
				return false;
			if (!groupDictionary.ContainsKey(groupName))
				return false;
			if (groupDictionary[groupName] == null || groupDictionary[groupName].Length <= 0)
				return false;
			return true;
		}
		
		/// <summary>
		/// Returns null when the dictionary is unset or the name is unknown. An existing empty
		/// array is returned as it is.
		/// </summary>
		public IMod[] GetGroup(string groupName)
		{
			if (groupDictionary == null)
				return null;
			if (!groupDictionary.ContainsKey(groupName))
				return null;
			return groupDictionary[groupName];
		}

		/// <summary>
		/// Each parameter group becomes one BaseMod built from its name/value pairs, except the
		/// group named "sounds". Mods are collected per group name and then turned into arrays.
		/// </summary>
		public void SetupParamGroups(DRAROLOR.CES.Model.ParametersGroupSL[] paramGroups)
		{
			Dictionary<string, List<IMod>> dict = new Dictionary<string, List<IMod>>();
			foreach (DRAROLOR.CES.Model.ParametersGroupSL paramGroup in paramGroups)
			{
				// get params to dict
				Dictionary<string, string> valuesDict = new Dictionary<string, string>();
				// A group with null parameters yields an empty value dictionary.
				if (paramGroup.parameters != null)
				foreach (DRAROLOR.CES.Model.ParameterValueSL value in paramGroup.parameters)
				{
					if (valuesDict.ContainsKey(value.name))
					{
						string message = "Duplicate mod param: " + value.name + ", value: " + value.GetString;
						if (valuesDict.ContainsKey("name"))
						{
							message = message + ", ModName: " + valuesDict["name"];
						}
					}
					// Dictionary.Add throws when a name repeats, so each parameter name may appear
					// only once within a group.
					valuesDict.Add(value.name, value.GetString);
				}
				// try to read as mod
				string groupName = paramGroup.name;
				// The name match is exact and case-sensitive. If several groups are named
				// "sounds", the last one assigned is kept.
				if ("sounds" == groupName)
				{
					soundsDictionaryConfig = valuesDict;
				}
				else
				{
					string value;
					// value is optional and stays null when absent. The "name" parameter, by
					// contrast, is required: without it the indexer below throws.
					valuesDict.TryGetValue("value", out value);
					// time and floatValue default to 0 and are parsed with the invariant culture,
					// so "0.5" reads as 0.5 under any locale.
					BaseMod mod = new BaseMod(valuesDict["name"], 
						valuesDict.ContainsKey("time") ? float.Parse(valuesDict["time"], System.Globalization.CultureInfo.InvariantCulture) : 0f, 
						value, 
						valuesDict.ContainsKey("modType") ? valuesDict["modType"] : null, 
						valuesDict.ContainsKey("floatValue") ? float.Parse(valuesDict["floatValue"], System.Globalization.CultureInfo.InvariantCulture) : 0f, 
						valuesDict.ContainsKey("rotateTarget") ? valuesDict["rotateTarget"] : null);
					if (valuesDict.ContainsKey("mecanimInt"))
					{
						mod.MecanimInt = new Dictionary<string, int>();
						// The format is ';'-separated key=value pairs with integer values. For
						// example, "FinisherGroup=0;FinisherIndex=3" yields two entries.
						string[] mInt = valuesDict["mecanimInt"].Split(';');
						foreach (string str in mInt)
						{
							string[] pair = str.Split('=');
							mod.MecanimInt.Add(pair[0], int.Parse(pair[1]));
						}
					}
					// Each of these copies a key only when it is present, so absent parameters
					// leave the mod without that entry.
					mod.AddStringValueFromDict("mecanimBool", valuesDict);
					mod.AddStringValueFromDict("mecanimStartTrigger", valuesDict);
					mod.AddStringValueFromDict("mecanimEndTrigger", valuesDict);
					mod.AddStringValueFromDict("cameraStartTrigger", valuesDict);
					mod.AddStringValueFromDict("cameraEndTrigger", valuesDict);
					mod.AddStringValueFromDict("cameraBool", valuesDict);
					mod.AddStringValueFromDict("alert", valuesDict);
					mod.AddStringValueFromDict("hudBool", valuesDict);
					mod.AddStringValueFromDict("hudStartTrigger", valuesDict);
					mod.AddStringValueFromDict("hudEndTrigger", valuesDict);
					mod.AddStringValueFromDict("cooldownGroup", valuesDict);
					mod.AddDictFloatKvpFromDict("setTimeMods", valuesDict);
					mod.AddDictFloatKvpFromDict("mecanimFloat", valuesDict);
					mod.AddDictFloatKvpFromDict("setMana", valuesDict);
					mod.AddDictFloatKvpFromDict("addMana", valuesDict);
					mod.AddFloatValueFromDict("damage", valuesDict);
					mod.AddFloatValueFromDict("energy", valuesDict);
					mod.AddFloatValueFromDict("cooldownMin", valuesDict);
					mod.AddFloatValueFromDict("cooldownMax", valuesDict);
					if (valuesDict.ContainsKey("cameraInt"))
					{
						mod.CameraInt = new Dictionary<string, int>();
						string[] cInt = valuesDict["cameraInt"].Split(';');
						foreach (string str in cInt)
						{
							string[] pair = str.Split('=');
							mod.CameraInt.Add(pair[0], int.Parse(pair[1]));
						}
					}
					if (valuesDict.ContainsKey("addResists"))
					{
						mod.AddResists = new Dictionary<string, float>();
						// The format is the same as mecanimInt but with invariant float values.
						// For example, "x=0.5;y=2" yields x→0.5 and y→2.
						string[] aResists = valuesDict["addResists"].Split(';');
						foreach (string str in aResists)
						{
							string[] pair = str.Split('=');
							mod.AddResists.Add(pair[0], float.Parse(pair[1], System.Globalization.CultureInfo.InvariantCulture));
						}
					}
					if (valuesDict.ContainsKey("changeCheckResists"))
					{
						mod.ChangeCheckResists = new Dictionary<string, float>();
						string[] aResists = valuesDict["changeCheckResists"].Split(';');
						foreach (string str in aResists)
						{
							string[] pair = str.Split('=');
							mod.ChangeCheckResists.Add(pair[0], float.Parse(pair[1], System.Globalization.CultureInfo.InvariantCulture));
						}
					}
					// When chance is absent, the mod keeps whatever Chance BaseMod starts with.
					if (valuesDict.ContainsKey("chance"))
                    {
						mod.Chance = float.Parse(valuesDict["chance"], System.Globalization.CultureInfo.InvariantCulture);
					}
					// Each list parameter is ';'-separated and appended to any list already under
					// that key.
					mod.AddStringListFromDict("removeMods", valuesDict);
					mod.AddStringListFromDict("dependMods", valuesDict);
					mod.AddStringListFromDict("blockingTypes", valuesDict);
					mod.AddStringListFromDict("removeTypes", valuesDict);
					mod.AddStringListFromDict("targetNames", valuesDict);
					mod.AddStringListFromDict("soundTriggers", valuesDict);

					mod.AddStringValueFromDict("attack", valuesDict);
					mod.AddStringValueFromDict("selfRotation", valuesDict);
					mod.AddStringValueFromDict("spawnEvent", valuesDict);
					mod.AddStringValueFromDict("acceptRotation", valuesDict);
					mod.AddStringValueFromDict("statsAPI", valuesDict);

					mod.AddBoolValueFromDict("blockAll", valuesDict);
					mod.AddBoolValueFromDict("isInteractive", valuesDict);
					mod.AddBoolValueFromDict("isContinuous", valuesDict);
					mod.AddBoolValueFromDict("isUnique", valuesDict);
					mod.AddBoolValueFromDict("updateSound", valuesDict);
					mod.AddBoolValueFromDict("removeAfter", valuesDict);
					mod.AddBoolValueFromDict("cameraAutoFocus", valuesDict);
					mod.AddBoolValueFromDict("preventLootGeneration", valuesDict);
					mod.AddBoolValueFromDict("preventDeathEvent", valuesDict);
					mod.AddBoolValueFromDict("isGlobalManaPool", valuesDict);
					
					// startTimer is parsed as an invariant float, while startAfter is stored as
					// raw text.
					if (valuesDict.ContainsKey("startTimer"))
					{
						mod.StartTimer = float.Parse(valuesDict["startTimer"], System.Globalization.CultureInfo.InvariantCulture);
					}
					if (valuesDict.ContainsKey("startAfter"))
					{
						mod.StartAfter = valuesDict["startAfter"];
					}
					mod.AddStringValueFromDict("lookupName", valuesDict);
					
					// add to dict
					if (!dict.ContainsKey(groupName))
					{
						dict.Add(groupName, new List<IMod>());
					}
					dict[groupName].Add(mod);
					// Only mod groups clear their value dictionary. The "sounds" dictionary stays
					// referenced by soundsDictionaryConfig.
					valuesDict.Clear();
				}
			}
			// The dictionary is replaced, not merged, so groups from an earlier call are dropped.
			groupDictionary = new Dictionary<string, IMod[]>();
			foreach (KeyValuePair<string, List<IMod>> pair in dict)
			{
				groupDictionary.Add(pair.Key, pair.Value.ToArray());
			}
		}
	}

	public static class ModStringListExtentions
	{
		/// <summary>
		/// A null or empty raw string adds nothing. Otherwise the parts are appended, so "A;B"
		/// followed by "C" gives [A, B, C]. Empty parts such as those in "A;;B" are kept as empty
		/// strings.
		/// </summary>
		public static void AddStringListFromRawString(this IMod value, string paramName, string paramValue)
		{
			if (string.IsNullOrEmpty(paramValue))
				return;
			if (value.StringListValues == null)
			{
				value.StringListValues = new Dictionary<string, List<string>>();
			}
			string[] valueParams = paramValue.Split(';');
			if (!value.StringListValues.ContainsKey(paramName))
			{
				value.StringListValues.Add(paramName, new List<string>());
			}
			value.StringListValues[paramName].AddRange(valueParams);
		}

		/// <summary>
		/// A missing key leaves the mod unchanged.
		/// </summary>
		public static void AddStringListFromDict(this IMod value, string paramName, Dictionary<string, string> dict)
		{
			if (!dict.ContainsKey(paramName))
				return;
			AddStringListFromRawString(value, paramName, dict[paramName]);
		}

		/// <summary>
		/// Returns null when there is no dictionary, no key, or an empty list. Callers therefore
		/// need only a null check before using the list.
		/// </summary>
		public static List<string> GetStringListValue(this IMod value, string paramName)
		{
			if (value.StringListValues == null)
				return null;
			if (!value.StringListValues.ContainsKey(paramName))
				return null;
			if (value.StringListValues[paramName].Count <= 0)
				return null;
			return value.StringListValues[paramName];
		}
		
		public static List<string> GetRemoveMods(this IMod value)
		{
			return value.GetStringListValue("removeMods");
		}
		
		public static List<string> GetRemoveTypes(this IMod value)
		{
			return value.GetStringListValue("removeTypes");
		}
		
		public static List<string> GetBlockingTypes(this IMod value)
		{
			return value.GetStringListValue("blockingTypes");
		}
		
		public static List<string> GetDependMods(this IMod value)
		{
			return value.GetStringListValue("dependMods");
		}
		
		public static List<string> GetTargetNames(this IMod value)
		{
			return value.GetStringListValue("targetNames");
		}

		public static List<string> GetSoundTriggers(this IMod value)
		{
			return value.GetStringListValue("soundTriggers");
		}
	}

    public static class ModStringValueExtentions
    {
        /// <summary>
        /// The dictionary is created on first use. Setting a key again overwrites it, so the last
        /// value wins.
        /// </summary>
        public static void AddStringValue(this IMod value, string paramName, string paramValue)
        {
            if (value.StringValues == null)
            {
                value.StringValues = new Dictionary<string, string>();
            }
            if (!value.StringValues.ContainsKey(paramName))
            {
                value.StringValues.Add(paramName, paramValue);
            }
            else
            {
                value.StringValues[paramName] = paramValue;
            }
        }

        /// <summary>
        /// A key that is present is copied even when its value is an empty string.
        /// </summary>
        public static void AddStringValueFromDict(this IMod value, string paramName, Dictionary<string, string> dict)
        {
            if (!dict.ContainsKey(paramName))
                return;
            value.AddStringValue(paramName, dict[paramName]);
        }

        /// <summary>
        /// Returns null when the dictionary is unset or the key is absent.
        /// </summary>
        public static string GetStringValue(this IMod value, string paramName)
        {
            if (value.StringValues == null)
                return null;
            if (!value.StringValues.ContainsKey(paramName))
                return null;
            return value.StringValues[paramName];
        }

        public static string GetMecanimStartTrigger(this IMod value)
        {
            return value.GetStringValue("mecanimStartTrigger");
        }

        public static string GetCameraStartTrigger(this IMod value)
        {
            return value.GetStringValue("cameraStartTrigger");
        }

        public static string GetCameraEndTrigger(this IMod value)
        {
            return value.GetStringValue("cameraEndTrigger");
        }

        public static string GetHudEndTrigger(this IMod value)
        {
            return value.GetStringValue("hudEndTrigger");
        }

        public static string GetHudStartTrigger(this IMod value)
        {
            return value.GetStringValue("hudStartTrigger");
        }

        public static string GetHudBool(this IMod value)
        {
            return value.GetStringValue("hudBool");
        }

        /// <summary>
        /// A null or empty result makes ApplyTargetModGroup target the current player.
        /// </summary>
        public static string GetLookupName(this IMod value)
        {
            return value.GetStringValue("lookupName");
        }

        public static string GetAttackName(this IMod value)
        {
            return value.GetStringValue("attack");
        }

        public static string GetSelfRotation(this IMod value)
        {
            return value.GetStringValue("selfRotation");
        }

        public static string GetMecanimBool(this IMod value)
        {
            return value.GetStringValue("mecanimBool");
        }

        public static string GetCameraBool(this IMod value)
        {
            return value.GetStringValue("cameraBool");
        }

        public static string GetMecanimEndTrigger(this IMod value)
        {
            return value.GetStringValue("mecanimEndTrigger");
        }

        public static string GetAlert(this IMod value)
        {
            return value.GetStringValue("alert");
        }

        public static string GetSpawnEvent(this IMod value)
        {
            return value.GetStringValue("spawnEvent");
        }

        public static string GetAcceptRotation(this IMod value)
        {
            return value.GetStringValue("acceptRotation");
        }

        public static string GetCooldownGroup(this IMod value)
        {
            return value.GetStringValue("cooldownGroup");
        }

        public static string GetStatsAPI(this IMod value)
        {
            return value.GetStringValue("statsAPI");
        }
    }
}
