/*
 * Declares a component with no fields or methods of its own.
 */
using UnityEngine;


namespace IxvaVo
{
    public class EntityMesh : MonoBehaviour
    {
    }
}
