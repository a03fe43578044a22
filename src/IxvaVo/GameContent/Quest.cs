/*
 * Serializable quest record with its chapter and page, a type, text for lore, story and summary, a
 * list of Task entries and a completion flag.
 */
using System.Collections.Generic;
using UnityEngine;
namespace IxvaVo.GameContent
{
    public enum QuestTypeEnum {delivery, escort, puzzle, tutorial, exploration};
    [System.Serializable]
    public struct Quest 
    {
        public string Title;
        public string Chapter;
        public string Page;
        public QuestTypeEnum Type;
        public string Lore;
        public string Story;
        public string Summary;
        public List<Task> task;
        public bool isComplete;
    }
}
