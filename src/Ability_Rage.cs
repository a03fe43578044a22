/*
 * Runs a timed rage animation for a Barbarian caster. Cast plays the "Ability_Rage" state on
 * animator layer 9 from its start and records when the cast ends. Update, which the owner must
 * call every frame, plays "New State" on the same layer once that time has passed and clears the
 * casting flag. Set_Default_Values must run first, to supply the animator and the default length
 * of 1. Because this is a struct, the owner must call these methods on its stored field rather
 * than a copy, as Barbarian_Class does, or the state changes are lost.
 */
using UnityEngine;
using IxvaVo;

[System.Serializable]
public struct Ability_Rage : iAbility_Action
{
    public GameClassName caster_classname;

    public Animator caster_animator;

    /// <summary>
    /// The Time.time at which the cast ends, or 0 when not casting.
    /// </summary>
    [Tooltip("the state of the animation as it is being played/casted")]
    public float animation_castEndTime;

    [Tooltip("The normal length of the animation-Normally 1f.")]
    public float animation_Default_Length;

    public bool isCasting;

    public float coolDownDuration;
    public bool isOnCoolDown;


    public void Set_Default_Values(Animator Caster_Animator, GameClassName Caster_ClassName)
    {
        caster_animator = Caster_Animator;
        caster_classname = Caster_ClassName;

        animation_Default_Length = 1f;
    }

    public void Cast()
    {
        // A cast asked for while one is still running is ignored; it only logs.
        if(isCasting == true)
        {
            Debug.Log("on cool down=>" + Time.time);

            return;
        }

        Debug.Log("casting=>" + Time.time);

        // Only a Barbarian caster plays anything; for any other class, Cast only logs.
        if (caster_classname == GameClassName.Barbarian)
        {
            if(coolDownDuration == 0)
            {
                coolDownDuration = 2f;
            }

            if(Time.time > animation_castEndTime)
            {
                // A speed of 0 would freeze the state on its first frame, so it is set back to
                // normal speed.
                if(caster_animator.speed == 0)
                {
                    caster_animator.speed = 1;
                }

                caster_animator.Play("Ability_Rage", 9, 0f);

                // Example: a cast at Time.time 10 with the default length 1 gives an end time of
                // 11, and the first Update after 11 stops it.
                animation_castEndTime = Time.time + animation_Default_Length;

                isCasting = true;
            }
        }
    }

    public void Update()
    {
        // Update is the only place isCasting becomes false again, so without it every later Cast
        // is refused.
        if(isCasting == true)
        {
            if(animation_castEndTime < Time.time)
            {
                //We Stop the Animation...
                caster_animator.Play("New State", 9, 0f);

                Debug.Log("T" + string.Format("{0} castDuration {1}", Time.time, animation_castEndTime));

                // Resetting to 0 lets the Time.time check in Cast pass on the next cast.
                animation_castEndTime = 0;

                isCasting = false;
            }
        }
    }
}
