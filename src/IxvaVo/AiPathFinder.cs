/*
 * Wraps the required NavMeshAgent; Patrol and Chase both set the destination to the target's
 * position at call time, so a moving target needs repeated calls.
 */
using UnityEngine;
using UnityEngine.AI;

namespace IxvaVo
{
    [RequireComponent(typeof(NavMeshAgent))]
    public class AiPathFinder : MonoBehaviour
    {
        public NavMeshAgent navAgent;
        public Ai thisAi;
        void Start()
        {
            navAgent = GetComponent<NavMeshAgent>();
            thisAi = GetComponent<Ai>();
        }

        public void Patrol(Transform target)
        {
            navAgent.SetDestination(target.position);
        }

        public void Chase(Transform target)
        {
            navAgent.SetDestination(target.position);
        }
    }
}
