/*
 * Defines the alignment and game class enums and the serializable records that make up a
 * character. These are identity, level progress, currencies, world location, ability scores,
 * saving throws and body. CHARACTER_CONSTRUCTOR nests them by value, so assigning it copies every
 * nested struct field.
 */
using UnityEngine;

public enum Alignments {
    evil,good,neutral
}
namespace IxvaVo {
    /// <summary>
    /// None is the first member, so a default GameClassName value is None.
    /// </summary>
    public enum GameClassName { None, Barbarian, Bard, Druid, Cleric, Fighter, Monk, Paladin, Ranger, Rogue, Sorcerer, Warlock, Wizard }
    [System.Serializable]
    public struct LIFE_PROGRESS
    {
        public int PvP_RANK;
        public int LEVEL;
        public int EXP;
    }
    [System.Serializable]
    public struct WEALTH
    {
        public int ruby;
        public int blood_ruby;
        public int soul;
    }
    [System.Serializable]
    public struct CHARACTER_CONSTRUCTOR
    {
        public Character_Identity_Template_Class Identity;
        [MelvoLor.Utility.ReadOnly_Utility]
        public LIFE_PROGRESS Life_Progress;
        [MelvoLor.Utility.ReadOnly_Utility]
        public WEALTH Wealth;
        [MelvoLor.Utility.ReadOnly_Utility]
        public Game_World_Location_Constructor_Class GameWorld_Location;
        [MelvoLor.Utility.ReadOnly_Utility]
        public Ability_Score_Template_Class AbilityScore;
        /// <summary>
        /// SavingThrow reuses the ability score struct, so it holds one saving throw value per
        /// ability.
        /// </summary>
        [MelvoLor.Utility.ReadOnly_Utility]
        public Ability_Score_Template_Class SavingThrow;
        [MelvoLor.Utility.ReadOnly_Utility]
        public BODY_CONSTRUCTOR Body;
    }
}
