/*
 * Tracks whether a user's transform has stopped moving and, when it has, writes its position and
 * Euler rotation, rounded to three decimals, into that user's input cache. Set_Default_Values must
 * run first, since both other methods read the stored GlobalUser. _Update_Idle_State is meant to
 * be called repeatedly; each call either restarts the idle count on movement or advances it, and
 * the write happens when the count reaches one.
 */
using UnityEngine;
using System;
using MelvoLor.Utility;

namespace IxvaVo
{
    [Serializable]
    public struct DeviceUser_Network_Packets_Emitter
    {
        GlobalUser thisGlobalUser;
        [Space(10f),Header("Position Data")]
        [ReadOnly_Utility] public Vector3 _RoundedPosition;
        [ReadOnly_Utility] public Vector3 _RoundedRotation;
        [ReadOnly_Utility] public Vector3 cachePosition;
        [ReadOnly_Utility] public bool isIdling;
        [ReadOnly_Utility] public float idleTimer;
        [ReadOnly_Utility] public bool is_Device_User_Postion_Correction_Required;

        public void Set_Default_Values(GlobalUser globalUser)
        {
            thisGlobalUser = globalUser;
            thisGlobalUser.deviceUser_Network_Packets_Emitter = this;
        }

        public void _Update_Idle_State() 
        { 
            // Any change of position, however small, ends idling and restarts the count from the
            // new position; otherwise isIdling stays true between writes.
            if (thisGlobalUser.transform.position != cachePosition) { isIdling =false; cachePosition = thisGlobalUser.transform.position; idleTimer = 0; return; }

            idleTimer+= 0.2f;

             // Each unchanged call adds 0.2, so about the fifth unchanged call in a row reaches
             // one, writes the packet and restarts the count, and this repeats while the user
             // stays still.
             if (idleTimer >= 1){isIdling = true; idleTimer = 0f;  Add_Current_Emittable_Transform_Packet(thisGlobalUser.device_User_KeyBoard_Mouse_Input.Keyboard_HorizontalVertical_Input); }
        }

        public void Add_Current_Emittable_Transform_Packet(Vector2 Keyboard_HorizontalVertical_Input)
        {
            // Each component is rounded to three decimals, e.g. 1.23456 becomes 1234.56, rounds to
            // 1235 and divides back to 1.235.
            _RoundedPosition = new Vector3(Mathf.Round(thisGlobalUser.transform.position.x * 1000) / 1000, Mathf.Round(thisGlobalUser.transform.position.y * 1000) / 1000, Mathf.Round(thisGlobalUser.transform.position.z * 1000) / 1000);
            _RoundedRotation = new Vector3(Mathf.Round(thisGlobalUser.transform.eulerAngles.x * 1000) / 1000, Mathf.Round( thisGlobalUser.transform.eulerAngles.y * 1000) / 1000, Mathf.Round( thisGlobalUser.transform.eulerAngles.z * 1000) / 1000); 


               
            // pos and rot must each hold at least three elements.
            thisGlobalUser.device_User_KeyBoard_Mouse_Input.inputCache.pos[0] = _RoundedPosition.x;
            thisGlobalUser.device_User_KeyBoard_Mouse_Input.inputCache.pos[1] = _RoundedPosition.y;
            thisGlobalUser.device_User_KeyBoard_Mouse_Input.inputCache.pos[2] = _RoundedPosition.z;

            thisGlobalUser.device_User_KeyBoard_Mouse_Input.inputCache.rot[0] = _RoundedRotation.x;
            thisGlobalUser.device_User_KeyBoard_Mouse_Input.inputCache.rot[1] = _RoundedRotation.y;
            thisGlobalUser.device_User_KeyBoard_Mouse_Input.inputCache.rot[2] = _RoundedRotation.z;
        }
    }
}
