/*
 * Serializable references to a humanoid model's GameObject, its race string, its hips Transform
 * and one HumanoidModel_Leg value per leg.
 */
using UnityEngine;
using TMPro;
namespace IxvaVo {
    [System.Serializable]
    public struct HumanoidModel {
        public GameObject Model;
        public string race;
        public Transform mixamorig_Hips;
        public HumanoidModel_Leg left_leg;
        public HumanoidModel_Leg right_leg;
    }
    [System.Serializable]
    public struct HumanoidModel_Leg {
    }
}
