/*
 * Holds the Sorcerer class template asset and the owning user reference, with an argument-free
 * setup method.
 */
using UnityEngine;
using IxvaVo;

public class Sorcerer_Class : MonoBehaviour
{
    [SerializeField]
    public GameClassTemplate SORCERER_CLASS_DATA;

    public GlobalUser thisGlobalUser;

    public void Set_Default_Values()
    {

    }
}
