/*
 * Holds the Paladin class template asset and the owning user reference, with an argument-free
 * setup method.
 */
using UnityEngine;
using IxvaVo;

public class Paladin_Class : MonoBehaviour
{
    [SerializeField]
    public GameClassTemplate PALADIN_CLASS_DATA;

    public GlobalUser thisGlobalUser;

    public void Set_Default_Values()
    {

    }
}
