/*
 * Declares an empty component that Ai lists as required.
 */
using UnityEngine;

namespace IxvaVo
{
    public class AiPatrolAgent : MonoBehaviour
    {
    }
}
