/*
 * Animates combat-style movement on a component derived from HeavyMovementManager. Each Update
 * first runs the base Update, then reads raw W, A, S and D input. It turns the transform relative
 * to the serialized camera transform and sets the animator's Vertical, Horizontal and isShieldUp
 * parameters. Each axis moves one direction at a time, and jogging blocks strafing.
 */
using UnityEngine;

namespace IxvaVo
{
    [DisallowMultipleComponent]
    public class HeavyMovementAnimations : HeavyMovementManager
    {
        public float turnSmoothTime = 0.2f;
        float turnSmoothVelocity;
        public float speedSmoothTime = 0.1f;

        private bool JogBack, JogForward, JogLeft, JogRight;
        private bool inCombatMode;

        private Animator animator;
        [SerializeField]
        private Transform cameraT;


        protected override void Awake()
        {
            base.Awake();
            JogBack = false; JogForward = false; JogLeft = false; JogRight = false;

            // inCombatMode starts true and nothing here clears it, so the shield follows the right
            // mouse button alone.
            inCombatMode = true;
        }

        private void Start()
        {
            animator = GetComponent<Animator>();
            // The Animator must be on this same GameObject; isInCombat is set once here.
            animator.SetBool("isInCombat", true);
        }

        protected override void Update()
        {
            base.Update();
            // GetAxisRaw gives -1, 0 or 1 per axis for keys, so Vertical and Horizontal receive
            // those values.
            Vector2 rawInput = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
            Vector2 normalizedInput = rawInput.normalized;

            // S is tested before W and is blocked only by JogForward from the previous frame, so
            // pressing both at once starts jogging back, and W then sees JogBack true.
            if (Input.GetKey(KeyCode.S) && (JogForward == false))
            {
                if (normalizedInput != Vector2.zero)
                {
                    // Atan2(x*0.5, 0) is 90 for x > 0, -90 for x < 0 and 0 for x = 0; times -0.2
                    // the body turns -18, 18 or 0 degrees off the camera yaw.
                    float targetRotation = (Mathf.Atan2(normalizedInput.x * 0.5f, 0) * Mathf.Rad2Deg * -0.2f) + cameraT.eulerAngles.y;

                    transform.eulerAngles = Vector3.up * Mathf.SmoothDampAngle(transform.eulerAngles.y, targetRotation,
                        ref turnSmoothVelocity, turnSmoothTime);
                }

                JogBack = true;
            }
            else { JogBack = false; }

            if ((Input.GetKey(KeyCode.W)) && (JogBack == false) && (normalizedInput != Vector2.zero))
            {
                // Forward jogging faces the input direction: (1,1) normalized gives 45 degrees
                // right of the camera yaw.
                float tergetRotation = (Mathf.Atan2(normalizedInput.x, normalizedInput.y) * Mathf.Rad2Deg) + cameraT.eulerAngles.y;

                transform.eulerAngles = Vector3.up * Mathf.SmoothDampAngle(transform.eulerAngles.y, tergetRotation,
                    ref turnSmoothVelocity, turnSmoothTime);
                JogForward = true;

            }
            else { JogForward = false; }

            if ((JogForward == true) || (JogBack == true))
            {
                animator.SetFloat("Vertical", (rawInput.y));
            }
            else if ((JogForward == false) || (JogBack == false))
            {
                animator.SetFloat("Vertical", 0);
            }

            //// Side - Step Jog & Run

            if (Input.GetKey(KeyCode.A) && (JogRight == false) && (JogForward == false) && (JogBack == false))
            {
                if (normalizedInput != Vector2.zero)
                {
                    float tergetRotation = (Mathf.Atan2(normalizedInput.x * 0.5f, 0) * Mathf.Rad2Deg * -0.2f) + cameraT.eulerAngles.y;

                    transform.eulerAngles = Vector3.up * Mathf.SmoothDampAngle(transform.eulerAngles.y, tergetRotation,
                        ref turnSmoothVelocity, turnSmoothTime);
                }
                JogLeft = true;
            }
            else { JogLeft = false; }

            // D is tested against JogLeft just set above, so A wins when both are pressed at once.
            if ((Input.GetKey(KeyCode.D)) && (JogLeft == false) && (JogForward == false) && (JogBack == false))
            {
                if (normalizedInput != Vector2.zero)
                {
                    float targetRotation = (Mathf.Atan2(normalizedInput.x * 0.5f, 0) * Mathf.Rad2Deg * -0.2f) + cameraT.eulerAngles.y;

                    transform.eulerAngles = Vector3.up * Mathf.SmoothDampAngle(transform.eulerAngles.y, targetRotation,
                        ref turnSmoothVelocity, turnSmoothTime);
                }
                JogRight = true;
            }
            else { JogRight = false; }

            if ((JogLeft == true) || (JogRight == true))
            {
                animator.SetFloat("Horizontal", (rawInput.x));
            }
            else if ((JogLeft == false) || (JogRight == false))
            {
                animator.SetFloat("Horizontal", 0);
            }

            // The return skips the release check in the frame the button goes down.
            if (Input.GetMouseButtonDown(1) == true && inCombatMode == true)
            {
                animator.SetBool("isShieldUp", true);
                return;
            }

            if ((Input.GetMouseButtonUp(1) == true) || (inCombatMode == false))
            {
                animator.SetBool("isShieldUp", false);
            }
        }

    }
}
