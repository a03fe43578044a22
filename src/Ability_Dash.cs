/*
 * Serializable ability data for a dash: a force and duration set in the Inspector, plus the
 * caster's animator and class, which Set_Default_Values fills in.
 */
using UnityEngine;
using IxvaVo;

[ System.Serializable]
public struct Ability_Dash : iAbility_Action
{
    public GameClassName caster_classname;

    public Animator caster_animator;

    [SerializeField]
    private float dashForce;

    [SerializeField]
    private float dashDuration;

    private Animator animator;

    public void Set_Default_Values(Animator Caster_Animator, GameClassName Caster_ClassName)
    {
        caster_animator = Caster_Animator;
        caster_classname = Caster_ClassName;
    }

    public void Cast()
    {
    }

    public void Update()
    {
    }
}
