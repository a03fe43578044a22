using UnityEngine;

namespace IxvaVo
{
    /// <summary>
    /// Base of the heavy movement components, which extend its Awake and Update.
    /// </summary>
    public class HeavyMovementManager : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void Update()
        {
        }
    }
}
