/*
 * Declares the serializable preferences struct that the living entity record stores as
 * Preferences.
 */
using UnityEngine;
namespace IxvaVo {
    [System.Serializable]
    public struct User_Preference_Data_Utility
    {
    }
}
