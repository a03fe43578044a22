/*
 * Holds the Wizard class template asset and the owning user reference, with an argument-free setup
 * method.
 */
using UnityEngine;
using IxvaVo;

public class Wizard_Class : MonoBehaviour
{
    [SerializeField]
    public GameClassTemplate WIZARD_CLASS_DATA;

    public GlobalUser thisGlobalUser;

    public void Set_Default_Values()
    {

    }
}
