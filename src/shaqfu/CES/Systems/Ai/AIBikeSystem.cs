/*
 * Runs bikes that cross the zone along z lines. A bike stays hidden until a line is free, spawns
 * at one side, rides until it is off camera, waits, and respawns on a random line from the other
 * side. Its state lives in AIBikeComponent.currentState. Dead has no handler, so a dead bike stops
 * being processed. activeBikes is shared by every bike in this system and maps each occupied line
 * to its entity. It caps how many bikes ride at once and keeps two bikes off one line. SpawnOnLine
 * reserves lines; death, a line change or deactivation releases them.
 */
using System;
using System.Collections.Generic;

using com.lordazo.DRAROLOR.CES;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Utils;
using com.lordazo.DRAROLOR.Utils.Collections;

using UnityEngine;

using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.CES.Components.Ai;
using com.lordazo.shaqfu.CES.Components.Mods;

namespace com.lordazo.shaqfu.CES.Systems.Ai
{
    public class AIBikeSystem : AIActorSystem
    {
		/// <summary>
		/// A bike must spend this many seconds in Move after each spawn before the off-camera check
		/// may retire it.
		/// </summary>
		public const float MIN_MOVE_TIME = 3f;
		
        protected EventedList<AIBikeComponent> aiBikeComponents;

        protected EventedList<GameObjectComponent> goComponents;
        protected EventedList<MoverComponent> moverComponents;
        protected EventedList<ZoneSpawnComponent> zoneSpawnComponents;
        protected EventedList<ZoneComponent> zoneComponents;
        protected EventedList<AttackCollisionComponent> attackCollisionComponents;
        protected EventedList<ActorComponent> actorComponents;
        protected EventedList<AttackComponent> attackComponents;
        protected EventedList<ModComponent> cModComponents;

        /// <summary>
        /// Maps line index to entity index. Dictionary.Add in SpawnOnLine throws if the line is
        /// already present, so a line must be released before it is reused.
        /// </summary>
        protected Dictionary<int, int> activeBikes;

        public AIBikeSystem()
            : base(typeof(AIComponent), typeof(AIBikeComponent))
        {
            activeBikes = new Dictionary<int, int>();
        }

        protected override void Begin()
        {
            base.Begin();
            aiBikeComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AIBikeComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            moverComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MoverComponent>();
            zoneSpawnComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ZoneSpawnComponent>();
            zoneComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ZoneComponent>();
            attackCollisionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();
            actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
            attackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>();
            cModComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
        }

        public override void ProcessEntity(int entityIndex)
        {
            switch (aiBikeComponents[entityIndex].currentState)
            {
                case AIBikeState.None:
                    RunPreSpawn(entityIndex);
                    break;
                case AIBikeState.Spawn:
                    RunSpawn(entityIndex);
                    break;
                case AIBikeState.Move:
                    RunMove(entityIndex);
                    break;
                case AIBikeState.WaitChangeLine:
                    ChangeLine(entityIndex);
                    break;
            }
        }


        private void UpdateMoveTimer(int entityIndex)
        {
            AIBikeComponent coreComponent = aiBikeComponents[entityIndex];
            coreComponent.MoveTime += UnityEngine.Time.deltaTime;
            aiBikeComponents.SetElement(entityIndex, coreComponent);
        }

        private void RunMove(int entityIndex)
        {
			// A dead bike switches to Dead, which ProcessEntity has no case for, and gives its
			// line back.
			if(actorComponents[entityIndex].IsDead) {
				SetState(entityIndex, AIBikeState.Dead);
				if(activeBikes.ContainsKey(aiBikeComponents[entityIndex].CurrentLineIndex))
					activeBikes.Remove(aiBikeComponents[entityIndex].CurrentLineIndex);
				return;
			}
            UpdateMoveTimer(entityIndex);
			if(aiBikeComponents[entityIndex].MoveTime < MIN_MOVE_TIME) return;
			
            // check for invisible to deactivate
            if (!GridHelper.IsInvisibleToCamera(goComponents[entityIndex].transform.position, LAYER_CHANGE_GAP))
                return;

            // The bike is hidden but keeps its line reserved in activeBikes until ChangeLine
            // releases it after rotateDelay.
            goComponents[entityIndex].gameObject.SetActive(false);
			
			// reset mods since mover will stil be going
			ModComponent mc = cModComponents[entityIndex];
			mc.Clear();
			cModComponents.SetElement(entityIndex, mc);
						
            // SetState sets CurrentDelay only when rotateDelay is above 0; otherwise the delay
            // keeps its current value.
            SetState(entityIndex, AIBikeState.WaitChangeLine, aiBikeComponents[entityIndex].rotateDelay);
        }

        private void ChangeLine(int entityIndex)
        {
            AIBikeComponent aiBikeComponent = aiBikeComponents[entityIndex];
            // Counts down by frame time and switches on the first frame where the remaining delay
            // is no longer above deltaTime. Example: 0.5 s at 0.25 s per frame drops to 0.25, then
            // switches on the second frame.
            if (aiBikeComponent.CurrentDelay > Time.deltaTime)
            {
                aiBikeComponent.CurrentDelay -= Time.deltaTime;
                aiBikeComponents.SetElement(entityIndex, aiBikeComponent);
                return;
            }

            aiBikeComponent.CurrentDelay = 0f;
            switch (aiBikeComponent.currentSide)
            {
                case AIBikeSide.Left:
                    aiBikeComponent.currentSide = AIBikeSide.Right;
                    break;
                case AIBikeSide.Right:
                    aiBikeComponent.currentSide = AIBikeSide.Left;
                    break;
            }
            // The old line is released before SpawnOnLine draws a new one, so the bike may land on
            // the same line again.
            activeBikes.Remove(aiBikeComponent.CurrentLineIndex);
            aiBikeComponents.SetElement(entityIndex, aiBikeComponent);
            SpawnOnLine(entityIndex);
            SetState(entityIndex, AIBikeState.Move);
        }

        /// <summary>
        /// Returns Left when the bike is left of the player's last x, and Right otherwise,
        /// including when the x values are equal.
        /// </summary>
        private AIBikeSide GetSpawnSide(int entityIndex)
        {
            float playerX = ZoneManager.Instance.LastPlayerX;
            return goComponents[entityIndex].transform.position.x < playerX ? AIBikeSide.Left : AIBikeSide.Right;
        }

        /// <summary>
        /// On the first frame it hides the bike, disables its mover, and moves it to Spawn with a
        /// side chosen from where it stands relative to the player.
        /// </summary>
        private void RunPreSpawn(int entityIndex)
        {
            goComponents[entityIndex].gameObject.SetActive(false);
            AIBikeComponent aiBikeComponent = aiBikeComponents[entityIndex];
            aiBikeComponent.currentState = AIBikeState.Spawn;
            aiBikeComponent.currentSide = GetSpawnSide(entityIndex);
            aiBikeComponents.SetElement(entityIndex, aiBikeComponent);

            MoverComponent moverComponent = moverComponents[entityIndex];
            moverComponent.IsDisabled = true;
            moverComponents.SetElement(entityIndex, moverComponent);
        }

        /// <summary>
        /// The int overload of UnityEngine.Random.Range excludes maxLines, so draws run from 0 to
        /// maxLines - 1, and occupied lines are drawn again.
        /// </summary>
        private int GetRandomLine(int maxLines)
        {
            while (true)
            {
                int random = UnityEngine.Random.Range(0, maxLines);
                if (activeBikes.ContainsKey(random))
                    continue;
                return random;
            }
        }

        /// <summary>
        /// Places the bike on a line of the current zone. It faces yaw 0 when entering from the
        /// left and yaw 180 from the right. It then reserves the line, restarts MoveTime, applies
        /// the "selfMods" group, and re-arms the attack so targets hit on an earlier pass can be
        /// hit again.
        /// </summary>
        private void SpawnOnLine(int entityIndex, int lineIndex = -1, float delay = -1f)
        {
            // The zone's spawn and zone components are looked up by LastZoneId, not by the bike's
            // own index.
            ZoneSpawnComponent zoneSpawnComponent = zoneSpawnComponents[ZoneManager.Instance.LastZoneId];
            int totalLines = zoneSpawnComponent.zCount;
            if (lineIndex < 0)
            {
                lineIndex = GetRandomLine(totalLines);
            }
            float spawnZ = GridHelper.GetLineCenter(lineIndex, totalLines, zoneSpawnComponent.zMin, zoneSpawnComponent.zMax);
            Vector3 spawnLocation = GridHelper.GenerateRandomSpawnPosition(
                                                aiBikeComponents[entityIndex].currentSide == AIBikeSide.Left,
                                                zoneSpawnComponent.zMin, zoneSpawnComponent.zMax,
                                                zoneComponents[ZoneManager.Instance.LastZoneId].spawnY,
                                                aiBikeComponents[entityIndex].spawnOffset
                                              );
            // The random position's z is replaced with the line center so the bike rides exactly
            // on the chosen line.
            spawnLocation.z = spawnZ;
            float rotateY = 0;
            if (aiBikeComponents[entityIndex].currentSide == AIBikeSide.Right)
                rotateY = 180;

            Vector3 spawnRotation = goComponents[entityIndex].transform.rotation.eulerAngles;
            // Only the y angle is replaced; the x and z rotation are kept.
            spawnRotation = new Vector3(spawnRotation.x, rotateY, spawnRotation.z);
            GameObjectComponent gameObjectComponent = goComponents[entityIndex];

            gameObjectComponent.gameObject.SetActive(true);
            gameObjectComponent.transform.position = spawnLocation;
            gameObjectComponent.transform.rotation = Quaternion.Euler(spawnRotation);
            goComponents.SetElement(entityIndex, gameObjectComponent);

            activeBikes.Add(lineIndex, entityIndex);
            AIBikeComponent aiBikeComponent = aiBikeComponents[entityIndex];
            aiBikeComponent.CurrentLineIndex = lineIndex;
			aiBikeComponent.MoveTime = 0f;
            aiBikeComponents.SetElement(entityIndex, aiBikeComponent);

            ModHelper.ApplyModGroup(entityWorld, entityIndex, "selfMods", -1);

            AttackCollisionComponent attackCollisionComponent = attackCollisionComponents[entityIndex];
            attackCollisionComponent.IsEnabled = true;
            attackCollisionComponents.SetElement(entityIndex, attackCollisionComponent);
            AttackComponent attackComponent = attackComponents[entityIndex];
            attackComponent.ClearAffectedTargets();
            attackComponents.SetElement(entityIndex, attackComponent);
        }

        private void RunSpawn(int entityIndex)
        {
            int activeCount = activeBikes.Count;
            // activeBikes.Count is shared by all bikes, while maxActive is read per bike. With
            // maxActive 2 and two bikes riding, this bike stays in Spawn and retries each frame.
            if (activeCount >= aiBikeComponents[entityIndex].maxActive)
                return;

            SpawnOnLine(entityIndex);
            SetState(entityIndex, AIBikeState.Move);

        }

        private void SetState(int entityIndex, AIBikeState state, float waitDelay = -1f)
        {
            AIBikeComponent aiBikeComponent = aiBikeComponents[entityIndex];
            aiBikeComponent.currentState = state;
            if (waitDelay > 0)
                aiBikeComponent.CurrentDelay = waitDelay;
            aiBikeComponents.SetElement(entityIndex, aiBikeComponent);
        }

        /// <summary>
        /// Frees the bike's line if it holds one, clears IsBusy, resets the component and hides the
        /// object, so a reused entity starts from the state Reset leaves.
        /// </summary>
        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);
            AIBikeComponent bikeComponent = aiBikeComponents[entityIndex];
            if (activeBikes.ContainsKey(bikeComponent.CurrentLineIndex))
                activeBikes.Remove(bikeComponent.CurrentLineIndex);
            bikeComponent.IsBusy = false;
            bikeComponent.Reset();
            aiBikeComponents.SetElement(entityIndex, bikeComponent);
            GameObjectComponent goComponent = goComponents[entityIndex];
            goComponent.gameObject.SetActive(false);
            goComponents.SetElement(entityIndex, goComponent);
        }


        // ON EACH FRAME
        public override void ProcessEntities(int entitiesCount)
        {
			if(!CanFindPlayer()) return;
			if(ZoneManager.Instance.IsCutsceneActive != null) {
			   if((bool)ZoneManager.Instance.IsCutsceneActive) return;
		   	}
            if (CachedEntities != null)
                for (int i = 0; i < CachedEntities.Count; i++)
                {
                    int entityIndex_0 = CachedEntities[i];

                    if (!entityWorld.IsEntityActive(entityIndex_0))
                        continue;

                    ProcessEntity(entityIndex_0);
                }
        }
    }
}
