/*
 * Holds the Ranger class template, its user, and dash and jump abilities. Set_Default_Values
 * stores the user and replaces both abilities with newly constructed defaults.
 */
using UnityEngine;
using IxvaVo;

public class Ranger_Class : MonoBehaviour
{

    [SerializeField]
    public GameClassTemplate RANGER_CLASS_DATA;

    public GlobalUser thisGlobalUser;

    public Ability_Dash dash;
    public Ability_Jump jump;

    public void Set_Default_Values(GlobalUser globalUser)
    {
        thisGlobalUser = globalUser;

        // Ability_Dash is a struct, so new Ability_Dash() sets its force and duration to 0,
        // replacing any Inspector values.
        jump = new Ability_Jump();
        dash = new Ability_Dash();
    }

    public void _Update()
    {
        Input.GetKeyDown(KeyCode.Q);
    }


}
