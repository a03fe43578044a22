using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ability of a class, with the key that triggers it and its icon.
/// </summary>
[System.Serializable]
public class Ability_Slot
{
    public string abilityName;
    public KeyCode key;
    public Sprite abilityPower_sprite;
    public Image abilityPower_imagee;

    /// <summary>
    /// The slot's key when the slot holds the named ability, else KeyCode.None, which no key
    /// press matches.
    /// </summary>
    public KeyCode Click(string name)
    {
        return abilityName == name ? key : KeyCode.None;
    }
}
