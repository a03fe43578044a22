/*
 * Stores its user through Set_Default_Values; each _Update call then moves that user's heavy
 * character controller, so setup must come first.
 */
using UnityEngine;
using IxvaVo;

public class Fighter_Class : MonoBehaviour
{
    [SerializeField]
    public GameClassTemplate FIGHTER_CLASS_DATA;

    public GlobalUser thisGlobalUser;

    public void Set_Default_Values(GlobalUser globalUser)
    {
        thisGlobalUser = globalUser;
    }

    public void _Update()
    {
        thisGlobalUser.device_User_CharacterController_Heavy_Movement.Move();
    }

}
