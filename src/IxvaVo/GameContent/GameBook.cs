using System.Collections.Generic;
using UnityEngine;

namespace IxvaVo.GameContent
{
    [System.Serializable]
    public struct GameBook {
        [Tooltip("Just Dev Note")]
        public List<Chapter> Chapters;
        string QuestGiverNPCID;
        /// <summary>
        /// Only ID "1.1" sets a quest giver; any other ID leaves the previous value as it was.
        /// </summary>
        public void Get_Chapter_NPC_Name_ID( string ID ){
            if( ID == "1.1" ){
                QuestGiverNPCID = "Deva";
                return;
            }
        }
        /// <summary>
        /// Logs every call once a quest giver ID is set and both world scripts exist.
        /// </summary>
        public void Update(){
            if( !string.IsNullOrEmpty( QuestGiverNPCID ) && GameWorld._Script != null && SpawnManager._Script != null ){
                Debug.Log( QuestGiverNPCID + "Ready to give quest" );
            }
        }
    }
}
