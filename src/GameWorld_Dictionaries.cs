using System.Collections.Generic;
using UnityEngine;
using IxvaVo;
using IxvaVo.GameContent;

/// <summary>
/// The game world's shared data. The dictionaries are not serialized, so only the saved
/// identities, the version and the game book persist.
/// </summary>
[CreateAssetMenu(fileName = "GameWorld_Dictionaries", menuName = "GameWorld/Dictionaries")]
public class GameWorld_Dictionaries : ScriptableObject
{
    public Dictionary<string, Entity> GameWorld_UsersEntities_Dictionary = new Dictionary<string, Entity>();
    public Dictionary<string, Entity> GameWorld_NPCEntities_Dictionary = new Dictionary<string, Entity>();
    public List<LivingEntity_DataBaseTemplate> Saved_Entity_Identity_Data = new List<LivingEntity_DataBaseTemplate>();
    public string Current_Update_Version;
    public Dictionary<string, GameUpdate> gameUpdates = new Dictionary<string, GameUpdate>();
    public GameBook NeverRage_Game_Book;
}

[System.Serializable]
public class GameUpdate
{
    public string Version;
    public List<string> Patches = new List<string>();
}
