/*
 * Drives character movement, facing and animation each frame for entities that have a character
 * controller component. Begin caches the component maps, and SetupEntity prepares each entity's
 * animator proxy, shadow transform and starting move type. ProcessActiveOnly walks the active
 * entities and calls ProcessEntity, which runs a fixed chain: clamp input, set facing, cancel
 * pushes into obstacles, set root-motion velocity, convert input into the facing's frame, ground
 * check, derive forward and turn amounts, then grounded or airborne handling. It then sets the
 * root-motion flag, feeds the animator and clears MoveDirection before storing the component back.
 * ProcessLate later re-orients every collected shadow transform.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.System;
using UnityEngine;
using System;
using System.Collections.Generic;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Utils;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.Core;


namespace com.lordazo.shaqfu.CES.Systems
{
    /// <summary>
    /// As an IEntitySystemLate it also exposes ProcessLate. ProcessLate sets each shadow
    /// transform's world rotation to 90 degrees about X, so the shadow does not follow the pelvis
    /// bone's pose.
    /// </summary>
    public class ShaqCharacterControllerSystem : ActiveSystem, IEntitySystemLate
    {
        /// <summary>
        /// Animator parameter names written through SetBool and SetFloat in UpdateAnimator and
        /// Rotate.
        /// </summary>
        public const string OnGroundBool = "OnGround";
        public const string JumpFloat = "Jump";
        public const string ForwardFloat = "Forward";
		public const string StrafeFloat = "Strafe";
        public const string RunBool = "RunBool";
        /// <summary>
        /// Key looked up in the animator proxy's EventsDict to trigger footstep sound and camera
        /// effects.
        /// </summary>
        public const string EVENT_FOOTSTEP = "Footstep";
        
        /// <summary>
        /// State tags tested on animator layer 0 to choose how root motion and jumping behave.
        /// </summary>
        public const string NO_ROOT_MOTION_TAG = "NoRootMotion";
        public const string CAN_JUMP_TAG = "CanJump";

        public const string StateGrounded = "Grounded";

        /// <summary>
        /// Component maps indexed by entity index, filled in Begin and read by the per-entity
        /// methods.
        /// </summary>
        private EventedList<ShaqCharacterControllerComponent> characterControllerComponents;
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<ModComponent> modComponents;
        private EventedList<ModInventoryComponent> modInventoryComponents;
        private EventedList<HealthComponent> healthComponents;
        private EventedList<HoldComponent> holdComponents;
        /// <summary>
        /// Collects the shadow transforms found in SetupEntity; ProcessLate rotates every entry.
        /// </summary>
        private List<Transform> shadows=new List<Transform>();

        /// <summary>
        /// Passes the character controller component type to the base system as its component type
        /// list.
        /// </summary>
        public ShaqCharacterControllerSystem()
            : base(typeof(ShaqCharacterControllerComponent))
        {
        }

        public ShaqCharacterControllerSystem(params Type[] types) : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            // Caches each component map once so the per-frame methods can index them by entity.
            characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
            holdComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HoldComponent>();
        }
        
        public override void SetupEntity(int entityIndex)
        {
            // Fetches the two maps it needs again here, so setup does not rely on the values
            // cached in Begin.
            characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();

            ShaqCharacterControllerComponent ch = characterControllerComponents[entityIndex];
			GameObjectComponent goch = goComponents[entityIndex];

			// A proxy is added only when the GameObject has none; the new proxy is cleared, stored
			// in the component and written back.
			if(null == goch.gameObject.GetComponent<AnimatorProxyBehaviour>()) {
				goch.animatorProxyBehaviour = goch.gameObject.AddComponent<AnimatorProxyBehaviour>();
				goch.animatorProxyBehaviour.Clear();
				goComponents.SetElement(entityIndex, goch);
			}

            // Find uses a path relative to the entity root and gives null when it is absent, in
            // which case no shadow is tracked.
            ch.Shadow = goch.transform.Find("Bip01 Pelvis/projector");
            if (null != ch.Shadow) { shadows.Add(ch.Shadow); }
			
            // Starting move type comes from isStrafeDefault; only Strafe lets UpdateAnimator write
            // the Strafe float.
            ch.MoveType =ch.isStrafeDefault? ShaqMoveTypeEnum.Strafe :ShaqMoveTypeEnum.Forward;
            characterControllerComponents.SetElement(entityIndex, ch);
        }

        public override void ProcessActiveOnly()
        {
            // Iterates backward so that RemoveIndexAt on a dropped entity does not skip the next
            // one; entities whose GameObject is inactive stay in the list but are skipped.
            for (int i = ActiveEntities.Total - 1; i >= 0; i--) {
                if (!entityWorld.IsEntityActive(ActiveEntities.InnerList[i])) { ActiveEntities.RemoveIndexAt(i); continue; }
                if (false == goComponents[ActiveEntities.InnerList[i]].gameObject.activeSelf) { continue; }
                ProcessEntity(ActiveEntities.InnerList[i]);
            }
        }

        public override void ProcessEntity(int i)
        {
            ShaqCharacterControllerComponent ch = characterControllerComponents[i];
            Rigidbody  rb = goComponents[i].rigidBody;
            Animator a = goComponents[i].animator;
            Transform t = goComponents[i].transform;
			AnimatorProxyBehaviour ap = goComponents[i].animatorProxyBehaviour;
			
            // Compares squared lengths to avoid a square root; with maxMoveSpeed 2, an input of
            // (3,0,4), length 5, becomes (1.2,0,1.6).
            if (ch.MoveDirection.sqrMagnitude > ch.maxMoveSpeed * ch.maxMoveSpeed) { 
			ch.MoveDirection = ch.MoveDirection.normalized * ch.maxMoveSpeed; }  //  max movement speed
			
            // Facing is fixed before the push check, which compares the slide direction against
            // transform.forward.
            Rotate(i, ch, t, a);
			
			// Only the horizontal viewport coordinate is tested, so a character is in view when
			// its x lies strictly between 0 and 1, whatever its height on screen.
			Vector3 angle = Camera.main.WorldToViewportPoint(goComponents[i].transform.position);
			bool isInView = angle.x > 0f && angle.x < 1f;

			// The push check runs only for the player or for entities on the enemies layer while
			// they are in view.
			if (isInView) {
				if (i == entityWorld.PlayerIndex) {
					CheckAndCancelPushing(ref ch, t, rb, i);
				} else if ((i != entityWorld.PlayerIndex) && (goComponents[i].gameObject.layer == SFConstants.LAYER_ENEMIES)) {
					CheckAndCancelPushing(ref ch, t, rb, i);
				}
			}

            // Movement counts as blocked when a mod blocks it or when the hold component is
            // active.
            bool isMoveBlocked = ModHelper.IsMoveBlocked(modComponents[i]) || holdComponents[i].IsActive();
            // Root motion sets body velocity from the input before ConvertMoveDirection rewrites
            // it into the facing frame.
            AddRootMotion(i, ref ch, ap, rb, a, t, isMoveBlocked);
            ConvertMoveDirection(ref ch, t);

            // The ground check comes before Move so that the plane projection and the grounded
            // branch use this frame's GroundNormal and IsGrounded.
            CheckGroundStatus(i, ref ch, t, rb, a);
            Move(i, ref ch, t, rb, a);
			
            if (ch.IsGrounded) { HandleGroundedMovement(i, ref ch, t, rb, a); }
            else { HandleAirborneMovement(ref ch, t, rb); }

            // Runs after grounded handling so a jump this frame already turns Ground-mode root
            // motion off.
            SetRootMotion(ch, ap);
			UpdateAnimator(i, ch, goComponents[i].animator, goComponents[i].rigidBody, ch.MoveDirection);
			ap.SpeedMultiplier = ch.moveSpeedMultiplier;
            // Cleared so the next frame starts with no movement unless the input is set again.
            ch.MoveDirection.Set(0, 0, 0);
            // All changes made to ch during the frame take effect only through this write-back.
            characterControllerComponents.SetElement(i, ch);
		}
        

        /// <summary>
        /// Maps the root-motion mode onto the proxy flag: None switches it off, Ground follows
        /// IsGrounded, and Always switches it on.
        /// </summary>
        protected void SetRootMotion(ShaqCharacterControllerComponent charController, AnimatorProxyBehaviour animatorProxy)
        {
            if (ShaqRootMotionEnum.None==charController.RootMotion && animatorProxy.ApplyRootMotion)
            {
                animatorProxy.ApplyRootMotion = false;
                return;
            }

            if (ShaqRootMotionEnum.Ground==charController.RootMotion)
            {
                animatorProxy.ApplyRootMotion = charController.IsGrounded;
                return;
            }

            if (ShaqRootMotionEnum.Always==charController.RootMotion && false==animatorProxy.ApplyRootMotion)
            {
                animatorProxy.ApplyRootMotion = true;
            }
        }

        protected void CheckAndCancelPushing(ref ShaqCharacterControllerComponent charController, Transform transform, Rigidbody body, int entityIndex) {
		
            // CUTSCENE CHECK
            if (ZoneManager.Instance.IsCutsceneActive.HasValue) {
                // During an active cutscene no obstacle sweep runs, and an airborne character also
                // loses its movement input.
                if(ZoneManager.Instance.IsCutsceneActive.Value) {
                    if(false == charController.IsGrounded)  {
                        charController.MoveDirection = Vector3.zero; 
                    }
                    
                    return; 
                }
            }
			
            RaycastHit hit;
            Vector3 dir = charController.MoveDirection;

            // Sweeps a sphere of the given radius from the position raised by dy, along the
            // movement input, up to distance, against TargetLayerMask.
            if (Physics.SphereCast(transform.position + Vector3.up * charController.dy,
                charController.radius,
                dir,
                out hit,
                charController.distance,
                charController.TargetLayerMask))
            {
                // The surface normal is flattened so the push correction stays horizontal.
                Vector3 pushDirection = hit.normal;
                pushDirection.y = 0;
            
                // Removes the input's part along the flattened normal; input (2,0,0) against
                // normal (-1,0,1) projects to (1,0,-1), leaving the slide (1,0,1).
                Vector3 fixedDirection = charController.MoveDirection - Vector3.Project(charController.MoveDirection, pushDirection);
                // Other characters keep only the slide direction at unit length.
                if (entityIndex != entityWorld.PlayerIndex)
                {
                    fixedDirection.Normalize();
                }
                else if ((fixedDirection.x * transform.forward.x < 0) ||
                         (Vector3.Angle(fixedDirection, charController.MoveDirection) > charController.cancelAngle))
                {
                    // For the player the slide is dropped when its x opposes the facing's x or it
                    // turns more than cancelAngle degrees from the input; in the example above,
                    // the 45 degree slide is cancelled when cancelAngle is below 45.
                    fixedDirection = Vector3.zero;
                }
                else
                {
                    // Otherwise the slide keeps the input's speed, so (1,0,1) is rescaled to
                    // length 2, about (1.41,0,1.41).
                    fixedDirection = fixedDirection.normalized * charController.MoveDirection.magnitude;
                }

                charController.MoveDirection = fixedDirection;
                // Horizontal velocity is zeroed on contact while the vertical part is kept.
                body.velocity = Vector3.up * body.velocity.y;
            }
        }

        /// <summary>
        /// A zero MaxRootMotionSpeed turns clamping off; otherwise each axis is clamped to twice
        /// its limit, so a max of (1,0,2) turns (3,0.5,-5) into (2,0,-4), and a zero axis limit
        /// forces that axis to zero.
        /// </summary>
        private Vector3 ClampRootMotionSpeed(ShaqCharacterControllerComponent charController, Vector3 speed)
        {
            if (Vector3.zero != charController.MaxRootMotionSpeed)
            {   // speed clamping
                Vector3 ms = charController.MaxRootMotionSpeed * 2;
                return new Vector3(Mathf.Clamp(speed.x, -ms.x, ms.x),
                                    Mathf.Clamp(speed.y, -ms.y, ms.y),
                                    Mathf.Clamp(speed.z, -ms.z, ms.z));
            }

            return speed;
        }

        /// <summary>
        /// Overwrites the body velocity from animation or configured speeds; nothing happens when
        /// root motion is None, or in Ground mode while airborne.
        /// </summary>
        protected void AddRootMotion(
			int entityIndex,
			ref ShaqCharacterControllerComponent charController, 
			AnimatorProxyBehaviour animatorProxy,
			Rigidbody body, 
			Animator animator,
			Transform transform,
			bool moveBlocked)
        {
            if (ShaqRootMotionEnum.None == charController.RootMotion)
            {
                return;
            }

            if (ShaqRootMotionEnum.Ground == charController.RootMotion && !charController.IsGrounded)
            {
                return;
            }

            // Only grounded characters get a velocity here, so Always mode does nothing further in
            // the air.
            if (charController.IsGrounded)
            {
				string attackType = BattleHelper.GetCurrentAttackType(entityWorld, entityIndex);

				// For states without the NoRootMotion tag the velocity is taken from the proxy's
				// DeltaPosition.
				if (false == animator.GetCurrentAnimatorStateInfo(0).IsTag(NO_ROOT_MOTION_TAG))
                {
                    // In Ground mode the current vertical velocity replaces the delta's y, so
                    // gravity keeps acting.
                    if (ShaqRootMotionEnum.Ground == charController.RootMotion) { animatorProxy.DeltaPosition.y = body.velocity.y; } //  Keep gravity
                    
                        body.velocity = animatorProxy.DeltaPosition;
                        // When a MoveMul mod is active, its configured float scales the whole
                        // velocity; the same scaling follows in the dash and free-move branches.
                        int ii = modComponents[entityIndex].IsActiveAndGetIndex("MoveMul");
                        if (ii >= 0) { body.velocity *= modComponents[entityIndex].CurrentModifiers.InnerList[ii].mod.GetConfigFloatValue(); }
                        
				}
				else if (("dash" == attackType) || ("shaqDash" == attackType) || ("dieselDash" == attackType))
                {
                    // Plain dash uses dashSpeed, while both shaqDash and dieselDash use
                    // dieselDashSpeed, along the facing direction.
                    float speed  = ("dash" == attackType) ? charController.dashSpeed :charController.dieselDashSpeed;
                    body.velocity = transform.forward * speed;

                    int ii = modComponents[entityIndex].IsActiveAndGetIndex("MoveMul");
                    if (ii >= 0) { body.velocity *= modComponents[entityIndex].CurrentModifiers.InnerList[ii].mod.GetConfigFloatValue(); }
                }
                else if (false == moveBlocked) 
                {
                    // A per-armed-state speed of zero falls back to the clamped proxy delta;
                    // otherwise the normalized input is scaled per axis and doubled, so input
                    // (3,0,4) with speed (2,0,3) gives (2.4,0,4.8).
                    Vector3 noRootMotionSpeed = charController.GetNoRootMotionSpeed(animator.GetInteger("Armed"));

                    Vector3 bodySpeed = noRootMotionSpeed==Vector3.zero ? ClampRootMotionSpeed(charController, animatorProxy.DeltaPosition) :
                                                                            Vector3.Scale(charController.MoveDirection.normalized,noRootMotionSpeed)*2;      
                    int ii = modComponents[entityIndex].IsActiveAndGetIndex("MoveMul");
                    if (ii >= 0) { bodySpeed *= modComponents[entityIndex].CurrentModifiers.InnerList[ii].mod.GetConfigFloatValue(); }

                    // Rotates the velocity from world up onto the ground normal so it follows the
                    // slope.
                    Quaternion delta = Quaternion.identity;
					delta.SetFromToRotation(Vector3.up, charController.GroundNormal);
                    
                    bodySpeed = delta * bodySpeed;
                    
                    // While the player gives input, one unit of downward speed is added.
                    if(Vector3.zero != charController.MoveDirection && entityIndex==entityWorld.PlayerIndex) { bodySpeed -= Vector3.up * 1f  ; }
                    // Flying characters keep their vertical velocity so the hover in
                    // HandleGroundedMovement controls height.
                    if(modComponents[entityIndex].IsActive("Flying") || modComponents[entityIndex].IsActive("FlyingEnd")) { bodySpeed.y = body.velocity.y; }
                    body.velocity = bodySpeed;

                   
                }
                else 
                {
                    // A grounded, move-blocked character in a NoRootMotion state that is not
                    // dashing is stopped.
                    body.velocity = Vector3.zero; 
                }
            }
        }


        protected void UpdateAnimator(int entityIndex, ShaqCharacterControllerComponent charController, Animator animator, Rigidbody rigidbody, Vector3 move) {
            // Unlike ProcessEntity, this blocked test ignores the hold component.
            bool isMoveBlocked = ModHelper.IsMoveBlocked(modComponents[entityIndex]);
			ShaqFuGame g = ShaqFuGame.Instance;
			SessionCameraManager session = g.SessionCamera;

            float forwardAmount = charController.forwardAmount;
            float strafeAmount = charController.StrafeAmount;

            int mulIndex = modComponents[entityIndex].IsActiveAndGetIndex("MoveMul");
            // An active MoveMul scales the animator amounts by a fixed 0.8, whatever the mod's own
            // value.
            if (mulIndex >= 0) { forwardAmount *= 0.8f; strafeAmount *= 0.8f;}

            // While blocked the Forward float is set to zero at once, unless an Attack or
            // CanBackMove mod is active; otherwise it is damped toward the target by
            // forwardDampTime.
            if (isMoveBlocked && (false == modComponents[entityIndex].IsActive("Attack")) && (false == modComponents[entityIndex].IsActiveByType("CanBackMove"))) { 
                animator.SetFloat(ForwardFloat, 0); 
            } else { 
                animator.SetFloat(ForwardFloat, forwardAmount, charController.forwardDampTime, Time.deltaTime); 
            }
            AnimatorProxyBehaviour animatorProxy = goComponents[entityIndex].animatorProxyBehaviour;
            if((null != animatorProxy) && (animatorProxy.EventsDict.Count>0)) {
                using (var enumerator = animatorProxy.EventsDict.GetEnumerator())
                {
                    while (enumerator.MoveNext()) {
                        // Events with a count of zero or less are skipped; each handled event is
                        // passed to DelayedClearEvent.
                        if(enumerator.Current.Value<=0) { continue; }
                        if(EVENT_FOOTSTEP==enumerator.Current.Key) {
                            animatorProxy.DelayedClearEvent(enumerator.Current.Key);
                            if (false == string.IsNullOrEmpty(charController.footstepSound))
                            {
                                AudioManager.Instance.PlaySound(charController.footstepSound, rigidbody.position);
                            }
							
                            if (string.IsNullOrEmpty(charController.cameraTrigger) == false)
                            {
                                session.SetTrigger( charController.cameraTrigger );
                            }
							
                            if (string.IsNullOrEmpty(charController.cameraInt) == false)
                            {
                                // cameraInt is read as name=value pairs joined by ';', so
                                // "A=2;B=1" sets A to 2 and B to 1; a pair without '=' or with a
                                // non-integer value throws.
                                string[] pairs = charController.cameraInt.Split(new char[]{ ';' });
                                foreach (string pair in pairs)
                                {
                                    string[] keyValue = pair.Split(new char[]{ '=' });
                                    session.SetInteger(keyValue[0], int.Parse(keyValue[1]));
                                }
                            }
                        } else {
                            animatorProxy.DelayedClearEvent(enumerator.Current.Key);
                            // Other events of the form "sound=name" play that name, replaced by
                            // its entry in soundsDictionaryConfig when one exists.
                            if(enumerator.Current.Key.IndexOf('=')>=0)  {
                                string[] sa = enumerator.Current.Key.Split(new char[]{'=' });
                                if((sa.Length>1) && ("sound"==sa[0])) {
                                    animatorProxy.DelayedClearEvent(enumerator.Current.Key);
                                    string str = sa[1];
                                    Dictionary<string, string> dict = modInventoryComponents[entityIndex].soundsDictionaryConfig;
                                    if((null != dict) && dict.ContainsKey(str)) { str = dict[str];  }
                                    AudioManager.Instance.PlaySound(str, goComponents[entityIndex].transform.position);
                                }
                            }
                        }
                    }
                }
            }

            if (entityWorld.PlayerIndex == entityIndex)
            {
                // The session camera gets the player's unscaled forwardAmount, not the 0.8 scaled
                // value.
                session.SetFloat( ForwardFloat, charController.forwardAmount );
            }

            // Dead characters report OnGround as true whatever their ground state.
            animator.SetBool(OnGroundBool, healthComponents[entityIndex].IsDead || charController.IsGrounded);
            if (ShaqMoveTypeEnum.Strafe == charController.MoveType) {
                if (isMoveBlocked && (false == modComponents[entityIndex].IsActive("Attack")) && (false == modComponents[entityIndex].IsActiveByType("CanBackMove"))) { 
                    animator.SetFloat(StrafeFloat, 0); 
                } else { 
                    animator.SetFloat(StrafeFloat, strafeAmount, charController.forwardDampTime, Time.deltaTime);
                }
            }

            if (false == charController.IsGrounded) { 
                // While airborne, the Jump float carries the vertical velocity.
                animator.SetFloat(JumpFloat, rigidbody.velocity.y); // manual gravity! hard to explain
            }
        }

        /// <summary>
        /// Rotates input into the facing frame: facing right maps (x,y,z) to (-z,y,x) and facing
        /// left to (z,y,-x), so input (1,0,0) facing right and (-1,0,0) facing left both become
        /// (0,0,1), pure forward.
        /// </summary>
        protected void ConvertMoveDirection(ref ShaqCharacterControllerComponent charController, Transform transform) {
            if (charController.LookAtRight)
            {
                charController.MoveDirection = new Vector3(-charController.MoveDirection.z, charController.MoveDirection.y, charController.MoveDirection.x);
            }
            else
            {
                charController.MoveDirection = new Vector3(charController.MoveDirection.z, charController.MoveDirection.y, -charController.MoveDirection.x);
            }
            // Strafe amount is the negated sideways part; facing right, input (0,0,1) becomes
            // (-1,0,0), giving strafe 1.
            charController.StrafeAmount  = -charController.MoveDirection.x;
        }


        protected void Rotate(int entityIndex, ShaqCharacterControllerComponent charController, Transform transform, Animator animator) {
            // A yaw below 180 counts as facing right; when LookAtRight disagrees, the Forward and
            // Strafe floats are negated so the blend flips with the turn.
            if(charController.LookAtRight ^ (transform.eulerAngles.y<180)) { animator.SetFloat(ForwardFloat, - animator.GetFloat(ForwardFloat)); animator.SetFloat(StrafeFloat, - animator.GetFloat(StrafeFloat)); }

		 	// Facing is snapped to yaw 90 for right or 270 for left each frame.
		 	transform.eulerAngles = Vector3.up*(charController.LookAtRight? 90 : 270);


            // Dead characters are then tilted so their up axis matches the ground normal.
            if (healthComponents[entityIndex].IsDead) { 
                Quaternion delta = Quaternion.identity;
				delta.SetFromToRotation(transform.up, charController.GroundNormal);
				transform.rotation = delta * transform.rotation;
			}
        }


        protected void Move(int entityIndex, ref ShaqCharacterControllerComponent charController, Transform transform, Rigidbody body, Animator animator) {
            // No input resets forward and turn amounts and skips projection.
            if (Vector3.zero == charController.MoveDirection) {
                charController.forwardAmount = 0;
                charController.turnAmount = 0;
                return; 
			}
			
			// Input is flattened onto the ground plane before its parts are read.
			charController.MoveDirection = Vector3.ProjectOnPlane(charController.MoveDirection, charController.GroundNormal);
			
			//  Calulate turn angle
			float turn = Mathf.Atan2(charController.MoveDirection.x, charController.MoveDirection.z)*Mathf.Rad2Deg;

            // Forward amount is the z part; turnAmount is atan2(x,z) in degrees, so (1,0,1) gives
            // 45.
            charController.forwardAmount = charController.MoveDirection.z;
            charController.turnAmount = turn;

        }


        protected void HandleAirborneMovement(ref ShaqCharacterControllerComponent charController, Transform transform, Rigidbody body) {
            // Adds (gravityMultiplier - 1) times gravity, so a multiplier of 1 adds nothing extra.
            body.velocity += Physics.gravity * Time.deltaTime * (charController.gravityMultiplier - 1);
            // While rising the ground check distance shrinks to 0.01, and it is restored once
            // vertical speed is zero or falling.
            charController.checkGroundDistance = body.velocity.y <= 0.0 ? charController.originGroundDistance : 0.01f;

            Vector3 velocity = charController.MoveDirection.z * transform.forward * charController.airSpeed;
            velocity.y = body.velocity.y;
            // With forward input, velocity is lerped toward the air target by deltaTime times
            // airControl, e.g. 10 percent per frame at 0.02 s and airControl 5.
            if (0 != charController.MoveDirection.z)
            {
                    body.velocity = Vector3.Lerp(
                        body.velocity,
                        velocity,
                        Time.deltaTime*charController.airControl);
            }
        }


        protected void HandleGroundedMovement(int entityIndex, ref ShaqCharacterControllerComponent charController, Transform transform, Rigidbody body, Animator animator) {
            // Non-player characters may always jump here; the player only when the mod check does
            // not block movement.
            if(false == ModHelper.IsMoveBlocked(modComponents[entityIndex],true) || entityWorld.PlayerIndex != entityIndex) {
                if (charController.IsJumpOrder)
                {
                    // The player can jump only when Armed is not 2 and the current state is tagged
                    // NoRootMotion or CanJump.
                    if(entityWorld.PlayerIndex != entityIndex || (2 != animator.GetInteger("Armed") && (animator.GetCurrentAnimatorStateInfo(0).IsTag(NO_ROOT_MOTION_TAG) || animator.GetCurrentAnimatorStateInfo(0).IsTag(CAN_JUMP_TAG))))
                    {
                        charController.IsJumpOrder = false;

                        // Horizontal jump speed is forward input times jumpSpeed, signed by the
                        // facing's x; z is zero and the vertical speed is jumpPower.
                        body.velocity = new Vector3(charController.MoveDirection.z * charController.jumpSpeed * Mathf.Sign(transform.forward.x), charController.jumpPower, 0);
                        charController.IsGrounded = false;

                        // A short ground distance lets CheckGroundStatus treat the character as
                        // airborne once the jump starts.
                        charController.checkGroundDistance = 0.01f;

                        if (false == string.IsNullOrEmpty(charController.jumpSound))
                        {
                            AudioManager.Instance.PlaySound(charController.jumpSound, transform.position);
                        }
                        if (entityWorld.PlayerIndex == entityIndex) { 
                            // While jumping, the player's GameObject moves to the inactive enemies
                            // layer.
                            int inactiveLayer = SFConstants.LAYER_ENEMIES_INACTIVE; 
							goComponents[entityIndex].gameObject.layer = inactiveLayer;
							// ExpectedInput is read from the stored map, and the local copy is
							// cleared; when it was "Jump", the hint is removed and the
							// expectedInputMods group is applied.
							if(false == string.IsNullOrEmpty(characterControllerComponents[entityIndex].ExpectedInput)) {
                                if(characterControllerComponents[entityIndex].ExpectedInput==JumpFloat) {
									SessionHUDManager hud = ShaqFuGame.Instance.SessionHud;
									hud.ShowHint("{REMOVE_HINT}");
								    charController.ExpectedInput=null;
									ModHelper.ApplyModGroup(entityWorld, entityIndex, "expectedInputMods", entityIndex);
                                }
                           }
                        }
                    }
                }
            }
			
           if(modComponents[entityIndex].IsActive("Flying") || modComponents[entityIndex].IsActive("FlyingEnd")) {
                Vector3 posGround = PhysicsUtils.GetGroundPosition(entityIndex, goComponents[entityIndex].transform.position, 100, 50, -1 );

                Vector3 velocity = body.velocity;

                // Hover target height is the ground below plus altitude.
                float targetY = posGround.y + charController.altitude;
                // The timer advances by one unit per altitudePeriod and wraps into [0,1); with
                // period 2 s, a 0.5 s step adds 0.25, and the entity index shifts the sine phase
                // so fliers do not bob together.
                if((charController.altitudePeriod>0) && (charController.altitudeRange>0)) {
                    charController.AltitudeTimer +=(Time.deltaTime / charController.altitudePeriod);
                    while (charController.AltitudeTimer>=1) { charController.AltitudeTimer-=1; }
                    targetY +=charController.altitudeRange * Mathf.Sin(charController.AltitudeTimer*3.14159265f * 2 + entityIndex);
                }
                // At the target height the factor is -1, so the term is -gravity.y times
                // deltaTime; being above the target pushes down and being below pushes up, in
                // proportion to flyForce.
                velocity.y += Physics.gravity.y * Time.deltaTime * ((goComponents[entityIndex].transform.position.y - targetY) * charController.flyForce - 1);


                // Damping is scaled by frame time; flyDamping 0.5 halves vertical speed per
                // second.
                velocity.y *=Mathf.Pow(1-charController.flyDamping, Time.deltaTime);

                body.velocity = velocity;
            } else { charController.AltitudeTimer = 0;  }
        }
		   

        protected void CheckGroundStatus(int entityIndex, ref ShaqCharacterControllerComponent charController, Transform transform, Rigidbody body, Animator animator) {
            RaycastHit hitInfo;
			// Only ground and default layers count as ground; the bits are distinct, so adding
			// them equals OR.
			int mask  = (1<<SFConstants.LAYER_GROUND) + (1<<SFConstants.LAYER_DEFAULT);

			ModComponent mc = modComponents[entityIndex];
            // Stunned or knocked-down characters are forced grounded on their first frame in the
            // air: an air Attack mod is removed and velocity is zeroed.
            if (mc.IsActive("Stun") || mc.IsActive("Knockdown") || mc.IsActive("Knockdown2"))
            {
                if(false==charController.IsGrounded) {
                    int attackIndex = mc.IsActiveAndGetIndex("Attack");
                    if(attackIndex>=0 && mc.CurrentModifiers.InnerList[attackIndex].mod.GetConfigValue()=="air") {
                        mc.RemoveModifier("Attack", true);
                    }
                    charController.IsGrounded = true;
                    body.velocity = Vector3.zero;
                    charController.checkGroundDistance = charController.originGroundDistance;
                }
                // If no ground lies within checkGroundDistance below, extra gravity is applied as
                // in the airborne case.
                if (!Physics.SphereCast(transform.position + Vector3.up*0.5f, 0.4f, Vector3.down, out hitInfo, charController.checkGroundDistance, mask))
                {   //  Manual gravity  because slowing rigidbody velocity
                    body.velocity += Physics.gravity * Time.deltaTime * (charController.gravityMultiplier - 1);
                }
            }
            else if (mc.IsActive("Flying") || mc.IsActive("FlyingEnd")) {
                // Flying characters count as grounded, so the hover code in HandleGroundedMovement
                // runs.
                if (false==charController.IsGrounded)
                {
                    charController.IsGrounded = true; 
                }
            } 
            else
            {
				
				// raycast A
                if (Physics.SphereCast(transform.position + Vector3.up*1f, 0.4f, Vector3.down, out hitInfo, charController.checkGroundDistance+0.5f, mask))
                {
                    // Ground counts when a 0.4-radius sphere cast from one unit up hits within
                    // checkGroundDistance + 0.5; its normal is stored.
                    charController.GroundNormal = hitInfo.normal;

                    if (false==charController.IsGrounded)
                    {
                        // When IsJumpOrder is not set, a landing with an active air attack removes
                        // it and adds a jumpKickPenaltyTime stun, a queued air attack is dropped
                        // with no stun, and any other landing adds a jumpPenaltyTime stun.
                        if(false==charController.IsJumpOrder) { 
                            int waitIndex = mc.IsWaitingAndGetIndex("Attack");
                            
                            int attackIndex = mc.IsActiveAndGetIndex("Attack");
                            if(attackIndex>=0 && mc.CurrentModifiers.InnerList[attackIndex].mod.GetConfigValue()=="air") {
                                mc.RemoveModifier("Attack", true);
                                mc.AddModifier(new BaseMod("Stun", charController.jumpKickPenaltyTime), 0, null, Vector3.zero);
                            }
                            else if(waitIndex>=0 && mc.WaitingModifiers.InnerList[waitIndex].mod.GetConfigValue()=="air") {
                                mc.WaitingModifiers.RemoveIndexAt(waitIndex);
                            } else { 
                               mc.AddModifier(new BaseMod("Stun", charController.jumpPenaltyTime), 0, null, Vector3.zero);
                            }

                            modComponents.SetElement(entityIndex, mc); 
                        }

                        // The landing sound plays on every air-to-ground change in this branch.
                        if (false == string.IsNullOrEmpty(charController.landingSound))
                        {
                            AudioManager.Instance.PlaySound(charController.landingSound, transform.position);
                        }
                    }
                    charController.IsGrounded = true;
                }
				else 
                {
                    // With no ground hit, the normal resets to world up and the character is
                    // airborne.
                    charController.GroundNormal = Vector3.up;
                    charController.IsGrounded = false;
                }
            }
        }


        /// <summary>
        /// Deactivated entities stop moving: linear and angular velocity are zeroed and the
        /// rigidbody is put to sleep.
        /// </summary>
        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);
            goComponents[entityIndex].rigidBody.velocity = Vector3.zero;
            goComponents[entityIndex].rigidBody.angularVelocity = Vector3.zero;
            goComponents[entityIndex].rigidBody.Sleep();
        }

        public void ProcessLate()
        {
            for (int i = 0; i < shadows.Count; i++)
            {
                shadows[i].eulerAngles = Vector3.right * 90;
            }
        }
    }
}
