/*
 * Drives combat-style movement for a GlobalUser. Animate reads W, A, S and D and sets four jog and
 * strafe flags. It turns the character relative to the camera and updates the Vertical, Horizontal
 * and shield animator parameters. Move translates the transform by whichever flag is set, then
 * calls Animate. So each translation uses the flags from the previous call, and movement lags
 * input by one call. Right mouse raises the shield only while the entity's combat status reports
 * being in combat.
 */
using MelvoLor.Utility;
using UnityEngine;

namespace IxvaVo
{

    public struct Device_User_CharacterController_Heavy_Movement
    {
        [ReadOnly_Utility]
        public GlobalUser thisGlobalUser;
        [SerializeField]
        public Transform cameraT;
        public float turnSmoothTime;
        float turnSmoothVelocity;
        public float speedSmoothTime;
        float Movement_Speed;

        private bool JogBack; private bool JogForward; private bool StrafeLeft; private bool StrafeRight;
        private bool inCombatMode;


        public void Set_Default_Values(GlobalUser globalUser)
        {
            thisGlobalUser = globalUser;

            JogBack = false; JogForward = false; StrafeLeft = false; StrafeRight = false;

            turnSmoothTime = 0.2f;
            speedSmoothTime = 0.1f;
        }

        public void Move()
        {
            // With Shift held the speed is run_Speed alone; otherwise it is walk_Speed times the
            // length of the normalized input, which is 1 with any input and 0 with none.
            Movement_Speed = thisGlobalUser.device_User_KeyBoard_Mouse_Input.LeftShift_Press ? thisGlobalUser._Entity.IdentityData.Character.Body.MOVEMENT_STATS.run_Speed : thisGlobalUser._Entity.IdentityData.Character.Body.MOVEMENT_STATS.walk_Speed * thisGlobalUser.device_User_KeyBoard_Mouse_Input.Keyboard_HorizontalVertical_Input.normalized.magnitude;

            // After Animate at most one flag is true, so only one Translate runs per call.
            if (JogForward == true)
            {
                thisGlobalUser.transform.Translate(thisGlobalUser.transform.forward * Movement_Speed * Time.deltaTime, Space.World);
            }
            if (JogBack == true)
            {
                thisGlobalUser.transform.Translate(-thisGlobalUser.transform.forward * Movement_Speed * Time.deltaTime, Space.World);
            }
            if (StrafeRight == true)
            {
                thisGlobalUser.transform.Translate(thisGlobalUser.transform.right * Movement_Speed * Time.deltaTime, Space.World);
            }
            if (StrafeLeft == true)
            {
                thisGlobalUser.transform.Translate(-thisGlobalUser.transform.right * Movement_Speed * Time.deltaTime, Space.World);
            }
            Animate();
        }

        public void Animate()
        {
            if (thisGlobalUser._NetworkCamera == null) return;
            // The camera transform is looked up once and kept; with no network camera, nothing is
            // updated, the flags included.
            if (cameraT == null) cameraT = thisGlobalUser._NetworkCamera.transform;

            // Holds the Input.GetAxis values set by Update_Device_User_Input.
            Vector2 rawInput = thisGlobalUser.device_User_KeyBoard_Mouse_Input.Raw_Keyboard_HorizontalVertical_Input;
            Vector2 normalizedInput = rawInput.normalized;

            thisGlobalUser.animator.SetBool(thisGlobalUser.hashIDs.isInCombat_Boolean, true);


            // Walk
            if ((Input.GetKey(KeyCode.W)) && (JogBack == false) && (normalizedInput != Vector2.zero))
            {
                // W is blocked while JogBack is still set from the previous call, so a held S
                // keeps priority over a later W; pressing both at once favours W, because S then
                // sees JogForward true.
                float tergetRotation = (Mathf.Atan2(normalizedInput.x, normalizedInput.y) * Mathf.Rad2Deg) + cameraT.eulerAngles.y;

                thisGlobalUser.gameObject.transform.eulerAngles = Vector3.up * Mathf.SmoothDampAngle(thisGlobalUser.gameObject.transform.eulerAngles.y, tergetRotation,
                    ref turnSmoothVelocity, turnSmoothTime);
                JogForward = true;

            }
            else { JogForward = false; }

            if (Input.GetKey(KeyCode.S) && (JogForward == false))
            {
                if (normalizedInput != Vector2.zero)
                {
                    // Atan2(x*0.5, 0) is 90 for x > 0, -90 for x < 0 and 0 for x = 0, so times
                    // -0.2 the body turns -18, 18 or 0 degrees off the camera yaw.
                    float targetRotation = (Mathf.Atan2(normalizedInput.x * 0.5f, 0) * Mathf.Rad2Deg * -0.2f) + cameraT.eulerAngles.y;

                    thisGlobalUser.gameObject.transform.eulerAngles = Vector3.up * Mathf.SmoothDampAngle(thisGlobalUser.gameObject.transform.eulerAngles.y, targetRotation,
                        ref turnSmoothVelocity, turnSmoothTime);
                }
                JogBack = true;
            }
            else { JogBack = false; }

            if ((JogForward == true) || (JogBack == true))
            {
                // Vertical carries the input's y while either jog flag is set, and 0 otherwise.
                thisGlobalUser.animator.SetFloat("Vertical", (rawInput.y));
            }
            else if ((JogForward == false) || (JogBack == false))
            {
                thisGlobalUser.animator.SetFloat("Vertical", 0);
            }

            // A is checked against StrafeRight from the previous call and D against StrafeLeft
            // just set, so pressing A and D together at once gives StrafeLeft.
            if (Input.GetKey(KeyCode.A) && (StrafeRight == false) && (JogForward == false) && (JogBack == false))
            {
                if (normalizedInput != Vector2.zero)
                {
                    float tergetRotation = (Mathf.Atan2(normalizedInput.x * 0.5f, 0) * Mathf.Rad2Deg * -0.2f) + cameraT.eulerAngles.y;

                    thisGlobalUser.gameObject.transform.eulerAngles = Vector3.up * Mathf.SmoothDampAngle(thisGlobalUser.gameObject.transform.eulerAngles.y, tergetRotation,
                        ref turnSmoothVelocity, turnSmoothTime);
                }
                StrafeLeft = true;
            }
            else { StrafeLeft = false; }

            if (Input.GetKey(KeyCode.D) && (StrafeLeft == false) && (JogForward == false) && (JogBack == false))
            {
                if (normalizedInput != Vector2.zero)
                {
                    float targetRotation = (Mathf.Atan2(normalizedInput.x * 0.5f, 0) * Mathf.Rad2Deg * -0.2f) + cameraT.eulerAngles.y;

                    thisGlobalUser.gameObject.transform.eulerAngles = Vector3.up * Mathf.SmoothDampAngle(thisGlobalUser.gameObject.transform.eulerAngles.y, targetRotation,
                        ref turnSmoothVelocity, turnSmoothTime);
                }
                StrafeRight = true;
            }
            else { StrafeRight = false; }

            if ((StrafeLeft == true) || (StrafeRight == true))
            {
                thisGlobalUser.animator.SetFloat("Horizontal", (rawInput.x));
            }
            else if ((StrafeLeft == false) || (StrafeRight == false))
            {
                thisGlobalUser.animator.SetFloat("Horizontal", 0);
            }

            // GetMouseButtonDown is true only in the frame the button goes down; returning here
            // skips the release check for that frame.
            if (Input.GetMouseButtonDown(1) && thisGlobalUser._Entity.IdentityData.User_Status.Combat_Status.is_InCombat)
            {
                inCombatMode = true;
                thisGlobalUser._Entity.IdentityData.User_Status.Combat_Status.is_blocking = true;
                thisGlobalUser.animator.SetBool("isShieldUp", true);
                thisGlobalUser.animator.SetBool("isInCombat", true);
                return;
            }

            // Leaving combat lowers the shield even while the button is held.
            if (Input.GetMouseButtonUp(1) || !thisGlobalUser._Entity.IdentityData.User_Status.Combat_Status.is_InCombat)
            {
                inCombatMode = false;
                thisGlobalUser._Entity.IdentityData.User_Status.Combat_Status.is_blocking = false;
                thisGlobalUser.animator.SetBool("isShieldUp", false);
            }
        }
    }
}
