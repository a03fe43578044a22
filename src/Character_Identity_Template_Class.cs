/*
 * Serializable identity record for a character, where CLASS uses the IxvaVo.GameClassName enum and
 * race, age, gender and the rest are free strings.
 */
using UnityEngine;
[System.Serializable]
public struct Character_Identity_Template_Class
{
    public string NAME;
    public string TITLE;
    public float RANK;
    public IxvaVo.GameClassName CLASS;
    public string RACE;
    public string AGE;
    public string GENDER;
    public string LANGUAGE;
    public string ALIGNMENT;
}
