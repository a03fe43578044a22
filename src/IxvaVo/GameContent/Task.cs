/*
 * Task records for quests, plus a key listener that tracks required keys being pressed. KeyCheck
 * marks matching unpressed keys and reports task_completed once every key in the array is done.
 * Reset_Keys_Completion_Status_InArray clears all marks so the task can be tried again.
 */
using System;
using UnityEngine;

namespace IxvaVo.GameContent
{
    public enum TaskTypeEnum {key_press, kill, gather, solve, locate}
    [System.Serializable]
    public struct Task {
        public bool isComplete;
        public bool isSelected;
        public TaskTypeEnum type;
        public string textLines;
        public Task_KeyCode_Listener keyCode_listener;
    }
    [System.Serializable]
    public struct Quest_Task_Channel_Button {
        public string channel;
        int waitTime;
        bool isDone;
        Vector3Template location;
    }
    [System.Serializable]
    public struct Quest_Task_Action_Cill_Collect {
        public string target_name;
        public int amount_required;
        public int amount_done;
        /// <summary>
        /// This aims to be as a centralized location for damage, healing, range, pooling, ai action locations, and more
        /// Healing waves, spell areas, boss attack aoes
        /// this must be able to tp as the object is triggered
        /// </summary>
        public Vector3Template location;
        public float acceptable_Execution_Radius_From_Location;
    }
    [System.Serializable]
    public struct TaskActionKey{
        /// <summary>
        /// 0 means not yet pressed and 1 means pressed; KeyCheck only sets and tests these two
        /// values.
        /// </summary>
        public int isDone;
        public string keyToBePressed;
        public Vector3 location;
        /// <summary>
        /// The Range attribute limits the Inspector slider to 1 through 2; values assigned from
        /// code are not clamped.
        /// </summary>
        [Range(1,2)] public float acceptableTriggerRangeFromLocation;
    }
    [System.Serializable]
    public struct Task_KeyCode_Listener {
        public TaskActionKey[] taskActionKeys;
        /// <summary>
        /// While this is 1, KeyCheck never marks a key and always returns task_incomplete.
        /// </summary>
        public int isPasscodeArray;
        /// <summary>
        /// Scans every entry, so two entries with the same key are both marked by one call. The
        /// array is a reference, so marks persist even on a copy of this struct. For example, with
        /// keys W and A, KeyCheck of W marks 1 of 2 and returns task_incomplete. A later KeyCheck
        /// of A counts 2 of 2 and returns task_completed. An empty array returns task_incomplete.
        /// </summary>
        public string KeyCheck( string key ){
            for (int i = 0; i < taskActionKeys.Length; i++)
            {
                if( key == taskActionKeys[i].keyToBePressed && isPasscodeArray != 1 && taskActionKeys[i].isDone == 0){
                    taskActionKeys[i].isDone = 1;
                    // Recounts from zero after each new mark, so keys marked in earlier calls
                    // count toward completion.
                    int completion = 0;
                    foreach( TaskActionKey actionKey in taskActionKeys ){
                        if( actionKey.isDone == 1 ){
                            completion ++;
                        }
                    }
                    if( completion == taskActionKeys.Length ){
                        return "task_completed";
                    }
                }
            }
            return "task_incomplete";
        }
        /// <summary>
        /// Sets every isDone back to 0 so the same keys must be pressed again for KeyCheck to
        /// report completion.
        /// </summary>
        public void Reset_Keys_Completion_Status_InArray()
        {
            for (int i = 0; i < taskActionKeys.Length; i++)
            {
                taskActionKeys[i].isDone = 0;
            }
        }
    }
}
