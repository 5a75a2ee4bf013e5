/*
 * Steers entities that carry an active "WalkTo" modifier toward the target point stored in that
 * modifier, writing a horizontal MoveDirection into their character controller each frame. Begin
 * caches the component lists. ProcessEntity reads the target and a scale value from the modifier,
 * may route through the next NavMesh corner, and clamps the direction to length one. When the
 * entity gets within a tenth of the scale value of the target, or the modifier shows up among the
 * finished ones, movement is zeroed and the entity is placed on the ground at the target.
 */
using System;
using UnityEngine;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.DRAROLOR.CES;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Model;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Utils;

namespace com.lordazo.shaqfu.CES.Systems
{
	public class WalkToSystem : ActiveSystem
	{
		protected EventedList<SpecialMoveComponent> specialMoveComponents = null;
		protected EventedList<ModComponent> modComponents = null;
		protected EventedList<ModInventoryComponent> modInventoryComponents = null;
		protected EventedList<GameObjectComponent> goComponents = null;
		protected EventedList<ShaqCharacterControllerComponent> charComponents = null;

		/// <summary>
		/// Requires CustomModComponent and ModComponent on the entity; the other constructor
		/// accepts any set of required types.
		/// </summary>
		public WalkToSystem ()
			: base(typeof(CustomModComponent), typeof(ModComponent))
		{
		}

		public WalkToSystem (params Type[] types) : base(types)
		{	
		}

		protected override void Begin ()
		{
			base.Begin ();

			specialMoveComponents = entityWorld.ComponentsManager.GetComponentsMapByType<SpecialMoveComponent> ();
			modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent> ();
			modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent> ();
			goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent> ();
			charComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent> ();
		}

		public override void ProcessEntity (int entityIndex)
		{
			int index = modComponents [entityIndex].IsActiveAndGetIndex ("WalkTo");
			if (index >= 0) {
				Vector3 currentPosition = goComponents[entityIndex].transform.position;
				IMod mod = modComponents [entityIndex].CurrentModifiers.InnerList [index].mod;
				Vector3 positionToMove = modComponents [entityIndex].CurrentModifiers.InnerList [index].VectorCopy;
				ShaqCharacterControllerComponent shaqCharacter = charComponents[entityIndex];
				Vector3 distance = positionToMove - currentPosition;
				distance.y = 0.0f;
				// The modifier's float value scales both the arrival radius and the steering
				// vector; NaN, zero or negative values fall back to 1.
				float divergence = modComponents[entityIndex].CurrentModifiers[index].FloatValueCopy;
				if(float.IsNaN (divergence) || divergence <= 0.0f)
				{
					divergence = 1.0f;
				}
				// Compares squared lengths, so with divergence 1 the entity stops within 0.1 units
				// of the target and with divergence 5 within 0.5 units.
				if(distance.sqrMagnitude <  0.01f * divergence * divergence)
				{
					modComponents [entityIndex].RemoveModifier ("WalkTo", true);
					shaqCharacter.MoveDirection = Vector3.zero;
					charComponents.SetElement(entityIndex, shaqCharacter);
					Vector3 finishPos = PhysicsUtils.GetGroundPosition(entityIndex, positionToMove, 10.0f, 1.0f, -1);
					if (null != goComponents[entityIndex].rigidBody)
					{
						goComponents[entityIndex].rigidBody.position = finishPos;
					}
					else
					{
						goComponents[entityIndex].transform.position = finishPos;
					}
				}
				else
				{
					shaqCharacter.MoveDirection = (positionToMove - currentPosition) / divergence;
					if(!mod.GetConfigValue().Contains("NoNavMesh"))
					{
						// Path and Corners are shared buffers on SlotManager. Corner 0 of a
						// NavMesh path is its start point, so corner 1 is the next waypoint; if no
						// path is found the straight-line direction is kept.
						if (UnityEngine.AI.NavMesh.CalculatePath(currentPosition, positionToMove, UnityEngine.AI.NavMesh.AllAreas, SlotManager.Instance.Path))
						{
							if(SlotManager.Instance.Path.GetCornersNonAlloc(SlotManager.Instance.Corners)>1)
							{
								shaqCharacter.MoveDirection = (SlotManager.Instance.Corners [1] - currentPosition) / divergence;
							}
						}
					}
					shaqCharacter.MoveDirection.y = 0.0f;
					// Lengths above 1 are normalized: a target 3 units away with divergence 1
					// gives (3,0,0) and then (1,0,0), while one 0.5 units away keeps 0.5, which
					// slows the final approach.
					if (shaqCharacter.MoveDirection.sqrMagnitude > 1.0f)
					{
						shaqCharacter.MoveDirection = shaqCharacter.MoveDirection.normalized;
					}
					shaqCharacter.MoveDirection.y = 0.0f;
					charComponents.SetElement(entityIndex, shaqCharacter);
				}
				return;
			}
			// Reached only when WalkTo is not active; if it is listed as finished, the entity is
			// stopped and placed on the ground at that modifier's target.
			index = modComponents [entityIndex].IsFinishedAndGetIndex ("WalkTo");
			if (index >= 0) {
				ShaqCharacterControllerComponent shaqCharacter = charComponents[entityIndex];
				shaqCharacter.MoveDirection = Vector3.zero;
				charComponents.SetElement(entityIndex, shaqCharacter);
				Vector3 positionToMove = modComponents [entityIndex].FinishedModifiers.InnerList [index].VectorCopy;
				Vector3 finishPos = PhysicsUtils.GetGroundPosition(entityIndex, positionToMove, 10.0f, 1.0f, -1);
				if (null != goComponents[entityIndex].rigidBody)
				{
					goComponents[entityIndex].rigidBody.position = finishPos;
				}
				else
				{
					goComponents[entityIndex].transform.position = finishPos;
				}
			}
		}
	}
}
