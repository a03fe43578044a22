/*
 * An empty MonoBehaviour that declares no fields or methods of its own.
 */
using UnityEngine;

namespace MelvoLor.Utility
{
    public class PoolManager : MonoBehaviour
    {
    }
}
