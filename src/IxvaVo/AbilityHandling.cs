/*
 * Value types for ability scores and per-ability timing, damage and resistance data. It also holds
 * the iAbility_Action interface in IxvaVo. That interface declares Set_Default_Values, which takes
 * the caster's Animator and class, along with Cast and Update.
 */
using UnityEngine;
[System.Serializable]
public struct Ability_Score_Template_Class
{    
    [MelvoLor.Utility.ReadOnly_Utility]
    public float STRENGTH;
    [MelvoLor.Utility.ReadOnly_Utility]
    public float DEXTERITY;
    [MelvoLor.Utility.ReadOnly_Utility]
    public float CONSTITUTION;
    [MelvoLor.Utility.ReadOnly_Utility]
    public float INTELLIGENCE;
    [MelvoLor.Utility.ReadOnly_Utility]
    public float WISDOM;
    [MelvoLor.Utility.ReadOnly_Utility]
    public float CHARISMA;
}
public struct Ability_Stats
{
    [Tooltip("the cool down of the abilit after it was was cast")]
    public float restTime;
    [Tooltip("how long the animation takes to play, for the action to happen")]
    public float castTime;
    public Damage_Type_Stats_Template_Class damage;
    public DamageResistanceStatConstructor_Class resistance;
}
[System.Serializable]
public struct Damage_Type_Stats_Template_Class
{
}
[System.Serializable]
public struct DamageResistanceStatConstructor_Class
{
}
namespace IxvaVo {
    public interface iAbility_Action {
        /// <summary>
        /// Receives the caster's Animator and class so an implementation has them before Cast or
        /// Update use its state.
        /// </summary>
        void Set_Default_Values( Animator Caster_Animator, GameClassName Caster_ClassName );
        void Cast();
        void Update();
    }
}
