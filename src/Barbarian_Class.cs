/*
 * Turns the Barbarian's keyboard input into ability flags in a network input packet and drives the
 * Rage ability locally. Set_Default_Values must run before Rage, because it hands the user's
 * animator and the Barbarian class to the rage struct.
 */
using UnityEngine;
using IxvaVo;

public class Barbarian_Class : MonoBehaviour
{
    [SerializeField]
    public GameClassTemplate BARBARIAN_CLASS_DATA;

    public Ability_Rage rage;
    public Ability_Jump jump;

    public GlobalUser thisGlobalUser;

    float[] input_Packet;


    public void Set_Default_Values(GlobalUser globalUser)
    {
        thisGlobalUser = globalUser;

        rage.Set_Default_Values(thisGlobalUser.animator, GameClassName.Barbarian);

        input_Packet = new float[15];
    }

    public DratelinNet_UDP_GlobalUserInput_Packet _Get_Current_Abilities_From_KeyBoard_InPut(DratelinNet_UDP_GlobalUserInput_Packet input)
    {

        // GetKey reports a held key, so slots 0 and 1 stay 1 on every frame the key is down while
        // LeftShift is up, and return to 0 otherwise.
        if (Input.GetKey(BARBARIAN_CLASS_DATA.Abilities[0].Click("Rage")) && !Input.GetKey(KeyCode.LeftShift))
        {
            input.abilities[0] = 1;
        }
        else
        {
            input.abilities[0] = 0;
        }

        if (Input.GetKey(BARBARIAN_CLASS_DATA.Abilities[1].Click("Unarmored Defense")) && !Input.GetKey(KeyCode.LeftShift))
        {
            input.abilities[1] = 1;
        }
        else
        {
            input.abilities[1] = 0;
        }

        // GetKeyDown is true only on the frame the key is pressed, so Sprint, read from template
        // slot 26, sets packet slot 3 to 1 for one frame only.
        if (Input.GetKeyDown(BARBARIAN_CLASS_DATA.Abilities[26].Click("Sprint")))
        {
            input.abilities[3] = 1;
        }
        else
        {
            input.abilities[3] = 0;
        }


        return input;
    }

    /// <summary>
    /// Must be called every frame: Cast starts on the press frame, and Update is what ends the cast
    /// once its time runs out.
    /// </summary>
    public void Rage()
    {
        if (Input.GetKeyDown(BARBARIAN_CLASS_DATA.Abilities[0].Click("Rage")))
        {
            rage.Cast();
        }

        rage.Update();
    }


}
