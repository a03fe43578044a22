/*
 * A component type with no fields or methods.
 */
using UnityEngine;

namespace IxvaVo
{
    public class User_Character_Inpector_Model_Viewer_Camera : MonoBehaviour
    {
    }
}
