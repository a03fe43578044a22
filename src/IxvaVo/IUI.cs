/*
 * UI types: a button kind enum, a NavBar of Text fields for title, chapter and page, and the
 * iMenu_Ui_Panel interface for tab, escape, back, next and drag handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
/// <summary>
/// NotDefined is 0, so a default ButtonTypes value is NotDefined.
/// </summary>
public enum ButtonTypes {
    NotDefined = 0,
    Previous = 1,
    Next = 2
}

[System.Serializable]
public struct NavBar {
    public Text Content_Title_Goes_Here;
    public Text Chapter;
    public Text Page;
}
namespace IxvaVo {
    public interface iMenu_Ui_Panel 
    { 
        void onClick_OpenTab();
        void onClick_Escape_Button();
        void onClick_Back_Button();
        void onClick_Next_Button();
        void onMouseDrag( BaseEventData data );
    }

}
