using UnityEngine;

namespace IxvaVo
{
    /// <summary>
    /// The device user's camera. It turns with the mouse, not with the player it sits under, so
    /// movement relative to its yaw keeps one direction.
    /// </summary>
    public class NetworkCamera : MonoBehaviour
    {
        public GlobalUser thisGlobalUser;

        public float yaw;
        public float pitch;
        public Vector2 pitchMinMax = new Vector2(-40, 85);

        public void Set_Default_Values(GlobalUser globalUser)
        {
            thisGlobalUser = globalUser;
            yaw = globalUser.transform.eulerAngles.y;
        }

        /// <summary>
        /// Runs after the frame's updates, so the mouse input read this frame is applied.
        /// </summary>
        void LateUpdate()
        {
            Device_User_KeyBoard_Mouse_Input input = thisGlobalUser.device_User_KeyBoard_Mouse_Input;
            yaw += input.MouseInput.x * input.Mouse_Input_Sensitivity.x;
            pitch = Mathf.Clamp(pitch - input.MouseInput.y * input.Mouse_Input_Sensitivity.y, pitchMinMax.x, pitchMinMax.y);
            transform.rotation = Quaternion.Euler(pitch, yaw, 0);
        }
    }
}
