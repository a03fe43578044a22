/*
 * Holds the Warlock class template asset and the owning user reference, with an argument-free
 * setup method.
 */
using UnityEngine;
using IxvaVo;

public class Warlock_Class : MonoBehaviour
{
    [SerializeField]
    public GameClassTemplate WARLOCK_CLASS_DATA;

    public GlobalUser thisGlobalUser;

    public void Set_Default_Values()
    {

    }
}
