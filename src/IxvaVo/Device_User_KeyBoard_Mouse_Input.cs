/*
 * Samples keyboard and mouse each update into a GlobalUser's input fields and a network input
 * packet. Keyboard axes come from Input.GetAxis and mouse deltas from Input.GetAxisRaw, and values
 * are rounded for storage and the packet. The Barbarian_Class then receives the packet and returns
 * the version that is kept.
 */
using MelvoLor;
using System;
using UnityEngine;

namespace IxvaVo
{
    [Serializable]
    public struct Device_User_KeyBoard_Mouse_Input
    {
        [MelvoLor.Utility.ReadOnly_Utility]
        public DratelinNet_UDP_GlobalUserInput_Packet inputCache;

        [MelvoLor.Utility.ReadOnly_Utility]
        GlobalUser thisGlobalUser;
        //
        [MelvoLor.Utility.ReadOnly_Utility]
        public Vector2 MouseInput;
        [MelvoLor.Utility.ReadOnly_Utility]
        public Vector2 Mouse_Input_Sensitivity;
        [MelvoLor.Utility.ReadOnly_Utility]
        public Vector2 Keyboard_HorizontalVertical_Input;
        [MelvoLor.Utility.ReadOnly_Utility]
        public Vector2 Raw_Keyboard_HorizontalVertical_Input;

        public float KeyBoard_horizontal_input_mag;
        public float KeyBoard_vertical_input_mag;
        //
        [MelvoLor.Utility.ReadOnly_Utility]
        public bool LeftShift_Press;

        public InputController _InputController;


        /// <summary>
        /// Fields assigned before the copy is stored on the user are carried in it.
        /// </summary>
        public void Set_Default_Values(GlobalUser globalUser)
        {
            // A new packet is created on every call, which discards any previous cache.
            inputCache = new DratelinNet_UDP_GlobalUserInput_Packet();
            //
            Mouse_Input_Sensitivity = Vector2.one;
            thisGlobalUser = globalUser;
            thisGlobalUser.device_User_KeyBoard_Mouse_Input = this;
            //
            _InputController = new InputController();
        }

        public void Update_Device_User_Input()
        {
            // Horizontal and Vertical are read once and reused for every rounded copy below.
            KeyBoard_horizontal_input_mag = Input.GetAxis("Horizontal");
            KeyBoard_vertical_input_mag = Input.GetAxis("Vertical");
            float rawMouseInput_Axis_X = Input.GetAxisRaw("Mouse X");
            float rawMouseInput_Axis_Y = Input.GetAxisRaw("Mouse Y");
            Raw_Keyboard_HorizontalVertical_Input = new Vector2(KeyBoard_horizontal_input_mag, KeyBoard_vertical_input_mag);
            // Keyboard axes are rounded to three decimals (0.12345 becomes 0.123); the Raw field
            // above keeps them unrounded.
            Keyboard_HorizontalVertical_Input = new Vector2(Mathf.Round(KeyBoard_horizontal_input_mag * 1000) / 1000, Mathf.Round(KeyBoard_vertical_input_mag * 1000) / 1000);
            // Mouse deltas are rounded to two decimals here, while _InputController receives the
            // unrounded values.
            MouseInput = new Vector2(Mathf.Round(rawMouseInput_Axis_X * 100) / 100, Mathf.Round(rawMouseInput_Axis_Y * 100) / 100);
            //
            _InputController.MouseInput = new Vector2(rawMouseInput_Axis_X, rawMouseInput_Axis_Y);
            //
            LeftShift_Press = Input.GetKey(KeyCode.LeftShift);
            //
            inputCache.KB_HV[0] = (Mathf.Round(KeyBoard_horizontal_input_mag * 1000) / 1000);
            // The packet's keyboard slots use the same three-decimal rounding, with index 0
            // horizontal and 1 vertical.
            inputCache.KB_HV[1] = (Mathf.Round(KeyBoard_vertical_input_mag  * 1000) / 1000);
            // Both are rounded to two decimals, as MouseInput is (0.1234 becomes 0.12).
            inputCache.Mouse[0] = (Mathf.Round(rawMouseInput_Axis_X * 100) / 100);
            inputCache.Mouse[1] = (Mathf.Round(rawMouseInput_Axis_Y * 100) / 100);
            // Runs last, after every packet slot is filled; the packet it returns replaces
            // inputCache.
            inputCache = thisGlobalUser._Barbarian_Class._Get_Current_Abilities_From_KeyBoard_InPut(inputCache);
        }
    }
}
