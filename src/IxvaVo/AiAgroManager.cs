using UnityEngine;

namespace IxvaVo
{
    public class AiAgroManager : MonoBehaviour
    {
        public static AiAgroManager ManagerScript;

        /// <summary>
        /// The first enabled instance is stored. A later instance destroys its own component.
        /// </summary>
        private void OnEnable()
        {
            if (ManagerScript == null)
            {
                ManagerScript = this;
            }
            else if (ManagerScript != this)
            {
                Destroy(this);
            }
        }

    }
}
