/*
 * Serializable description of an ability: a float cooldown time, an int of rank points and display
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
namespace IxvaVo {
    [System.Serializable]
    public struct Ability_Description
    {
        public float coolDownTime;
        public int rankPoints;
        public string descriptionText;
    }
}
