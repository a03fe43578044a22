using UnityEngine;

namespace IxvaVo
{
    public class NetworkCamera : MonoBehaviour
    {
        public GlobalUser thisGlobalUser;

        public void Set_Default_Values(GlobalUser globalUser)
        {
            thisGlobalUser = globalUser;
        }
    }
}
