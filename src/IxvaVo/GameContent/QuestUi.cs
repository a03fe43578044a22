/*
 * Holds the UI Text titles and InputField arrays for a quest's sections. Story and summary each
 * get several sentence fields, while lore gets only a title.
 */
using UnityEngine;
using TMPro;
namespace IxvaVo.GameContent{
    [System.Serializable]
    public struct QuestUi {
        public UnityEngine.UI.Text Quest_Story_Content_Section_Title_Text;
        public UnityEngine.UI.InputField[] Quest_Story_Sentences_InputField;
        public UnityEngine.UI.Text Quest_Summary_Content_Section_Title_Text;
        public UnityEngine.UI.InputField[] Quest_Summary_Sentences_InputField;
        public UnityEngine.UI.Text Quest_Lore_Content_Section_Title_Text;
    }
}
