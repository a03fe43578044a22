using UnityEngine;

namespace IxvaVo
{
    /// <summary>
    /// Animator parameter hashes, so the movement code does not hash names every frame.
    /// </summary>
    public class HashIDs : MonoBehaviour
    {
        public int freeLocomotion_State_MovementSpeed_Float;
        public int isInCombat_Boolean;

        void Awake()
        {
            freeLocomotion_State_MovementSpeed_Float = Animator.StringToHash("MovementSpeed");
            isInCombat_Boolean = Animator.StringToHash("isInCombat");
        }
    }
}
