/*
 * Serializable record for a living entity's stored data. It holds read-only type, ID, name and
 * email strings plus status, inventory, quests, character and preferences. Quests is a List, a
 * reference type, so copies of this struct share one quest list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IxvaVo {
    [System.Serializable]
    public struct LivingEntity_DataBaseTemplate {
        [MelvoLor.Utility.ReadOnly_Utility]
        public string TYPE;
        [MelvoLor.Utility.ReadOnly_Utility]
        public string ID;
        [MelvoLor.Utility.ReadOnly_Utility]
        public string NAME;
        [MelvoLor.Utility.ReadOnly_Utility]
        public string EMAIL;
        public User_Status_Constructor_Class User_Status;
        public INVENTORY Inventory;
        public List<IxvaVo.GameContent.Quest> Quests;
        public CHARACTER_CONSTRUCTOR Character;
        public User_Preference_Data_Utility Preferences;
    }
    [System.Serializable]
    public struct INVENTORY 
    {
        public string ITEMSID_Array;
    }
}
