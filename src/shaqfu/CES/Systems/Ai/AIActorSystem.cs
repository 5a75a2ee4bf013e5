/*
 * Runs the per-entity AI decisions for battle enemies: facing, wandering, slot and camera-bound
 * movement, and choosing and issuing attack orders. It works by reading and writing components by
 * entity index in an entity-component world. Begin must run first in each frame: it fetches the
 * component lists, takes a snapshot of the player's knockdown state and the global AI switch, and
 * ages the unique order groups that DoAction adds and GetSpecialActions checks. ProcessEntities
 * does nothing here, so all behaviour comes from callers of the helper methods. Each helper reads
 * a component into a local, changes it, and writes it back with SetElement.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.System;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Ai;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.CES.Structs;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Utils.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

namespace com.lordazo.shaqfu.CES.Systems.Ai
{
    public class AIActorSystem : EntitySystem
    {
        /// <summary>
        /// Dead zone in world x for RotateToPlayer. Facing only flips once the player is more than
        /// 0.1 units on the other side, so an entity almost straight above or below the player
        /// keeps its facing.
        /// </summary>
        public const float ROTATE_GAP = 0.1f;
        /// <summary>
        /// Arrival radius for slot and point moves. Ground-plane offsets are divided by 0.15, so a
        /// squared length of 1 or less means within 0.15 units. For example, an offset of (0.1, 0,
        /// 0.1) scales to (0.667, 0, 0.667), whose squared length is 0.89, so it counts as arrived.
        /// </summary>
        public const float SLOWDOWN_RADIUS = 0.15f;
        /// <summary>
        /// Viewport x margin used by InCameraBounds. An entity between 0.05 and 0.95 of the screen
        /// width goes to the active enemy layer, and otherwise to the inactive one.
        /// </summary>
        public const float LAYER_CHANGE_GAP = 0.05f;

        //generic
        protected EventedList<HealthComponent> healthComponents;
        /// <summary>
        /// These lists are indexed by entity index and fetched from the world in Begin, so they
        /// stay null until Begin has run once.
        /// </summary>
        protected EventedList<ShaqCharacterControllerComponent> characterComponents;
        protected EventedList<RaycastComponent> raycastComponents;
        protected EventedList<AIBattleHelperComponent> aiHelperComponents;
        protected EventedList<BattleComponent> battleComponents;
        protected EventedList<ModComponent> modComponents;
        protected EventedList<BattleStatsComponent> battleStatsComponents;
        protected EventedList<ActorComponent> actorComponents;
        protected EventedList<ResourceGenerationComponent> resourceGenerationComponents;
        protected EventedList<ZoneComponent> zoneComponents;
        protected EventedList<GameObjectComponent> gameObjectComponents;

        //cache
        protected Camera battleCamera;

        //state
        protected bool playerIsInKnockdown;
        /// <summary>
        /// True only while the player's Knockdown modifier reports as finished. UpdateTimers uses
        /// it to push every attack timer back to its knockdown delay.
        /// </summary>
        protected bool playerWasInKnockdown;
        /// <summary>
        /// Snapshot of the world-wide AI switch, taken per Begin and read by CanAttack.
        /// UpdateTimers asks ModHelper again instead of using this field.
        /// </summary>
        protected bool globalTurnOffAi;
        /// <summary>
        /// Entries pair a group name with its remaining seconds. DoAction appends one per issued
        /// action that has a group. Begin subtracts frame time and removes spent entries. The same
        /// name can appear in several entries at once.
        /// </summary>
        protected ReuseList<SimpleKeyValue<string, float>> uniqueOrderGroups = new ReuseList<SimpleKeyValue<string, float>>(64, 64);

        //const
        private float colliderArea;

        /// <summary>
        /// Forwards the given component types to the base EntitySystem constructor.
        /// </summary>
        public AIActorSystem(params Type[] types) : base(types)
        {
        }

        /// <summary>
        /// Passes AIComponent as the only type to the base constructor.
        /// </summary>
        public AIActorSystem() : base(typeof(AIComponent))
        {
        }

        /// <summary>
        /// Linear scan over all entries. It returns true at the first entry with a matching name
        /// and time left. It returns false if there is no match, or if every match has reached zero
        /// but Begin has not removed it yet.
        /// </summary>
        protected bool IsUniqueGroupActive(string name)
        {
            for(int a = 0; a < uniqueOrderGroups.Total; a++)
            {
                if(uniqueOrderGroups[a].Key == name)
                {
                    if (uniqueOrderGroups[a].Value > 0) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Frame setup that must precede the per-entity helpers. Both player knockdown flags are
        /// sampled once here, so every entity processed in this frame sees the same player state.
        /// </summary>
        protected override void Begin()
        {
            base.Begin();

            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
            characterComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            raycastComponents = entityWorld.ComponentsManager.GetComponentsMapByType<RaycastComponent>();
            aiHelperComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AIBattleHelperComponent>();
            battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            resourceGenerationComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ResourceGenerationComponent>();
            zoneComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ZoneComponent>();
            gameObjectComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();

            // The main camera is cached only while the field is still null, and later used by
            // InCameraBounds.
            if (null == battleCamera) battleCamera = Camera.main;
            int playerIndex = entityWorld.PlayerIndex;
            playerIsInKnockdown = modComponents[playerIndex].IsActive("Knockdown");
            playerWasInKnockdown = modComponents[playerIndex].IsFinishedAndGetIndex("Knockdown") >= 0;

            battleStatsComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleStatsComponent>();
            actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();

            globalTurnOffAi = ModHelper.IsGlobalTurnOffAI(entityWorld);

            // Loaded lazily, so the config lookup happens once as soon as it yields a non-zero
            // value.
            if (colliderArea == 0)
            {
                colliderArea = ShaqFuGame.Instance.GetConfigFloat("colliderArea");
            }

            // Walks backwards so RemoveIndexAt does not shift entries still to be visited. For
            // example, an entry with 0.02 s left in a 0.033 s frame drops to -0.013 and is
            // removed.
            for (int a = uniqueOrderGroups.Total - 1; a >= 0; a--)
            {
                uniqueOrderGroups.InnerList[a].Value -= Time.deltaTime;
                if (uniqueOrderGroups.InnerList[a].Value <= 0) uniqueOrderGroups.RemoveIndexAt(a);
            }
        }

        /// <summary>
        /// Intentionally empty here; entities are driven only through the public and protected
        /// helpers.
        /// </summary>
        public override void ProcessEntities(int entitiesCount)
        {
        }

        /// <summary>
        /// Kills an entity that has fallen more than 50 units below the spawn height of the last
        /// zone. With spawnY 2, an entity at y -49 gives an offset of -51 and dies, while y -48
        /// gives exactly -50 and survives because the test is strict. The check is skipped while
        /// the last zone id is negative.
        /// </summary>
        protected void CheckGroundAndKill(int entityIndex)
        {
            if (ZoneManager.Instance.LastZoneId < 0) return;
            float zoneY = zoneComponents[ZoneManager.Instance.LastZoneId].spawnY;
            float entityY = gameObjectComponents[entityIndex].transform.position.y;
            float offset = entityY - zoneY;
            float border = -50;
            if (offset < border)
            {
                // The dead check stops Kill from running again on every later frame while the body
                // stays below the border.
                if (!healthComponents[entityIndex].IsDead)
                {
                    HealthComponent temp = healthComponents[entityIndex];
                    temp.Kill();
                    healthComponents.SetElement(entityIndex, temp);
                }
            }
        }

        /// <summary>
        /// Advances one entity's idle, slot and attack timers by a frame, kills it if it fell out
        /// of the level, and writes the helper back once at the end.
        /// </summary>
        public void UpdateTimers(int entityIndex)
        {
            CheckGroundAndKill(entityIndex);

            //general
            AIBattleHelperComponent h = aiHelperComponents[entityIndex];

            // Positive infinity passes this test and stays infinite after subtraction, so only
            // negative infinity reaches the force-init branch, which draws a fresh random delay.
            // An ordinary negative value is left as it is until another method resets it.
            if (h.IdleMoveTimer >= 0)
            {
                h.IdleMoveTimer -= Time.deltaTime;
            }
            else if (float.IsInfinity(h.IdleMoveTimer))
            {
                //force init
                h.IdleMoveTimer = UnityEngine.Random.Range(h.idleMoveDelayMin, h.idleMoveDelayMax);
            }

            if (h.SlotMoveTimer >= 0)
            {
                h.SlotMoveTimer -= Time.deltaTime;
            }
            else if (float.IsInfinity(h.SlotMoveTimer))
            {
                //force init
                h.SlotMoveTimer = UnityEngine.Random.Range(h.slotMoveDelayMin, h.slotMoveDelayMax);
            }

            // While the player's knockdown or this entity's own Stun or Shake reports as finished,
            // every attack timer is raised to at least its delay. For example, a timer at 0.2 with
            // a StunDelay of 1.5 becomes 1.5, while a timer at 3 stays 3. The player knockdown
            // delay takes precedence when both apply.
            if (playerWasInKnockdown ||
                modComponents[entityIndex].IsFinishedAndGetIndex("Stun") >= 0 ||
                modComponents[entityIndex].IsFinishedAndGetIndex("Shake") >= 0)
            {
                //delay attacks after was knocked and stunned
                for(int a = 0; a < h.AttackTimers.Length; a++)
                {
                    float delay = (playerWasInKnockdown) ? h.attackOrderList[a].PlayerKnockdownDelay : h.attackOrderList[a].StunDelay;
                    h.AttackTimers[a] = Mathf.Max(h.AttackTimers[a], delay);
                }

            }
            else if (!playerIsInKnockdown)
            {
                if (!modComponents[entityIndex].IsActive("Stun"))
                {
                    if (!modComponents[entityIndex].IsActive("Shake"))
                    {
                        if (!modComponents[entityIndex].IsActive("TurnOffAI") && !ModHelper.IsGlobalTurnOffAI(entityWorld))
                        {
                            //attacks
                            for (int a = 0; a < h.AttackTimers.Length; a++)
                            {
                                // Same timer rule as above. A negative infinite attack timer is
                                // initialised from the attack's random initial delay instead of
                                // its normal delay.
                                if (h.AttackTimers[a] >= 0)
                                {
                                    h.AttackTimers[a] -= Time.deltaTime;
                                }
                                else if (float.IsInfinity(h.AttackTimers[a]))
                                {
                                    //force init
                                    h.AttackTimers[a] = h.attackOrderList[a].GetRandomInitialDelay();
                                }
                            }
                        }
                    }
                }
            }

            aiHelperComponents.SetElement(entityIndex, h);
        }


        /// <summary>
        /// Returns the player's entity index, or -1 when there is no player or the player is dead.
        /// </summary>
        protected int FindPlayer()
        {
            int playerIndex = entityWorld.PlayerIndex;
            if (playerIndex < 0) return -1;

            if (healthComponents[playerIndex].IsDead)
                return -1;

            return playerIndex;
        }

        /// <summary>
        /// Does nothing while a modifier blocks this entity's movement, movement is blocked
        /// globally, or the animator's Armed integer is 100 or more.
        /// </summary>
        public void RotateToPlayer(int entityIndex)
        {
            if (ModHelper.IsMoveBlocked(modComponents[entityIndex]) ||
                ModHelper.IsGlobalMoveBlocked(entityWorld) ||
                gameObjectComponents[entityIndex].animator.GetInteger("Armed") >= 100) return;

            ShaqCharacterControllerComponent c = characterComponents[entityIndex];
            Vector3 toPlayerV = GetDirectionToPlayer(entityIndex); 
            // Hysteresis around ROTATE_GAP. An entity facing right with the player 0.05 to its
            // left keeps facing right, and only flips once the player is more than 0.1 to the
            // left.
            if (c.LookAtRight && toPlayerV.x < -ROTATE_GAP)
            {
                c.LookAtRight = false;
            }
            else if (!c.LookAtRight && toPlayerV.x > ROTATE_GAP)
            {
                c.LookAtRight = true;
            }

            characterComponents.SetElement(entityIndex, c);
        }

        /// <summary>
        /// Clears the move direction and always returns true.
        /// </summary>
        public bool StopMove(int entityIndex)
        {
            ShaqCharacterControllerComponent c = characterComponents[entityIndex];

            c.MoveDirection = new Vector3();

            characterComponents.SetElement(entityIndex, c);

            return true;
        }

        public bool CanFindPlayer()
        {
            return FindPlayer() >= 0;
        }

        /// <summary>
        /// Movement is allowed only while the battle component is not in an attack state.
        /// </summary>
        public bool CanMove(int entityIndex)
        {
            //battle
            bool charCanMove = !battleComponents[entityIndex].InAttackState();

            return charCanMove;
        }

        /// <summary>
        /// Wandering step. When the idle timer is at or below zero, a new random angle (0 to 2π
        /// radians) and distance are drawn and the timer is restarted. While distance remains, the
        /// entity walks along that angle. Returns true only while it is still walking.
        /// </summary>
        public bool IdleMove(int entityIndex)
        {
            //check idle move
            AIBattleHelperComponent h = aiHelperComponents[entityIndex];

            if (h.IdleMoveTimer <= 0)
            {
                h.IdleMoveTimer = UnityEngine.Random.Range(h.idleMoveDelayMin, h.idleMoveDelayMax);
                h.IdleMoveAngle = UnityEngine.Random.value * 360 * Mathf.Deg2Rad;
                h.IdleMoveDistance = UnityEngine.Random.Range(h.idleMoveDistanceMin, h.idleMoveDistanceMax);
            }

            if (0 < h.IdleMoveDistance)
            {
                AnimatorProxyBehaviour a = gameObjectComponents[entityIndex].animatorProxyBehaviour;
                // Distance used this frame is the animator proxy's delta position length, divided
                // by its speed multiplier and scaled by frame time. For example, a delta of 2, a
                // multiplier of 1 and a 0.02 s frame take 0.04 off the remaining distance.
                h.IdleMoveDistance -= a.DeltaPosition.magnitude / a.SpeedMultiplier * Time.deltaTime;

                aiHelperComponents.SetElement(entityIndex, h);

                // Using up the last of the distance stops the entity in that same frame, and the
                // method returns false.
                if (0 >= h.IdleMoveDistance)
                {
                    StopMove(entityIndex);
                }
                else
                {
                    //do move
                    ShaqCharacterControllerComponent c = characterComponents[entityIndex];

                    // The angle maps onto the ground plane: 0 radians moves along +x, and π/2
                    // moves along +z.
                    c.MoveDirection = new Vector3(Mathf.Cos(h.IdleMoveAngle), 0, Mathf.Sin(h.IdleMoveAngle));

                    characterComponents.SetElement(entityIndex, c);
                    aiHelperComponents.SetElement(entityIndex, h);

                    return true;
                }
            }

            aiHelperComponents.SetElement(entityIndex, h);

            return false;
        }

        /// <summary>
        /// Vector from the entity to the player; resetY flattens it onto the ground plane. It needs
        /// a living player, because FindPlayer's result is used directly as an index.
        /// </summary>
        public Vector3 GetDirectionToPlayer(int entityIndex, bool resetY = false)
        {
            int playerIndex = FindPlayer();
            Vector3 toPlayerV = gameObjectComponents[playerIndex].transform.position - gameObjectComponents[entityIndex].transform.position;

            if (resetY)
            {
                toPlayerV.y = 0;
            }

            return toPlayerV;
        }

        public Vector3 GetPlayerPosition()
        {
            return gameObjectComponents[FindPlayer()].transform.position;
        }

        /// <summary>
        /// Compares the full 3D distance, including height.
        /// </summary>
        public bool NearPlayer(int entityIndex, float dist)
        {
            return GetDirectionToPlayer(entityIndex).magnitude < dist;
        }

        /// <summary>
        /// An attack with a range of 0 to infinity counts as in line whenever the entity is at or
        /// past its slot. Any other attack needs a raycast hit whose distance band overlaps the
        /// attack range. For example, range 1–3 against hits at 2.5–6 gives max 2.5 ≤ min 3, so it
        /// is true. Range 1–2 gives 2.5 &gt; 2, so it is false.
        /// </summary>
        public bool InLineOfAttack(int entityIndex, int attackIndex)
        {
            if (float.IsInfinity(aiHelperComponents[entityIndex].attackOrderList[attackIndex].RangeMax) &&
                aiHelperComponents[entityIndex].attackOrderList[attackIndex].RangeMin == 0)
            {
                return IsInSlotOrCloser(entityIndex);
            }

            if (!raycastComponents[entityIndex].WasHit) return false;

            float minHitVal = Mathf.Max(aiHelperComponents[entityIndex].attackOrderList[attackIndex].RangeMin, raycastComponents[entityIndex].DistanceMin);
            float maxHitVal = Mathf.Min(aiHelperComponents[entityIndex].attackOrderList[attackIndex].RangeMax, raycastComponents[entityIndex].DistanceMax);

            return minHitVal <= maxHitVal;
        }

        public int GetAttackCount(int entityIndex)
        {
            return aiHelperComponents[entityIndex].attackOrderList.Length;
        }

        public bool IsAnyPointAttack(int entityIndex, int attackIndex)
        {
            return aiHelperComponents[entityIndex].attackOrderList[attackIndex].AnyPoint;
        }

        public bool NeedReleaseSlot(int entityIndex, int attackIndex)
        {
            return aiHelperComponents[entityIndex].attackOrderList[attackIndex].ReleaseSlot;
        }

        /// <summary>
        /// General attack gate. It fails during player knockdown, while AI is off globally or for
        /// this entity, and while this entity's Attack modifier reports as finished. It also fails
        /// while that modifier is still active, unless interruptAttack is set.
        /// </summary>
        public bool CanAttack(int entityIndex, bool interruptAttack = false)
        {
            return !playerIsInKnockdown && !globalTurnOffAi &&
                !modComponents[entityIndex].IsActive("TurnOffAI") &&
                modComponents[entityIndex].IsFinishedAndGetIndex("Attack") < 0 &&
                (interruptAttack || !modComponents[entityIndex].IsActive("Attack"));
        }

        /// <summary>
        /// Adds per-attack checks to the general gate. The attack's timer must be at or below zero.
        /// A position test must pass: raycast ignored, an any-point attack, a non-close attack in
        /// line, or a close attack with a raycast hit. When MaxLive is positive, live indexes in
        /// the zone must not exceed it; for example, MaxLive 3 allows 3 live but not 4.
        /// </summary>
        public bool CanAttack(int entityIndex, int attackIndex, bool ignoreRaycast = false)
        {
            return CanAttack(entityIndex, aiHelperComponents[entityIndex].attackOrderList[attackIndex].InterruptAttack) &&
                aiHelperComponents[entityIndex].AttackTimers[attackIndex] <= 0 &&
                (ignoreRaycast ||
                (InLineOfAttack(entityIndex, attackIndex) && !aiHelperComponents[entityIndex].attackOrderList[attackIndex].CloseAttack ||
                (aiHelperComponents[entityIndex].attackOrderList[attackIndex].CloseAttack && raycastComponents[entityIndex].WasHit)) ||
                aiHelperComponents[entityIndex].attackOrderList[attackIndex].AnyPoint) &&
                ((aiHelperComponents[entityIndex].attackOrderList[attackIndex].MaxLive > 0) ? 
                    ZoneManager.Instance.LiveIndexes.Total <= aiHelperComponents[entityIndex].attackOrderList[attackIndex].MaxLive : true) ;
        }

        /// <summary>
        /// Same general gate plus the attack's own timer, without the range or live-count checks.
        /// </summary>
        public bool CanAttackByTimer(int entityIndex, int attackIndex)
        {
            if (!CanAttack(entityIndex))
            {
                return false;
            }

            if (aiHelperComponents[entityIndex].AttackTimers[attackIndex] > 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Issues an order by name through InputAttackOrder. Timer slot 0 is restarted from the
        /// first entry of attackOrderList, whatever order name is given.
        /// </summary>
        public bool Attack(int entityIndex, string attackOrder)
        {
            AIBattleHelperComponent h = aiHelperComponents[entityIndex];
            BattleComponent b = battleComponents[entityIndex];

            h.AttackTimers[0] = h.attackOrderList[0].GetRandomDelay();

            aiHelperComponents.SetElement(entityIndex, h);

            b.InputAttackOrder = attackOrder;

            battleComponents.SetElement(entityIndex, b);

            return true;
        }

        /// <summary>
        /// Health orders are consumed from the current index downward. When health falls below the
        /// key at NextHealthOrderIndex and the general gate passes, that entry's order is issued
        /// and the index drops by one, so each entry fires once at most. -1 means none are left.
        /// For example, with key 50 at index 1, health 40 issues its order, and index 0 is checked
        /// on later calls.
        /// </summary>
        public bool DoHealthAttack(int entityIndex)
        {
            if (aiHelperComponents[entityIndex].NextHealthOrderIndex >= 0)
            {
                if (healthComponents[entityIndex].HealthPercent <
                    aiHelperComponents[entityIndex].healthOrderGroup.Keys.ElementAt(aiHelperComponents[entityIndex].NextHealthOrderIndex) &&
                    CanAttack(entityIndex))
                {
                    AIBattleHelperComponent h = aiHelperComponents[entityIndex];
                    BattleComponent b = battleComponents[entityIndex];

                    b.InputAttackOrder = aiHelperComponents[entityIndex].healthOrderGroup.Values.ElementAt(aiHelperComponents[entityIndex].NextHealthOrderIndex);
                    battleComponents.SetElement(entityIndex, b);
                    h.NextHealthOrderIndex -= 1;

                    aiHelperComponents.SetElement(entityIndex, h);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Issues a configured action and returns false only for an empty order name. IgnoreTimer
        /// actions leave timers alone, but cannot cut off a running Attack modifier unless
        /// InterruptAttack is set. Other actions restart the timer at timerIndex. If the action
        /// names a unique group, an entry is added that makes IsUniqueGroupActive report that group
        /// for UniqueOrderDelay seconds.
        /// </summary>
        public bool DoAction(int entityIndex, AIAttackOrderObject action, int timerIndex = 0)
        {
            if (string.IsNullOrEmpty(action.OrderName)) return false;

            //Modifiers
            if (action.IgnoreTimer) {
                ModComponent mod = modComponents[entityIndex];

                if (mod.IsActive("Attack"))
                {
                    if (!action.InterruptAttack) return false;
                    // Removing the running Attack modifier lets the new order take over.
                    mod.RemoveModifier("Attack", true);
                }

                modComponents.SetElement(entityIndex, mod);
            }
            else
            {//Battle
                AIBattleHelperComponent h = aiHelperComponents[entityIndex];
                h.AttackTimers[timerIndex] = action.GetRandomDelay();

                aiHelperComponents.SetElement(entityIndex, h);
            }

            {
                //General
                BattleComponent b = battleComponents[entityIndex];

                b.InputAttackOrder = action.OrderName;

                battleComponents.SetElement(entityIndex, b);

                if (!string.IsNullOrEmpty(action.UniqueOrderGroup))
                {
                    // Key and value are both set right after reserving the entry, so the new entry
                    // carries only this action's group and delay.
                    int index = uniqueOrderGroups.AddNewIndex();

                    uniqueOrderGroups.InnerList[index].Key = action.UniqueOrderGroup;
                    uniqueOrderGroups.InnerList[index].Value = action.UniqueOrderDelay; 
                }
            }

            return true;
        }

        /// <summary>
        /// With checkMaxLive set and MaxLive zero or more, the attack is refused once live indexes
        /// reach MaxLive. For example, MaxLive 2 refuses at 2 live, and MaxLive 0 always refuses.
        /// This differs from CanAttack, which still allows a live count equal to MaxLive. A running
        /// Attack modifier blocks unless this attack can interrupt and its order is not the attack
        /// already playing.
        /// </summary>
        public bool Attack(int entityIndex, int attackIndex, bool checkMaxLive = false)
        {
            if (checkMaxLive && aiHelperComponents[entityIndex].attackOrderList[attackIndex].MaxLive >= 0)
            {
                if (ZoneManager.Instance.LiveIndexes.Total >=
                    aiHelperComponents[entityIndex].attackOrderList[attackIndex].MaxLive) return false;
            }

            AIBattleHelperComponent h = aiHelperComponents[entityIndex];
            BattleComponent b = battleComponents[entityIndex];
            ModComponent mod = modComponents[entityIndex];

            if (mod.IsActive("Attack"))
            {
                // The order name is mapped through attackOrdersDict so it can be compared with the
                // attack already playing.
                if (!h.attackOrderList[attackIndex].InterruptAttack || b.attackOrdersDict[h.attackOrderList[attackIndex].OrderName] == b.CurrentAttack)
                    return false;

                mod.RemoveModifier("Attack", true);
            }

            // The modifier component is written back on both paths, whether or not anything was
            // removed.
            modComponents.SetElement(entityIndex, mod);

            h.AttackTimers[attackIndex] = h.attackOrderList[attackIndex].GetRandomDelay();

            aiHelperComponents.SetElement(entityIndex, h);

            b.InputAttackOrder = h.attackOrderList[attackIndex].OrderName;

            battleComponents.SetElement(entityIndex, b);

            return true;
        }

        /// <summary>
        /// Also changes the entity's layer as a side effect. Inside the fixed 0.05 margin on both
        /// sides, the entity is on the active enemy layer. The return value asks whether the
        /// viewport x lies strictly inside offset from both edges; for example, offset 0.2 accepts
        /// 0.2 &lt; x &lt; 0.8.
        /// </summary>
        public bool InCameraBounds(int entityIndex, float offset)
        {
            Vector3 pos = battleCamera.WorldToViewportPoint(gameObjectComponents[entityIndex].transform.position);
            gameObjectComponents[entityIndex].gameObject.layer =
                (pos.x > LAYER_CHANGE_GAP && pos.x < 1f - LAYER_CHANGE_GAP) ? SFConstants.LAYER_ENEMIES : SFConstants.LAYER_ENEMIES_INACTIVE;

            return pos.x > offset && pos.x < 1f - offset;
        }

        /// <summary>
        /// Walks wave enemies toward the screen until they are inside their bounds, then activates
        /// their battle AI. A CameraBoundOffset of 0 means it has not been drawn yet. Non-wave
        /// enemies reach the final line and return true without moving or activating.
        /// </summary>
        public bool MoveIntoCameraBounds(int entityIndex)
        {
            if (aiHelperComponents[entityIndex].CameraBoundOffset == 0)
            {
                //init
                AIBattleHelperComponent h = aiHelperComponents[entityIndex];

                h.CameraBoundOffset = UnityEngine.Random.Range(h.cameraBoundOffsetMin, h.cameraBoundOffsetMax);
                // The random offset is pulled toward the screen centre by colliderArea. A draw of
                // 0.1 with colliderArea 0.5 gives 0.5 - 0.4 × 0.5 = 0.3, so the entity must come
                // further in before it counts as inside.
                h.CameraBoundOffset = 0.5f - (0.5f - h.CameraBoundOffset) * colliderArea;

                aiHelperComponents.SetElement(entityIndex, h);
            }

            if(actorComponents[entityIndex].IsWaveEnemy)
            if (!InCameraBounds(entityIndex, aiHelperComponents[entityIndex].CameraBoundOffset))
            {
                ShaqCharacterControllerComponent c = characterComponents[entityIndex];

                // Fallback direction: straight along x toward the last recorded player x, kept
                // when no usable path is found.
                c.MoveDirection = Vector3.right * Mathf.Sign(ZoneManager.Instance.LastPlayerX - gameObjectComponents[entityIndex].transform.position.x);

                int playerIndex = entityWorld.PlayerIndex;
                SessionCameraManager sessionCamera = ShaqFuGame.Instance.SessionCamera;
                UnityEngine.AI.NavMeshPath navPath = SlotManager.Instance.Path;
                Vector3 playerPos = gameObjectComponents[playerIndex].transform.position;
                // The path target takes the camera's x, the player's height and the entity's own
                // depth, so the route leads toward the visible part of the level.
                playerPos.x = sessionCamera.cameraPosition.x;
                playerPos.z = gameObjectComponents[entityIndex].transform.position.z;

                // The area mask -1 allows every navmesh area. Corner 0 is the start point, so a
                // path with more than one corner steers toward corner 1 on the ground plane.
                if (NavMesh.CalculatePath(gameObjectComponents[entityIndex].transform.position, playerPos, -1, navPath))
                {
                    if (navPath.GetCornersNonAlloc(SlotManager.Instance.Corners) > 1)
                    {
                        c.MoveDirection = (SlotManager.Instance.Corners[1] - gameObjectComponents[entityIndex].transform.position).normalized;
                        c.MoveDirection.y = 0;
                    }
                }

                characterComponents.SetElement(entityIndex, c);

                return true;
            }
            else
            {
                // An entity with TurnOffAI active stays unactivated and reports true, so
                // activation is tried again on later calls once the modifier ends.
                if (modComponents[entityIndex].IsActive("TurnOffAI"))
                {
                    return true;
                }

                OnBattleAiActivated(entityIndex);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the enemy to the zone's active AI count and sets CameraBoundOffset to -1, so it no
        /// longer reads as undrawn. It then marks the spawn resource group dirty if the entity has
        /// one, and runs the spawn actions.
        /// </summary>
        protected void OnBattleAiActivated(int entityIndex)
        {
            ZoneManager.Instance.ActiveAIEnemies++;

            AIBattleHelperComponent h = aiHelperComponents[entityIndex];

            h.CameraBoundOffset = -1;

            aiHelperComponents.SetElement(entityIndex, h);

            if (resourceGenerationComponents != null)
            {
                if (resourceGenerationComponents[entityIndex].groupDictionary != null)
                {
                    if (resourceGenerationComponents[entityIndex].groupDictionary.ContainsKey("spawn"))
                    {
                        ResourceGenerationComponent generation = resourceGenerationComponents[entityIndex];
                        generation.AddDirtyFlag(new ResourceDirtyFlag("spawn"));

                        resourceGenerationComponents.SetElement(entityIndex, generation);
                    }
                }
            }

            //do spawn actions
            DoSpawnActions(entityIndex);
        }

        /// <summary>
        /// Every spawnOrder action that the global mana pool can afford is paid for and issued, in
        /// list order. Each payment happens before the next affordability check, so earlier actions
        /// can use up mana that later ones needed. Each issued action overwrites InputAttackOrder,
        /// so the last one issued is the order left set.
        /// </summary>
        protected void DoSpawnActions(int entityIndex)
        {
            if (!aiHelperComponents[entityIndex].HasActionGroup("spawnOrder")) return;

            foreach(AIAttackOrderObject action in aiHelperComponents[entityIndex].actionsGroup["spawnOrder"])
            {
                if (!ZoneManager.Instance.GlobalMana.HasResources(action.GetParsedResources())) continue;

                ZoneManager.Instance.GlobalMana.ChangeResources(action.GetParsedResources(), true);
                DoAction(entityIndex, action);
            }
        }

        /// <summary>
        /// Applies only to entities with a positive slotReleaseDistance. It frees the slot and sets
        /// up an idle move straight away from the player. The idle timer is set to
        /// escapeAfterKickTime, so if that time is positive, IdleMove keeps this angle and distance
        /// instead of drawing new ones.
        /// </summary>
        protected void DoReleaseSlot(int entityIndex)
        {
            if (aiHelperComponents[entityIndex].slotReleaseDistance <= 0) return;

            AIBattleHelperComponent h = aiHelperComponents[entityIndex];
            BattleHelper.ReleaseSlot(ref h);

            //escape after stun delay
            h.IdleMoveTimer = h.escapeAfterKickTime;
            Vector3 toPlayerV = -GetDirectionToPlayer(entityIndex);
            // Atan2(z, x) gives the angle that IdleMove turns back into cos and sin on x and z.
            // For example, an away vector of (0, 0, -1) gives -π/2, which walks along -z.
            h.IdleMoveAngle = Mathf.Atan2(toPlayerV.z, toPlayerV.x);
            h.IdleMoveDistance = h.escapeAfterKickDistance;

            aiHelperComponents.SetElement(entityIndex, h);
        }

        /// <summary>
        /// Issues the first specialOrder action its pool can pay for, then returns true; returns
        /// false if none is affordable. ResourcePool "entity" pays from this entity's mana pool,
        /// and any other value pays from the zone's global mana. Denied player mods and unique
        /// groups are not checked here.
        /// </summary>
        protected bool DoSpecialActions(int entityIndex, int timerIndex = 0)
        {
            if (!aiHelperComponents[entityIndex].HasActionGroup("specialOrder")) return false;

            foreach (AIAttackOrderObject action in aiHelperComponents[entityIndex].actionsGroup["specialOrder"])
            {
                if(action.ResourcePool == "entity")
                {
                    if (modComponents[entityIndex].manaPool == null || !modComponents[entityIndex].GetManaPool().HasResources(action.GetParsedResources())) continue;

                    modComponents[entityIndex].GetManaPool().ChangeResources(action.GetParsedResources(), true);
                    DoAction(entityIndex, action, timerIndex);

                    return true;
                }
                else
                {
                    if (!ZoneManager.Instance.GlobalMana.HasResources(action.GetParsedResources())) continue;

                    ZoneManager.Instance.GlobalMana.ChangeResources(action.GetParsedResources(), true);
                    DoAction(entityIndex, action, timerIndex);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns one flag per specialOrder action, true when the action is not denied by player
        /// mods, its unique group is not active, and its pool can afford it. Nothing is spent.
        /// Returns null when the group is missing or empty.
        /// </summary>
        protected bool[] GetSpecialActions(int entityIndex)
        {
            if (!aiHelperComponents[entityIndex].HasActionGroup("specialOrder")) return null;

            int itemsCount = aiHelperComponents[entityIndex].actionsGroup["specialOrder"].Length;
            if (itemsCount <= 0) return null;

            bool[] res = new bool[itemsCount];
            for (int a = 0; a < itemsCount; a++)
            {
                AIAttackOrderObject action = aiHelperComponents[entityIndex].actionsGroup["specialOrder"][a];

                // An action is skipped when CheckPlayerMods reports a match for its non-empty
                // DenyPlayerMods list.
                if(action.DenyPlayerMods != null && action.DenyPlayerMods.Length > 0 && 
                    ModHelper.CheckPlayerMods(entityWorld, action.DenyPlayerMods))
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(action.UniqueOrderGroup) &&
                    IsUniqueGroupActive(action.UniqueOrderGroup))
                {
                    continue;
                }

                Dictionary<string, int> pool = action.GetParsedResources();

                if (action.ResourcePool == "entity")
                {
                    if (modComponents[entityIndex].manaPool == null || !modComponents[entityIndex].GetManaPool().HasResources(pool)) continue;

                    res[a] = true;
                }
                else
                {
                    if (!ZoneManager.Instance.GlobalMana.HasResources(pool)) continue;

                    res[a] = true;
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the first checkOrder action whose pool passes CheckResources, or null. Nothing
        /// is spent, and the same entity-versus-global pool rule applies as for special actions.
        /// </summary>
        protected AIAttackOrderObject? GetCheckSpecialAction(int entityIndex)
        {
            if (!aiHelperComponents[entityIndex].HasActionGroup("checkOrder")) return null;

            int itemsCount = aiHelperComponents[entityIndex].actionsGroup["checkOrder"].Length;
            if (itemsCount <= 0) return null;

            for (int a = 0; a < itemsCount; a++)
            {
                AIAttackOrderObject action = aiHelperComponents[entityIndex].actionsGroup["checkOrder"][a];

                if (action.ResourcePool == "entity")
                {
                    if (modComponents[entityIndex].manaPool == null || !modComponents[entityIndex].GetManaPool().CheckResources(action.GetParsedResources())) continue;

                    return action;
                }
                else
                {
                    if (!ZoneManager.Instance.GlobalMana.CheckResources(action.GetParsedResources())) continue;

                    return action;
                }
            }

            return null;
        }

        /// <summary>
        /// Decides whether the entity should be heading to a slot, and sets its layer. A
        /// knocked-down entity gives up its slot and returns false. An infinite slot timer means no
        /// slot handling. An entity with a slot asks for one again and switches if a different slot
        /// comes back. One without a slot only asks after its slot timer runs out.
        /// </summary>
        public bool NeedMoveToSlot(int entityIndex)
        {
            AIBattleHelperComponent h = aiHelperComponents[entityIndex];

            if (modComponents[entityIndex].IsActive("Knockdown") ||
                modComponents[entityIndex].IsActive("Knockdown2"))
            {
                BattleHelper.ReleaseSlot(ref h);
                aiHelperComponents.SetElement(entityIndex, h);

                return false;
            }

            if (float.IsInfinity(h.SlotMoveTimer))
            {
                return false;
            }
            else if (h.SlotMoveName != null)
            {
                long? slotName = SlotManager.Instance.TakeSlot(entityIndex);

                // A null answer or the same slot leaves the current slot in place. A different
                // slot causes the old one to be released before switching.
                if (slotName != null && slotName != h.SlotMoveName)
                {
                    SlotManager.Instance.ReleaseSlot(h.SlotMoveName);
                    h.SlotMoveName = slotName;
                    aiHelperComponents.SetElement(entityIndex, h);
                }
            }
            else if (h.SlotMoveTimer <= 0)
            {
                h.SlotMoveName = SlotManager.Instance.TakeSlot(entityIndex);
                aiHelperComponents.SetElement(entityIndex, h);
            }

            // The entity uses the active layer when ChangeLayerZ is infinite or its z is below
            // ChangeLayerZ, and the inactive layer otherwise.
            bool changeLayer = float.IsInfinity(actorComponents[entityIndex].ChangeLayerZ) ||
                gameObjectComponents[entityIndex].transform.position.z < actorComponents[entityIndex].ChangeLayerZ;

            int layer = changeLayer ? SFConstants.LAYER_ENEMIES : SFConstants.LAYER_ENEMIES_INACTIVE;
            gameObjectComponents[entityIndex].gameObject.layer = layer;

            return h.SlotMoveName != null;
        }

        /// <summary>
        /// True when the entity is within SLOWDOWN_RADIUS of its slot on the ground plane; false
        /// without a slot.
        /// </summary>
        public bool IsInSlot(int entityIndex)
        {
            AIBattleHelperComponent h = aiHelperComponents[entityIndex];

            if (h.SlotMoveName == null)
                return false;

            Vector3 toSlotV = SlotManager.Instance.GetSlotPosition(h.SlotMoveName) - gameObjectComponents[entityIndex].transform.position;
            toSlotV.y = 0;
            toSlotV /= SLOWDOWN_RADIUS;

            return toSlotV.sqrMagnitude <= 1;
        }

        /// <summary>
        /// Also accepts an entity inside the slot's depth band (|dz| ≤ 0.15) that sits at the
        /// slot's x or has passed it toward the player. For example, with slot x 2 and player x 5,
        /// an entity at x 3 gives 1 × 2 ≥ 0, so it is true. An entity at x 1 gives -1 × 4 &lt; 0,
        /// and one at x 6 gives 4 × -1 &lt; 0, so both are false.
        /// </summary>
        public bool IsInSlotOrCloser(int entityIndex)
        {
            AIBattleHelperComponent h = aiHelperComponents[entityIndex];

            if (h.SlotMoveName == null) return false;

            Vector3 slotPosition = SlotManager.Instance.GetSlotPosition(h.SlotMoveName);
            Vector3 entityPosition = gameObjectComponents[entityIndex].transform.position;
            Vector3 toSlotV = slotPosition - entityPosition;
            toSlotV.y = 0;
            toSlotV /= SLOWDOWN_RADIUS;
            if (toSlotV.sqrMagnitude <= 1) return true;

            if (Mathf.Abs(toSlotV.z) <= 1)
            {
                Vector3 playerPosition = GetPlayerPosition();
                return (entityPosition.x - slotPosition.x) * (playerPosition.x - entityPosition.x) >= 0;
            }

            return false;
        }

        /// <summary>
        /// Walks toward the player through MoveToPoint. removeX keeps the entity's own x so only
        /// depth closes, and removeZ keeps its z so only x closes. Returns false only when there is
        /// no living player; it still returns true after arrival.
        /// </summary>
        public bool MoveToPlayer(int entityIndex, bool removeX = false, bool removeZ = false)
        {
            int playerIndex = FindPlayer();
            if (playerIndex < 0)
            {
                return false;
            }

            Vector3 targetPosition = gameObjectComponents[playerIndex].transform.position;
            if (removeX)
            {
                targetPosition.x = gameObjectComponents[entityIndex].transform.position.x;
            }
            if (removeZ)
            {
                targetPosition.z = gameObjectComponents[entityIndex].transform.position.z;
            }

            MoveToPoint(entityIndex, targetPosition);

            return true;
        }

        /// <summary>
        /// Closes only the z gap to the player.
        /// </summary>
        public bool MoveToPlayerVer(int entityIndex)//vertical
        {
            return MoveToPlayer(entityIndex, true, false);
        }
        /// <summary>
        /// Closes only the x gap to the player.
        /// </summary>
        public bool MoveToPlayerHor(int entityIndex)//horizontal
        {
            return MoveToPlayer(entityIndex, false, true);
        }

        /// <summary>
        /// If the point is farther than SLOWDOWN_RADIUS on the ground plane, sets a direction and
        /// returns true. Otherwise it leaves MoveDirection unchanged and returns false, so stopping
        /// needs a separate StopMove call.
        /// </summary>
        public bool MoveToPoint(int entityIndex, Vector3 targetPoint)
        {
            AIBattleHelperComponent h = aiHelperComponents[entityIndex];
            ShaqCharacterControllerComponent c = characterComponents[entityIndex];

            Vector3 toPointV = targetPoint - gameObjectComponents[entityIndex].transform.position;
            toPointV.y = 0;
            toPointV /= SLOWDOWN_RADIUS;

            if (toPointV.sqrMagnitude > 1)
            {
                c.MoveDirection = toPointV.normalized;

                // SlotManager's Path and Corners are shared by every path query here, so each
                // result is used at once, before another call overwrites them.
                if (NavMesh.CalculatePath(gameObjectComponents[entityIndex].transform.position, targetPoint, -1, SlotManager.Instance.Path))
                {
                    if (SlotManager.Instance.Path.GetCornersNonAlloc(SlotManager.Instance.Corners) > 1)
                    {
                        c.MoveDirection = (SlotManager.Instance.Corners[1] - gameObjectComponents[entityIndex].transform.position).normalized;
                        c.MoveDirection.y = 0;
                    }
                }

                characterComponents.SetElement(entityIndex, c);
                aiHelperComponents.SetElement(entityIndex, h);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same steering as MoveToPoint, aimed at the entity's current slot. It also
        /// applies a rule that gives up the slot after staying too far from it for too long.
        /// </summary>
        public void MoveToSlot(int entityIndex)
        {
            AIBattleHelperComponent h = aiHelperComponents[entityIndex];
            ShaqCharacterControllerComponent c = characterComponents[entityIndex];

            Vector3 slotPosition = SlotManager.Instance.GetSlotPosition(h.SlotMoveName);
            Vector3 toSlotV = slotPosition - gameObjectComponents[entityIndex].transform.position;
            toSlotV.y = 0;
            toSlotV /= SLOWDOWN_RADIUS;

            if (toSlotV.sqrMagnitude > 1)
            {
                c.MoveDirection = toSlotV.normalized;

                if (NavMesh.CalculatePath(gameObjectComponents[entityIndex].transform.position, slotPosition, -1, SlotManager.Instance.Path))
                {
                    if (SlotManager.Instance.Path.GetCornersNonAlloc(SlotManager.Instance.Corners) > 1)
                    {
                        c.MoveDirection = (SlotManager.Instance.Corners[1] - gameObjectComponents[entityIndex].transform.position).normalized;
                        c.MoveDirection.y = 0;
                    }
                }

                // A negative SlotReleaseTime turns this rule off. Otherwise, time spent farther
                // than slotReleaseDistance builds up until it reaches slotReleaseDelay, and then
                // the slot is released. The distance is compared in scaled units, so a
                // slotReleaseDistance of 10 means 1.5 world units. Coming back within the
                // distance, or arriving, resets the count to 0.
                if (h.SlotReleaseTime >= 0)
                {
                    if (toSlotV.magnitude > h.slotReleaseDistance)
                    {
                        h.SlotReleaseTime += Time.deltaTime;
                        if (h.SlotReleaseTime >= h.slotReleaseDelay)
                        {
                            BattleHelper.ReleaseSlot(ref h);
                        }
                    }
                    else
                    {
                        h.SlotReleaseTime = 0;
                    }
                }
            }
            else
            {
                h.SlotReleaseTime = 0;
            }

            characterComponents.SetElement(entityIndex, c);
            aiHelperComponents.SetElement(entityIndex, h);
        }

        /// <summary>
        /// True when the entity's z is within gap of the player's z, inclusive at both ends; x and
        /// height are ignored.
        /// </summary>
        public bool InLineOfPlayer(int entityIndex, float gap)
        {
            Vector3 entityPosition = gameObjectComponents[entityIndex].transform.position;
            Vector3 playerPosition = GetPlayerPosition();
            bool res = entityPosition.z >= playerPosition.z - gap && entityPosition.z <= playerPosition.z + gap;

            return res;
        }

        /// <summary>
        /// Restores helper defaults unless nonDeactivate is set, and always releases the slot. It
        /// returns early when Begin has never run, because the component lists are still null then.
        /// </summary>
        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);

            if (aiHelperComponents == null) return;

            AIBattleHelperComponent h = aiHelperComponents[entityIndex];
            if (!h.nonDeactivate)
            {
                h.ApplyDefault();
            }
            BattleHelper.ReleaseSlot(ref h);
            aiHelperComponents.SetElement(entityIndex, h);
        }
    }

}
