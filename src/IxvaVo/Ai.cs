/*
 * Links an AI to its path finder; RequireComponent adds AiPathFinder and AiPatrolAgent, so the
 * lookup in Start finds one.
 */
using UnityEngine;
using UnityEngine.AI;

namespace IxvaVo
{
    [RequireComponent(typeof(AiPathFinder))]
    [RequireComponent(typeof(AiPatrolAgent))]
    public class Ai : MonoBehaviour
    {
        public Entity _Entity;
        public AiPathFinder pathFinder;
        void Start()
        {
            pathFinder = GetComponent<AiPathFinder>();
        }
    }
}
