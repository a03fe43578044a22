/*
 * Holds the Bard class template asset and the owning user reference, with an argument-free setup
 * method.
 */
using UnityEngine;
using IxvaVo;

public class Bard_Class : MonoBehaviour
{
    [SerializeField]
    public GameClassTemplate BARD_CLASS_DATA;

    public GlobalUser thisGlobalUser;

    public void Set_Default_Values()
    {

    }
}
