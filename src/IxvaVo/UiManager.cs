using UnityEngine;
using UnityEngine.EventSystems;

namespace IxvaVo
{
    /// <summary>
    /// Scene singleton that holds the canvas the UI panels are placed on, and the abilities menu,
    /// which the Escape key toggles.
    /// </summary>
    public class UiManager : MonoBehaviour
    {
        public static UiManager _Script;

        public Canvas canvas;

        public Abilities_Menu_Ui_Panel abilities_Menu_Ui_Panel;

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

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                abilities_Menu_Ui_Panel.onClick_Escape_Button();
            }
        }

        /// <summary>
        /// Called by the abilities menu's Back button.
        /// </summary>
        public void onClick_AbilitiesMenu_Back_Button()
        {
            abilities_Menu_Ui_Panel.onClick_Back_Button();
        }

        /// <summary>
        /// Called by the abilities menu's drag trigger.
        /// </summary>
        public void onMouseDrag_AbilitiesMenu(BaseEventData data)
        {
            abilities_Menu_Ui_Panel.onMouseDrag(data);
        }
    }
}
