using UnityEngine;

namespace IxvaVo
{
    public class AiAgroManager : MonoBehaviour
    {
        public static AiAgroManager ManagerScript;

        /// <summary>
        /// The first enabled instance is stored. A later enable destroys the stored instance's
        /// component.
        /// </summary>
        private void OnEnable()
        {
            if (ManagerScript == null)
            {
                ManagerScript = this;
            }
            else
            {
                Destroy(ManagerScript);
            }
        }

    }
}
