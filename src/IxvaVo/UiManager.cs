using UnityEngine;

namespace IxvaVo
{
    /// <summary>
    /// Scene singleton that holds the canvas the UI panels are placed on.
    /// </summary>
    public class UiManager : MonoBehaviour
    {
        public static UiManager _Script;

        public Canvas canvas;

        private void OnEnable()
        {
            if (_Script == null)
            {
                _Script = this;
            }
            else if (_Script != this)
            {
                enabled = false;
            }
        }
    }
}
