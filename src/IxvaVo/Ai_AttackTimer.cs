/*
 * Holds a coroutine that waits timeBetweenAttacks seconds on each pass and never leaves its loop
 * on its own.
 */
using System.Collections;
using UnityEngine;

namespace IxvaVo
{



    public class Ai_AttackTimer : MonoBehaviour
    {

        IEnumerator Wait_And_Attack (int timeBetweenAttacks)
        {
            do
            {
                yield return new WaitForSeconds(timeBetweenAttacks);
            } while (true);
        }
    }
}
