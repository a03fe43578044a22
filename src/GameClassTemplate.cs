/*
 * A class template asset, made from the asset menu, that holds a class name, a symbol and ordered
 * lists of ability and feat slots, which other code reads by index.
 */
using System.Collections.Generic;
using UnityEngine;
using IxvaVo;

[CreateAssetMenu(fileName = "Class", menuName = "Template/ClassTemplate")]

public class  GameClassTemplate : ScriptableObject
{
    public GameClassName className;
    public Sprite ClassSymbol;

    public List<Ability_Slot> Abilities = new List<Ability_Slot>();
    public List<Ability_Slot> Feats = new List<Ability_Slot>();


}
