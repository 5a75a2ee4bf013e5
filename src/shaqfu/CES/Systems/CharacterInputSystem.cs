/*
 * Turns keyboard, gamepad and on-screen axis input into orders on the player entity's components
 * each frame. ProcessEntity skips inactive entities, cutscenes and entities whose hold context has
 * a target, then routes by active mod to dance input, diesel input or regular input. Regular and
 * diesel processing run movement and jump first and stop when a jump order is set, then handle
 * dodge, then the attack buttons, each writing an order string into
 * BattleComponent.InputAttackOrder. InputButtonName records which button started an action, so
 * holding that button repeats the order and releasing it clears the record. The double-tap dodge
 * state lives on the system, not on the entity, so every entity this system processes shares it.
 */
using System;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class CharacterInputSystem : com.lordazo.DRAROLOR.CES.Systems.PlayerSystem
    {
        private EventedList<ShaqCharacterControllerComponent> characterControllerComponents;
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<BattleComponent> battleComponents;
        private EventedList<CameraTrackingComponent> trackingComponents;
        private EventedList<BattleStatsComponent> battleStatsComponents;
        private EventedList<EnergyComponent> energyComponents;
        private EventedList<ModComponent> modComponents;
        private EventedList<ModInventoryComponent> modInventoryComponents;
        private EventedList<ContextActionComponent> contextActionComponents;
        private EventedList<AutoContextActionComponent> autoContextActionComponents;
        private EventedList<AttackComponent> attackComponents;
        private EventedList<HoldComponent> holdComponents;
        private EventedList<HoldContextComponent> holdContextComponents;
        private EventedList<DanceComponent> danceComponents;
        private EventedList<ShaqDieselComponent> dieselComponents;

        /// <summary>
        /// Set once the vertical axis is back within inputTreshold of zero; a tap counts only after
        /// that, so holding the stick does not register again every frame.
        /// </summary>
        private bool waitForPress;
        /// <summary>
        /// Direction of the last counted tap: 1 up, -1 down, 0 none.
        /// </summary>
        private int dir;
        /// <summary>
        /// Counts down on every SetupDodge call and may go negative; a second tap in the same
        /// direction while it is still positive triggers a dodge.
        /// </summary>
        private float timer;
        /// <summary>
        /// A tap counts when the axis passes 1 - inputTreshold, and the second tap must come within
        /// timeTreshold seconds.
        /// </summary>
        private float inputTreshold = 0.25f;
        private float timeTreshold = 0.25f;
        /// <summary>
        /// Gamepad buttons of each action, after InputManager's fixed joystick mapping (button 0 A,
        /// 1 B, 2 X, 3 Y, 4 LB).
        /// </summary>
        private Dictionary<string, string[]> _actionToGamepad = new Dictionary<string, string[]>
        {
            { "Attack", new[] { "X Button" } },
            { "SuperAttack", new[] { "Y Button" } },
            { "PowerAttack", new[] { "B Button" } },
            { "Dash", new[] { "LB Button" } },
        };
        
        /// <summary>
        /// Caches every component list the input methods index; it must run before ProcessEntity.
        /// </summary>
        protected override void Begin()
        {
            base.Begin();
            characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
            trackingComponents = entityWorld.ComponentsManager.GetComponentsMapByType<CameraTrackingComponent>();
            battleStatsComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleStatsComponent>();
            energyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EnergyComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            contextActionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ContextActionComponent>();
            autoContextActionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AutoContextActionComponent>();
            attackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>();
            holdComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HoldComponent>();
            holdContextComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HoldContextComponent>();
            danceComponents = entityWorld.ComponentsManager.GetComponentsMapByType<DanceComponent>();
            dieselComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqDieselComponent>();
        }

        /// <summary>
        /// Builds the move direction from the vertical and horizontal axes, updates facing, and
        /// stores both changed components back.
        /// </summary>
        protected void SetupMovement(int entityIndex)
        {
            ShaqCharacterControllerComponent characterComponent = characterControllerComponents[entityIndex];
            CameraTrackingComponent trackingComponent = trackingComponents[entityIndex];

            float v = 0;
            float h = 0;
            
            //Normal movement axis
            if (characterComponent.IsInputAllowed("Vertical"))
            {
                v += CnControls.CnInputManager.GetAxis("Vertical");
                v = Mathf.Clamp(v, -1f, 1f);
            }
            
            if (characterComponent.IsInputAllowed("Horizontal"))
            {
                h += CnControls.CnInputManager.GetAxis("Horizontal");
                // A horizontal button going down this frame overrides the axis, forcing h to 1 or
                // -1 whatever the axis reads.
                if (GetButtonDown("HorizontalPositive"))
                {
                    h = 1;
                }
                
                if (GetButtonDown("HorizontalNegative"))
                {
                    h = -1;
                }

                h = Mathf.Clamp(h, -1f, 1f);
            }

            // Set even when horizontal input is not allowed, in which case it becomes 0.
            trackingComponent.MoveSpeedX = h;
            
            //Direction calculation
            characterComponent.MoveDirection = new Vector3(h, 0, v);

            // An active hold zeroes the direction, and the same hold also makes isMoveBlocked true
            // below, so facing does not change either.
            if (holdComponents[entityIndex].IsCreated 
                && holdComponents[entityIndex].IsActive())
            {
                characterComponent.MoveDirection = Vector3.zero;
            }

            //Direction normalization
            if (characterComponent.MoveDirection != Vector3.zero)
            {
                characterComponent.MoveDirection.Normalize();
            }

            bool isMoveBlocked = ModHelper.IsMoveBlocked(modComponents[entityIndex]) || holdComponents[entityIndex].IsActive();
            //Turn left or right
            if (!isMoveBlocked)
            {
                // Facing may change in the air at any time, but on the ground only when no Attack
                // mod is active; h of 0 keeps the current facing.
                if (!modComponents[entityIndex].IsActive("Attack") || !characterComponent.IsGrounded)
                {
                    if (characterComponent.LookAtRight && h < 0)
                    {
                        characterComponent.LookAtRight = false;
                    }
                    else if (!characterComponent.LookAtRight && h > 0)
                    {
                        characterComponent.LookAtRight = true;
                    }
                }
            }

            characterControllerComponents.SetElement(entityIndex, characterComponent);
            trackingComponents.SetElement(entityIndex, trackingComponent);
        }

        /// <summary>
        /// A press sets IsJumpOrder and a release clears it; if both happen in the same frame the
        /// release is checked last and the order ends false.
        /// </summary>
        protected void SetupJump(int entityIndex)
        {
            ShaqCharacterControllerComponent characterComponent = characterControllerComponents[entityIndex];
            if(!characterComponent.IsInputAllowed("Jump")) return;

            //Button Jump
            if (InputManager.Instance.GetKeyboardButtonDown("Jump") || InputManager.Instance.GetGamepadButtonDown("A Button"))
            {
                characterComponent.IsJumpOrder = true;
                // JumpKick is reset here and set to 1 by an airborne attack in
                // ProcessRegularInput.
                goComponents[entityIndex].animator.SetFloat("JumpKick", 0);
            }
            if (InputManager.Instance.GetKeyboardButtonUp("Jump") || InputManager.Instance.GetGamepadButtonUp("A Button"))
            {
                characterComponent.IsJumpOrder = false;
            }            

            characterControllerComponents.SetElement(entityIndex, characterComponent);
        }

        protected void SetupDodge(int entityIndex)
        {
            ShaqCharacterControllerComponent characterComponent = characterControllerComponents[entityIndex];
            BattleComponent battleComponent = battleComponents[entityIndex];

            if (!characterComponent.IsInputAllowed("Vertical")) return;

            // Any right-stick vertical input dodges at once: LookAtRight XOR (axis < 0) picks the
            // side, so facing right with +0.5 gives leftDodge and with -0.5 gives rightDodge.
            var gamepadAxis = InputManager.Instance.GetGamepadAxis("Right Stick Vertical");
            if (gamepadAxis != 0)
            {
                // Blocked only when the entity is armed and DisableDodge is set together; it then
                // falls through to the double-tap path, which has the same check.
                if (!(goComponents[entityIndex].animator.GetInteger("Armed") > 0 && characterComponent.DisableDodge))
                {                    
                    battleComponent.InputAttackOrder = (characterComponent.LookAtRight ^ gamepadAxis < 0) ? "leftDodge" : "rightDodge";
                    battleComponents.SetElement(entityIndex, battleComponent);
                    return;
                }
            }

            float v = 0f;

            // Keyboard, left stick and d-pad are summed and clamped, so using several at once
            // still stays within -1 to 1.
            v += InputManager.Instance.GetKeyboardAxis( "Vertical");
            v += InputManager.Instance.GetGamepadAxis( "Left Stick Vertical");
            v += InputManager.Instance.GetGamepadAxis( "D-Pad Vertical");
            v = Mathf.Clamp(v, -1f, 1f);

            timer -= Time.deltaTime;
            if (waitForPress)
            {
                // With inputTreshold 0.25 an up tap needs v > 0.75, a down tap v < -0.75, and
                // rearming needs |v| < 0.25.
                if (v > 1f - inputTreshold)
                {
                    // Trace: the first up tap finds timer <= 0, so it sets timer 0.25 and dir 1;
                    // after returning to neutral, a second up tap within 0.25 s dodges and resets
                    // dir and timer to 0.
                    if (dir >= 0)
                    {
                        if (timer > 0)
                        {
                            dir = 0;
                            timer = 0;
                            if (!(goComponents[entityIndex].animator.GetInteger("Armed") > 0 && characterComponent.DisableDodge))
                            {
                                // An up double-tap dodges left when facing right, and right
                                // otherwise.
                                battleComponent.InputAttackOrder = (characterComponent.LookAtRight) ? "leftDodge" : "rightDodge";
                                battleComponents.SetElement(entityIndex, battleComponent);
                                return;
                            }
                        }
                        else
                        {
                            timer = timeTreshold;
                            dir = 1;
                        }
                    }
                    else
                    {
                        // A tap opposite to the last one restarts the window for the new direction
                        // and does not dodge.
                        timer = timeTreshold;
                        dir = 1;
                    }
                    // Also reached when the dodge was blocked by the armed check, leaving dir and
                    // timer at 0, so the next tap starts over.
                    waitForPress = false;
                }
                if (v < inputTreshold - 1f)
                {
                    if (dir <= 0)
                    {
                        if (timer > 0)
                        {
                            dir = 0;
                            timer = 0;
                            if (!(goComponents[entityIndex].animator.GetInteger("Armed") > 0 && characterComponent.DisableDodge))
                            {
                                battleComponent.InputAttackOrder = (characterComponent.LookAtRight) ? "rightDodge" : "leftDodge";
                                battleComponents.SetElement(entityIndex, battleComponent);
                                return;
                            }
                        }
                        else
                        {
                            timer = timeTreshold;
                            dir = -1;
                        }
                    }
                    else
                    {
                        timer = timeTreshold;
                        dir = -1;
                    }
                    waitForPress = false;
                }
            }
            else
            {
                // Rearms tap detection only after the stick returns near neutral.
                if (Mathf.Abs(v) < inputTreshold)
                {
                    waitForPress = true;
                }
            }

            characterControllerComponents.SetElement(entityIndex, characterComponent);
        }

        /// <summary>
        /// When received kicks reach avoidStunLockKickCount it applies the avoidStunLock mod group
        /// and resets the count to 0; a limit of 0 or less applies the group on every call.
        /// </summary>
        protected void SetupStunAvoid(int entityIndex)
        {
            if (battleStatsComponents[entityIndex].ReceivedKicksCount >= characterControllerComponents[entityIndex].avoidStunLockKickCount)
            {
                ModHelper.ApplyModGroup(entityWorld, entityIndex, "avoidStunLock", entityIndex);
                BattleStatsComponent battleStatsComponent = battleStatsComponents[entityIndex];
                battleStatsComponent.ReceivedKicksCount = 0;
                battleStatsComponents.SetElement(entityIndex, battleStatsComponent);
            }
        }

        /// <summary>
        /// Records the button only on the frame it goes down, so held repeats do not rewrite it.
        /// </summary>
        protected void SaveInputButtonName(ref BattleComponent battleComponent, string buttonName)
        {
            if (GetButtonDown(buttonName))
            {
                battleComponent.InputButtonName = buttonName;
            }
        }

        /// <summary>
        /// Clears and stores the record only when the released button is the recorded one,
        /// returning true in that case; releasing another button leaves the record as it is.
        /// </summary>
        protected bool ClearInputButtonName(ref BattleComponent battleComponent, int entityIndex, string buttonName)
        {
            bool value = false;
            if (GetButtonUp(buttonName) && buttonName == battleComponent.InputButtonName)
            {
                battleComponent.InputButtonName = string.Empty;
                battleComponents.SetElement(entityIndex, battleComponent);
                value = true;
            }
            return value;
        }


        /// <summary>
        /// True if the keyboard action or any gamepad button mapped to it went down this frame;
        /// GetButtonUp and GetButton below follow the same order for release and held state.
        /// </summary>
        private bool GetButtonDown(string actionName)
        {
            if (InputManager.Instance.GetKeyboardButtonDown(actionName))
            {
                return true;
            }

            if (_actionToGamepad.ContainsKey(actionName) && _actionToGamepad[actionName] != null)
            {
                foreach (string s in _actionToGamepad[actionName])
                {
                    if (InputManager.Instance.GetGamepadButtonDown(s))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        
        private bool GetButtonUp(string actionName)
        {
            if (InputManager.Instance.GetKeyboardButtonUp(actionName))
            {
                return true;
            }

            if (_actionToGamepad.ContainsKey(actionName) && _actionToGamepad[actionName] != null)
            {
                foreach (string s in _actionToGamepad[actionName])
                {
                    if (InputManager.Instance.GetGamepadButtonUp(s))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool GetButton(string actionName)
        {
            if (InputManager.Instance.GetKeyboardButton(actionName))
            {
                return true;
            }

            if (_actionToGamepad.ContainsKey(actionName) && _actionToGamepad[actionName] != null)
            {
                foreach (string s in _actionToGamepad[actionName])
                {
                    if (InputManager.Instance.GetGamepadButton(s))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Movement and jump always run; on a frame with a jump order the method returns early, so
        /// dodge, attacks and SetupStunAvoid are skipped.
        /// </summary>
        protected void ProcessRegularInput(int i, bool holdAttack = false, bool canInterrupt = false)
        {
            SetupMovement(i);
            SetupJump(i);

            if (characterControllerComponents[i].IsJumpOrder) return;

            SetupDodge(i);

            // Read after the Setup calls have written back, so these locals include a dodge order
            // that SetupDodge may have just set.
            ShaqCharacterControllerComponent characterComponent = characterControllerComponents[i];
            BattleComponent battleComponent = battleComponents[i];

            //Attack
            bool attackInput = (GetButtonDown("Attack") || (GetButton("Attack") && "Attack" == battleComponent.InputButtonName)) && characterComponent.IsInputAllowed("Attack");
            // Without holdAttack a held Attack repeats only while InputButtonName is Attack; with
            // holdAttack any held Attack counts, and ProcessEntity passes true in both of its
            // calls.
            if (holdAttack)
            {
                attackInput = (GetButtonDown("Attack") || GetButton("Attack")) && characterComponent.IsInputAllowed("Attack");
            }
            if (attackInput)
            {
                if (characterComponent.IsGrounded)
                {
                    bool attackOverriden = false;

                    // Priority on the ground: finisher target, then ReplaceOrder, then the auto
                    // context NewOrder, and only if none applies the armed order or plain attack.
                    int finisherId = contextActionComponents[i].TargetFinisherEntityIndex;
                    if (finisherId >= 0)
                    {
                        string orderOverride = contextActionComponents[i].FinisherBattleOrder;
                        battleComponent.InputAttackOrder = orderOverride;
                        battleComponent.TargetIndex = finisherId;
                        attackOverriden = true;
                    }
                    else if (!string.IsNullOrEmpty(contextActionComponents[i].ReplaceOrder))
                    {
                        string orderOverride = contextActionComponents[i].ReplaceOrder;
                        if (!string.IsNullOrEmpty(orderOverride))
                        {
                            battleComponent.InputAttackOrder = orderOverride;
                            // finisherId is below zero on this branch, so TargetIndex receives
                            // that negative value.
                            battleComponent.TargetIndex = finisherId;
                            attackOverriden = true;
                        }
                    }
                    else if (!string.IsNullOrEmpty(autoContextActionComponents[i].NewOrder))
                    {
                        battleComponent.InputAttackOrder = autoContextActionComponents[i].NewOrder;
                        attackOverriden = true;
                    }

                    if (!attackOverriden)
                    {
                        //Armed attack
                        if (goComponents[i].animator.GetInteger("Armed") > 0)
                        {
                            battleComponent.InputAttackOrder = battleComponent.GetArmedOrder();
                        }
                        else
                        {
                            battleComponent.InputAttackOrder = "attack";
                        }
                    }
                }
                else
                {
                    // In the air only an unarmed entity gets an order, a jump kick; an armed one
                    // gets none, yet the button name is still saved below.
                    if (goComponents[i].animator.GetInteger("Armed") <= 0)
                    {
                        battleComponent.InputAttackOrder = "jump";
                        goComponents[i].animator.SetFloat("JumpKick", 1);
                    }
                }

                SaveInputButtonName(ref battleComponent, "Attack");
                battleComponents.SetElement(i, battleComponent);
            }
            //Interrupt Attack Cancel
            else if (canInterrupt && GetButtonUp("Attack"))
            {
                // Used when canInterrupt is set (the Shaqtus mod in ProcessEntity): releasing
                // Attack cuts the AnimationAttack mod down to 0.08 s remaining.
                var instance = modComponents[i].IsActiveAndGetIndex("AnimationAttack");
                if (instance >= 0)
                {
                    modComponents[i].CurrentModifiers.InnerList[instance].TimeRemain = 0.08f;
                }
            }
            
            ClearInputButtonName(ref battleComponent, i, "Attack");

            //Super
            if (GetButtonDown("SuperAttack") || (GetButton("SuperAttack") && "SuperAttack" == battleComponent.InputButtonName))
            {
                // The button name is saved even in the air, so holding SuperAttack through landing
                // issues super once grounded; Dash and PowerAttack below follow the same pattern.
                if (characterComponent.IsInputAllowed("SuperAttack"))
                {
                    if (characterComponent.IsGrounded)
                    {
                        battleComponent.InputAttackOrder = "super";
                        battleComponents.SetElement(i, battleComponent);
                    }
                    SaveInputButtonName(ref battleComponent, "SuperAttack");
                    battleComponents.SetElement(i, battleComponent);
                }
            }

            ClearInputButtonName(ref battleComponent, i, "SuperAttack");

            //Dash
            if (GetButtonDown("Dash") || (GetButton("Dash") && "Dash" == battleComponent.InputButtonName))
            {
                if (characterComponent.IsInputAllowed("Dash"))
                {
                    if (characterComponent.IsGrounded)
                    {
                        battleComponent.InputAttackOrder = "dash";
                        battleComponents.SetElement(i, battleComponent);
                    }
                    SaveInputButtonName(ref battleComponent, "Dash");
                    battleComponents.SetElement(i, battleComponent);
                }
            }

            ClearInputButtonName(ref battleComponent, i, "Dash");

            //PowerAttack
            if (GetButtonDown("PowerAttack") || (GetButton("PowerAttack") && "PowerAttack" == battleComponent.InputButtonName))
            {
                if (characterComponent.IsInputAllowed("PowerAttack"))
                {
                    if (characterComponent.IsGrounded)
                    {
                        // A power attack needs PowerHintIndex <= 0 and a non-empty name for
                        // CurrentPowerIndex; when armed, the armed order replaces the power attack
                        // name.
                        if (battleComponent.PowerHintIndex <= 0)
                        {
                            var powerAttackName = battleStatsComponents[i].GetPowerAttackName(battleComponent.CurrentPowerIndex);
                            if (!string.IsNullOrEmpty(powerAttackName))
                            {
                                if (goComponents[i].animator.GetInteger("Armed") > 0)
                                {
                                    battleComponent.InputAttackOrder = battleComponent.GetArmedOrder();
                                }
                                else
                                {
                                    battleComponent.InputAttackOrder = powerAttackName;
                                }
                                battleComponents.SetElement(i, battleComponent);
                            }
                        }
                    }
                    SaveInputButtonName(ref battleComponent, "PowerAttack");
                    battleComponents.SetElement(i, battleComponent);
                }
            }

            ClearInputButtonName(ref battleComponent, i, "PowerAttack");

            //Context attack
            var targetId = contextActionComponents[i].TargetEntityIndex;
            // Context attacks need a target. Either trigger beyond 0.2 also starts one, but only
            // while no button is recorded. Triggers are not in the gamepad map, so
            // SaveInputButtonName does not record them, and a held trigger reissues the order
            // every frame.
            if (targetId >= 0)
            {
                if (GetButtonDown("ContextAttack") || (GetButton("ContextAttack") && "ContextAttack" == battleComponent.InputButtonName) || 
                    ((InputManager.Instance.GetGamepadAxisRaw("Left Trigger") > 0.2f ||
                      InputManager.Instance.GetGamepadAxisRaw("Right Trigger") > 0.2f) &&
                      string.IsNullOrEmpty(battleComponent.InputButtonName)))
                {
                    // Airborne input gives no order, but the button name is still saved.
                    if (characterComponent.IsGrounded)
                    {
                        battleComponent.InputAttackOrder = contextActionComponents[i].BattleOrder;
                        battleComponent.TargetIndex = targetId;
                    }
                    SaveInputButtonName(ref battleComponent, "ContextAttack");
                    battleComponents.SetElement(i, battleComponent);
                }
            }

            ClearInputButtonName(ref battleComponent, i, "ContextAttack");
            
            // Runs only on frames without a jump order, because of the early return above.
            SetupStunAvoid(i);
        }

        /// <summary>
        /// The first pressed of Attack, PowerAttack, ContextAttack and SuperAttack, checked in that
        /// order, becomes the dance order.
        /// </summary>
        protected void ProcessDanceInput(int entityIndex)
        {
            DanceComponent danceComponent = danceComponents[entityIndex];

            //Attack
            if (GetButtonDown("Attack"))
            {
                danceComponent.InputOrder = "Attack";
            }
            //PowerAttack
            else if (GetButtonDown("PowerAttack"))
            {
                danceComponent.InputOrder = "PowerAttack";
            }
            //Context attack
            else if (GetButtonDown("ContextAttack"))
            {
                danceComponent.InputOrder = "ContextAttack";
            }
            //Super attack
            else if (GetButtonDown("SuperAttack"))
            {
                danceComponent.InputOrder = "SuperAttack";
            }

            // InputOrder may still hold an earlier order, which is then written back unchanged.
            if (!string.IsNullOrEmpty(danceComponent.InputOrder))
            {
                danceComponents.SetElement(entityIndex, danceComponent);
            }
        }

        /// <summary>
        /// Precedence is dance, then diesel, then regular input, where Shaqtus additionally allows
        /// interrupting an attack on release.
        /// </summary>
        public override void ProcessEntity(int i)
        {
            if(!entityWorld.IsEntityActive(i)) return;
            if (ZoneManager.Instance.IsCutsceneActive.HasValue && ZoneManager.Instance.IsCutsceneActive.Value) return;
            // While the hold context has a target, all input for the entity is ignored.
            if (holdContextComponents != null && holdContextComponents[i].TargetIndex >= 0) return;
            
            if (modComponents[i].IsActive("DanceMove"))
            {
                ProcessDanceInput(i);
                return;
            }
            
            if (modComponents[i].IsActive("ShaqDiesel"))
            {
                ProcessShaqDiesel(i);
                return;
            }

            if (modComponents[i].IsActive("Shaqtus"))
            {
                ProcessRegularInput(i, true, true);
            }
            else
            {
                ProcessRegularInput(i, true);
            }
            return;
        }

        /// <summary>
        /// Like regular input, but dodge only when the diesel component allows it, and attack
        /// orders come from the diesel component.
        /// </summary>
        private void ProcessShaqDiesel(int entityIndex)
        {
            //Setup standard movements
            SetupMovement(entityIndex);
            SetupJump(entityIndex);

            if (characterControllerComponents[entityIndex].IsJumpOrder) return;

            //Dodge only when it is available
            if (dieselComponents[entityIndex].isDodgeAvailable)
                SetupDodge(entityIndex);

            //Calculate pressure key
            var pressureKey = dieselComponents[entityIndex];
            // The pressure key uses the energy percent rounded up, e.g. 42.1 gives 43.
            pressureKey.CalculateCurrentPressureKey((int) Mathf.Ceil(energyComponents[entityIndex].Percent));
            dieselComponents.SetElement(entityIndex, pressureKey);

            //Get components
            ShaqCharacterControllerComponent characterComponent = characterControllerComponents[entityIndex];
            BattleComponent battleComponent = battleComponents[entityIndex];

            //Attack
            if (GetButtonDown("Attack") || GetButton("Attack"))
            {
                // A held Attack issues the diesel attack order on every grounded frame, without
                // checking InputButtonName.
                if (characterComponent.IsGrounded)
                {
                    battleComponent.InputAttackOrder = dieselComponents[entityIndex].GetAttackOrder();
                    SaveInputButtonName(ref battleComponent, "Attack");
                    battleComponents.SetElement(entityIndex, battleComponent);
                }
            }
            else if (GetButtonUp("Attack"))
            {
                // Releasing Attack clears the order, shortens the Attack mod to 0.02 s and each
                // AnimationAttack0-2 mod to 0.08 s.
                battleComponent.InputAttackOrder = null;
                battleComponents.SetElement(entityIndex, battleComponent);
                //Cancel attack
                var instance = -1;
                instance = modComponents[entityIndex].IsActiveAndGetIndex("Attack");
                if (instance >= 0 )
                {
                    modComponents[entityIndex].CurrentModifiers.InnerList[instance].TimeRemain = 0.02f;
                }
                instance = modComponents[entityIndex].IsActiveAndGetIndex("AnimationAttack0");
                if (instance >= 0)
                {
                    modComponents[entityIndex].CurrentModifiers.InnerList[instance].TimeRemain = 0.08f;
                }
                
                instance = modComponents[entityIndex].IsActiveAndGetIndex("AnimationAttack1");
                if (instance >= 0)
                {
                    modComponents[entityIndex].CurrentModifiers.InnerList[instance].TimeRemain = 0.08f;
                }
                
                instance = modComponents[entityIndex].IsActiveAndGetIndex("AnimationAttack2");
                if (instance >= 0)
                {
                    modComponents[entityIndex].CurrentModifiers.InnerList[instance].TimeRemain = 0.08f;
                }
            }

            //PowerAttack
            if (GetButtonDown("PowerAttack") || GetButtonDown("SuperAttack"))
            {
                if (characterComponent.IsGrounded)
                {
                    // PowerAttack and SuperAttack both give the power order, but the name saved is
                    // PowerAttack, and only when PowerAttack itself went down.
                    battleComponent.InputAttackOrder = dieselComponents[entityIndex].GetPowerOrder();
                    battleComponents.SetElement(entityIndex, battleComponent);
                    SaveInputButtonName(ref battleComponent, "PowerAttack");
                }
            }

            ClearInputButtonName(ref battleComponent, entityIndex, "PowerAttack");

            //Dash
            bool isDashOrdered = false;
            if (GetButtonDown("Dash") || (GetButton("Dash") && "Dash" == battleComponent.InputButtonName))
            {
                if (characterComponent.IsInputAllowed("Dash"))
                {
                    if (characterComponent.IsGrounded)
                    {
                        // The dash costs energy: the order is set only when the dieselDash
                        // attack's energyCost is at most the current energy.
                        var attackIndex = battleComponent.GetAttackIndex(battleComponent.attackOrdersDict["dieselDash"]);
                        var enoughEnergy = attackComponents[attackIndex].energyCost <= energyComponents[entityIndex].energy;
                        if (enoughEnergy)
                        {
                            battleComponent.InputAttackOrder = "dieselDash";
                            battleComponents.SetElement(entityIndex, battleComponent);
                        }
                    }
                    SaveInputButtonName(ref battleComponent, "Dash");
                    battleComponents.SetElement(entityIndex, battleComponent);
                    // Marked even when the entity is airborne or lacks energy, which skips the
                    // IsDashing update below for this frame.
                    isDashOrdered = true;
                }
            }

            // Otherwise IsDashing mirrors whether Dash is held; pressureKey still carries the
            // pressure key computed above, so storing it again keeps that result.
            if (!isDashOrdered)
            {
                if (GetButton("Dash"))
                {
                    pressureKey.IsDashing = true;
                    dieselComponents.SetElement(entityIndex, pressureKey);
                }
                else
                {
                    pressureKey.IsDashing = false;
                    dieselComponents.SetElement(entityIndex, pressureKey);
                }
            }

            ClearInputButtonName(ref battleComponent, entityIndex, "Dash");
        }
    }
}
