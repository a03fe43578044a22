/*
 * Moves a GlobalUser's CharacterController in free locomotion. Each update copies movement stats
 * from the entity and picks walk or run speed scaled by input strength. It then applies gravity,
 * moves, and turns toward the camera-relative input. Impacts from _AddForce add to velocity and
 * decay each frame. The struct keeps its smoothing state in its own fields, so the same instance
 * must run every frame.
 */
using MelvoLor;
using MelvoLor.Utility;
using UnityEngine;
using static UnityEngine.Debug;

namespace IxvaVo
{
    public struct Device_User_CharacterController_Free_Movement
    {
        public GlobalUser thisGlobalUser;
        public Transform cameraTransform;
        [HeaderAttribute("Input Normalized - Direction")]
        [SpaceAttribute(10)]
        [TooltipAttribute("Smooths Input In Various Direction")]
        [ReadOnly_Utility]
        [SerializeField]
        Vector2 inputDirection;
        [SpaceAttribute(10)]
        float Movement_Speed;
        [ReadOnly_Utility]
        [SerializeField]
        float walkSpeed;
        [ReadOnly_Utility]
        [SerializeField]
        float runSpeed;
        [ReadOnly_Utility]
        [SerializeField]
        float speedVelocity_Ref;
        [ReadOnly_Utility]
        [SerializeField]
        float accelerationTime;
        [ReadOnly_Utility]
        [SerializeField]
        float turnSmoothTime;
        [ReadOnly_Utility]
        [SerializeField]
        float turnSmoothVelocity_Ref;
        [ReadOnly_Utility]
        [SerializeField]
        float speedSmoothTime;
        [ReadOnly_Utility]
        [SerializeField]
        float speedSmoothVelocity;
        [ReadOnly_Utility]
        [SerializeField]
        float current_Speed;
        [ReadOnly_Utility]
        [SerializeField]
        float gravity;
        [ReadOnly_Utility]
        public float Y_Axis_Gravity;
        [ReadOnly_Utility]
        [SerializeField]
        Vector3 velocity;
        [ReadOnly_Utility]
        [SerializeField]
        public Vector3 currentImpact;
        [ReadOnly_Utility]
        [SerializeField]
        float damping;
        [ReadOnly_Utility]
        [SerializeField]
        float mass;

        public void Set_Default_Values(GlobalUser globalUser)
        {
            damping = 5f;
            mass = 1.0f;
            this.thisGlobalUser = globalUser;
            // Stores a copy of this struct on the user; damping, mass and the user link are set
            // first so the copy carries them.
            this.thisGlobalUser.device_User_CharacterController_Free_Movement = this;
        }

        public void _Update_Free_Movement_(Vector2 normalized_Keyboard_HorizontalVertical_Input)
        {

            if (thisGlobalUser == null || thisGlobalUser._Entity == null)
            {
                if (thisGlobalUser != null)
                    thisGlobalUser.Write("null user or entity ref for free movement update");
                return;
            }

            accelerationTime = thisGlobalUser._Entity.IdentityData.Character.Body.MOVEMENT_STATS.acceleration_Time;
            turnSmoothTime = thisGlobalUser._Entity.IdentityData.Character.Body.MOVEMENT_STATS.turn_SmoothTime;
            speedSmoothTime = thisGlobalUser._Entity.IdentityData.Character.Body.MOVEMENT_STATS.speed_SmoothTime;
            gravity = thisGlobalUser._Entity.IdentityData.Character.Body.MOVEMENT_STATS.gravity;
            walkSpeed = thisGlobalUser._Entity.IdentityData.Character.Body.MOVEMENT_STATS.walk_Speed;
            runSpeed = thisGlobalUser._Entity.IdentityData.Character.Body.MOVEMENT_STATS.run_Speed;


            inputDirection = normalized_Keyboard_HorizontalVertical_Input;
            // Example: walk 2, run 6 and input magnitude 0.5 give a speed of 1 when walking, or 3
            // with Left Shift held.
            Movement_Speed = (thisGlobalUser.device_User_KeyBoard_Mouse_Input.LeftShift_Press ? runSpeed : walkSpeed) * inputDirection.magnitude;



            // Gravity is updated before _Move, so this frame's vertical speed goes into the same
            // Move call.
            _ApplyGravity();
            _Move();
            _Rotate();
        }

        void _Move()
        {
            current_Speed = Mathf.SmoothDamp(current_Speed, Movement_Speed, ref speedVelocity_Ref, accelerationTime);
            velocity = (thisGlobalUser.transform.forward * current_Speed) + (Vector3.up * Y_Axis_Gravity);
            // An impact of magnitude 0.2 or less is left out of velocity but keeps decaying below.
            if (currentImpact.magnitude > 0.2f)
            {
                velocity += currentImpact;
            }
            thisGlobalUser.characterController.Move((velocity * Time.deltaTime));
            // Decays the impact by damping times frame time: with damping 5 and 0.02 s, 10% is
            // removed each frame.
            currentImpact = Vector3.Lerp(currentImpact, Vector3.zero, damping * Time.deltaTime);
        }
        void _Rotate()
        {
            if (inputDirection != Vector2.zero)
            {
                // Yaw is the input angle from forward plus the camera yaw: input (1,0) gives
                // camera yaw + 90 and (0,1) gives the camera yaw; with no input, the facing is
                // kept.
                float tergetRotation = (Mathf.Atan2(inputDirection.x, inputDirection.y) * Mathf.Rad2Deg) + thisGlobalUser._NetworkCamera.gameObject.transform.eulerAngles.y;

                thisGlobalUser.gameObject.transform.eulerAngles = Vector3.up * Mathf.SmoothDampAngle(thisGlobalUser.gameObject.transform.eulerAngles.y, tergetRotation,
                    ref turnSmoothVelocity_Ref, turnSmoothTime);
            }
        }
        /// <summary>
        /// Reset while grounded; otherwise gravity accumulates per second. Once the value is at
        /// -100 or below it is held at -100.
        /// </summary>
        void _ApplyGravity()
        {
            if (thisGlobalUser.characterController.isGrounded == true)
            {
                Y_Axis_Gravity = 0f;
            }
            else
            {

                if (Y_Axis_Gravity > -100f)
                {
                    // Example: gravity -20 at 0.02 s adds -0.4 per frame; from -99.8 the value
                    // reaches -100.2 for one frame before the next frame sets it to -100.
                    Y_Axis_Gravity += (Time.deltaTime * gravity);
                }
                else
                {
                    Y_Axis_Gravity = -100f;
                }
            }
        }


        public void _AddForce(Vector3 direction, float magnitude)
        {
            // Only the direction counts, not its length, and magnitude is divided by mass (1 after
            // Set_Default_Values), so direction (0,0,3) with magnitude 10 adds (0,0,10).
            currentImpact += (direction.normalized * magnitude / mass);
        }

        public void _Animate()
        {
            // updating the animator state
            float animatorValue = (thisGlobalUser.device_User_KeyBoard_Mouse_Input.LeftShift_Press) ? current_Speed / runSpeed : (current_Speed / walkSpeed) * 0.5f;

            // With Shift held the value is current_Speed over run speed, otherwise half of
            // current_Speed over walk speed, so full walking gives 0.5 and full running 1; it uses
            // the speeds copied in the last update.
            thisGlobalUser.animator.SetFloat(thisGlobalUser.hashIDs.freeLocomotion_State_MovementSpeed_Float, animatorValue, speedSmoothTime, Time.deltaTime);

        }
    }

}
