/*
 * Serializable value types describing a character's head and face. A head nests hair, recovery,
 * cosmetic and armor records, and a face nests two eyes, a nose and a mouth. Because these are
 * structs, nesting copies values: changing Head_Hair on a copy of a head record leaves the
 * original unchanged.
 */
using UnityEngine;
[System.Serializable]
public struct Head_Body_Part_Template_Class
{
    public string NAME;
    public string ID;
    public string SIZE;
    public string COLOR;
    public HEAD_RECOVERY_STATS Recovery;
    public Head_Hair_Body_Part_Template_Class Head_Hair;
    public Cosmetic_Equipment_Constructor_Class Cosmetic_Equipment;
    public Armor_Equipment_Template_Class Armor_Equipment;
}
[System.Serializable]
public struct Face_Body_Part_Template_Class
{
    public Cosmetic_Equipment_Constructor_Class Cosmetic_Equipment;
    public Armor_Equipment_Template_Class Equipment;
    public EYE_BODY_PART Right_Eye;
    public EYE_BODY_PART Left_Eye;
    public NOSE Noses;
    public MOUTH Mouth;
}
/// <summary>
/// Holds one float recovery speed per named control effect; this struct sets no units or ranges for
/// them.
/// </summary>
[System.Serializable]
public struct HEAD_RECOVERY_STATS
{
    public float CHARM_RECOVERY_SPEED;
    public float CRIPPLE_RECOVERY_SPEED;
    public float FALL_RECOVERY_SPEED;
    public float FEAR_RECOVERY_SPEED;
    public float GRAB_RECOVERY_SPEED;
    public float INTERRUPT_RECOVERY_SPEED;
    public float PATRIFY_RECOVERY_SPEED;
    public float POLYMORPH_RECOVERY_SPEED;
    public float ROOT_RECOVERY_SPEED;
    public float SILENCE_RECOVERY_SPEED;
    public float SLOW_RECOVERY_SPEED;
    public float STUN_RECORVERY_SPEED;
    public float STASIS_RECOVERY_SPEED;
    public float TAUNT_RECOVERY_SPEED;
}
public struct Head_Hair_Body_Part_Template_Class
{
    public string NAME;
    public string ID;
    public string SIZE;
    public string COLOR;
    public string TIME_ACQUIRED;
    public string AGE;
}
[System.Serializable]
public struct NOSE
{
    public Cosmetic_Equipment_Constructor_Class Cosmetic_Equipment;
}
[System.Serializable]
public struct MOUTH
{
    /// <summary>
    /// The mouth carries the same damage type struct that Ability_Stats uses for its damage field.
    /// </summary>
    public Damage_Type_Stats_Template_Class Damage_Type_Stats;
}
/// <summary>
/// Right_Eye and Left_Eye on the face are separate copies of this struct, so each eye keeps its own
/// AIM_ACCURACY.
/// </summary>
[System.Serializable]
public struct EYE_BODY_PART
{
    public string NAME;
    public string ID;
    public string TYPE;
    public float AIM_ACCURACY;
}
[System.Serializable]
public struct Shoulder
{
    Armor_Equipment_Template_Class Armor_Equipment;
}
[System.Serializable]
public struct Arms_Body_Part_Template_Class
{
}
[System.Serializable]
public struct Hands_Body_Part_Template_Class
{
}
[System.Serializable]
public struct Chest_Body_Part_Template_Class
{
}
[System.Serializable]
public struct Wist_Body_Part_Template_Class
{
}
[System.Serializable]
public struct Legs_Body_Part_Template_Class
{
}
[System.Serializable]
public struct Armor_Equipment_Template_Class
{
}
