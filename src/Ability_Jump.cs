/*
 * An empty serializable struct with no fields.
 */
using UnityEngine;

[System.Serializable]
public struct Ability_Jump
{
}
