/*
 * Declares a component type with no fields or methods.
 */
using UnityEngine;

namespace IxvaVo
{
    public class User_Data_Unpacker : MonoBehaviour
    {
        
    }
}
