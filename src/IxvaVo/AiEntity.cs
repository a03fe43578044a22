/*
 * Holds an AI's identity and its Ai_DataBase record; each setter writes one value into both the
 * public field and the matching DataBase field, so the two stay equal.
 */
using UnityEngine;

namespace IxvaVo
{
    [RequireComponent(typeof(AiNodeDetector))]
    public class AiEntity : MonoBehaviour
    {

        private string cacheAnimationType;
        public string TargetedPlayerID;
        public GameObject AiBodyMesh;



        public Ai_DataBase DataBase;
        //============================================================================== Properties
        public string Ai_ID;
        public string Ai_Name;
        //============================================================================== Mutators
        public void setAi_ID(string ID)
        {
            // Chained assignment: ID goes into DataBase.id, and that result into Ai_ID.
            Ai_ID = DataBase.id = ID;
        }
        public void setAi_Name(string Name)
        {
            Ai_Name = DataBase.name = Name;
        }

        // Use this for initialization
        void Start()
        {

            StartAi();

        }
        void StartAi()
        {
        }
    }
}
