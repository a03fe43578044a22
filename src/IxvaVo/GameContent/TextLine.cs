/*
 * Serializable chapter record naming its quest giver by a game world reference name, and a text
 * line record with typing delay, color and font for display.
 */
using UnityEngine;

namespace IxvaVo.GameContent
{
    [System.Serializable]
    public struct Chapter {
        public string name;
        public int number;
        public string QuestGiver_GameWorld_Reference_Name;
    }
    [System.Serializable]
    public struct TextLine{
        public bool isTypedOut;
        public int typingDelayBeforeNextCharacter;
        public string text;
        public Color color;
        public Font font;
    }
}
