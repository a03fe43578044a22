/*
 * NodeContainer keeps a static reference to the first enabled instance and its Nodes array.
 * AiNodeDetector reads that array every frame while the AI's DataBase.Patrol flag is set, and it
 * drives the animator's isPatroling flag from the AI's distance to those nodes.
 */
using UnityEngine;

namespace IxvaVo
{
    public class NodeContainer : MonoBehaviour
    {
         public   static NodeContainer _Script;

        public GameObject[] Nodes;

        /// <summary>
        /// The first enabled container is stored. A later container destroys itself.
        /// </summary>
        private void OnEnable()
        {
            if (_Script == null) { _Script = this; } else if (_Script != this) { Destroy(this); }

        }
    }

    [RequireComponent(typeof(AiEntity))]
    public class AiNodeDetector : MonoBehaviour
    {
        public AiEntity Ai_Entity;
        public Animator anim;


        void Start()
        {
            Ai_Entity = GetComponent<AiEntity>();
            anim = GetComponentInChildren<Animator>();
        }

        void Update()
        {
            if (Ai_Entity.DataBase.Patrol)
            {
                anim.SetBool("isPatroling", true);

                // isPatroling is first set true, then any node within 0.5 units sets it back to
                // false, so the value left for the frame is false only near a node.
                foreach (GameObject Node in NodeContainer._Script.Nodes)
                {
                    TrackPatrol_Node(Node.transform);
                }

            }
        }

        void TrackPatrol_Node(Transform Target)
        {
            if (Vector3.Distance(Target.position, transform.position) < 0.5f)
            {
                print("Collided" + Target.name);
                anim.SetBool("isPatroling", false);
            }
        }


    }
}
