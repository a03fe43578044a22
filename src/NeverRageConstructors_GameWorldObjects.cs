/*
 * Serializable location types. A world location holds separate body and soul ENTITY_LOCATION
 * values. Each has zone and section numbers plus position and rotation as Vector3Template. Durable
 * items carry the same position and rotation pair.
 */
using UnityEngine;
[System.Serializable]
public struct Game_World_Location_Constructor_Class
{
    public ENTITY_LOCATION BODY_LOCATION;
    public ENTITY_LOCATION SOUL_LOCATION;
}
public struct Durable_Item_Identity_Template_Class
{
    public string NAME;
    public string ID;
    public string SIZE;
    public string COLOR;
    /// <summary>
    /// Rotation is stored as three floats like position, not as a Quaternion.
    /// </summary>
    public Vector3Template position;
    public Vector3Template rotation;
}
[System.Serializable]
public struct Vector3Template
{
    public float x;
    public float y;
    public float z;
}
[System.Serializable]
public struct ENTITY_LOCATION
{
    public float Zone_Number;
    public float Zone_Section_Number;
    public Vector3Template position;
    public Vector3Template rotation;
}
