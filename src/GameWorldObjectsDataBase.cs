/*
 * An asset that holds the prefabs used to spawn the world's objects: the network camera, the
 * global user, astral creatures and a male and female prefab for each race. It also keeps an
 * in-memory pool of global user objects for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "GameWorldSpawnableObjectsDataBase", menuName = "SpawnableObjects/GameWorldObjectDataBase")]

public class GameWorldObjectsDataBase : ScriptableObject
{
    public GameObject NetworkCamera;

    public GameObject globalUserPrefab;

    /// <summary>
    /// Unity does not serialize a Queue, so the pool exists only at run time. Because this is a
    /// shared asset, every holder of it sees the same pool: disconnected users are enqueued and
    /// later spawns dequeue them.
    /// </summary>
    public Queue<GameObject> globalUserPrefab_SpawnPool = new Queue<GameObject>();

    /// <summary>
    /// Header and Space attributes only group these fields in the Inspector.
    /// </summary>
    [Header("Astral Hound")]
    [Space(10)]

    public GameObject AstrialHound_Prefab;

    [Header("Astral Projections")]
    [Space(10)]

    public GameObject Humanoid_Astral_Projection;
    public GameObject Non_Humanoid_Astral_Projection;

    [Header("Races")]
    [Space(10)]

    [Header("Dragon Born Race")]
    [Space(10)]

    public GameObject Male_DragonBorn_Prefab;
    public GameObject Female_DragonBorn_Prefab;

    [Header("Elf Race")]
    [Space(10)]

    public GameObject Male_Elf_Prefab;
    public GameObject Female_Elf_Prefab;

    [Header("Gnome Race")]
    [Space(10)]

    public GameObject Male_Gnome_Prefab;
    public GameObject Female_Gnome_Prefab;

    [Header("Half_Orc Race")]
    [Space(10)]

    public GameObject Male_Half_Orc_Prefab;
    public GameObject Female_Half_Orc_Prefab;

    [Header("Human Race")]
    [Space(10)]

    public GameObject Male_Human_Prefab;
    public GameObject Female_Human_Prefab;

    [Header("Tiefling Tiefling")]
    [Space(10)]

    public GameObject Male_Tiefling_Prefab;
    public GameObject Female_Tiefling_Prefab;
}
