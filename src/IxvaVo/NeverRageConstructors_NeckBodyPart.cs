/*
 * Declares the serializable neck part struct that BODY_CONSTRUCTOR stores as Neck.
 */
using UnityEngine;
namespace IxvaVo {
    [System.Serializable]
    public struct Neck_Body_Part_Template_Class
    {
    }
}
