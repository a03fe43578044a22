/*
 * Serializable status, cosmetic and endurance records, plus BODY_CONSTRUCTOR, which stores one
 * value per body region. A user status nests a combat status. The body holds endurance, movement
 * stats and the parts from head through feet. The shown part types are structs, so they are copied
 * along with any BODY_CONSTRUCTOR copy.
 */
using UnityEngine;
using UnityEngine.UI;

///<summary>Character Status Templates/Stats</summary>
[System.Serializable]
public struct User_Status_Constructor_Class
{
    public bool is_ONLINE;
    public bool is_INPARTY;
    public bool is_WATCHING_CUT_SCENE;
    public Combat_Status_Constructor_Class Combat_Status;
}
[System.Serializable]
public struct Combat_Status_Constructor_Class {
    public bool is_flagged_for_pvp;
    public bool is_InCombat;
    public bool is_blocking;
    public bool is_atttacking;
    public bool is_usecounter;
    public bool is_stuned;
    public bool is_dazed;
}
/// <summary>
/// Shared by head, face and nose records; every field, including the acquisition time and age, is a
/// string.
/// </summary>
public struct Cosmetic_Equipment_Constructor_Class
{
    public string NAME;
    public string ID;
    public string TYPE;
    public string COLOR;
    public string TIME_ACQUIRED;
    public string AGE;
}
///<summary>Body Template/Stats</summary>
[System.Serializable]
public struct Endurance_Status_Template_Class
{   
    /// <summary>
    /// OXYGEN and ENCUMBRANCE are floats with the ReadOnly_Utility attribute, and this struct sets
    /// no range for them.
    /// </summary>
    [MelvoLor.Utility.ReadOnly_Utility]
    public float OXYGEN;
    [MelvoLor.Utility.ReadOnly_Utility]
    public float ENCUMBRANCE;
}
namespace IxvaVo {
[System.Serializable]
    public struct BODY_CONSTRUCTOR
    {
        public string NAME;
        public string SIZE;
        public string ID;
        public string COLOR;
        public Endurance_Status_Template_Class Endurance;
        public BODY_MOVEMENT_STATS MOVEMENT_STATS;
        public Head_Body_Part_Template_Class Head;
        public Face_Body_Part_Template_Class Face;
        public Neck_Body_Part_Template_Class Neck;
        /// <summary>
        /// Shoulders is a single Shoulder value, not a left and right pair as Feet has.
        /// </summary>
        public Shoulder Shoulders;
        public Arms_Body_Part_Template_Class Arms;
        public Hands_Body_Part_Template_Class Hands;
        public Chest_Body_Part_Template_Class Chest;
        public Wist_Body_Part_Template_Class Wist;
        public Legs_Body_Part_Template_Class Legs;
        public Feet_Body_Part_Template_Class Feet;
    }
}
