/*
 * Holds an entity's network listener, identity data, zone and quest selection, and links to its
 * user, AI and navigation parts. The listener is created only when the GlobalUser link is set. A
 * marker object named BONE is attached to the avatar's left toes once the user's animator exists
 * and spawning has completed.
 */
using UnityEngine;
using UnityEngine.AI;


namespace IxvaVo
{
    [DisallowMultipleComponent]
    public class Entity : MonoBehaviour
    {
        public MelvoLor.DratelinNet_Listener _Network_Listener;
        public LivingEntity_DataBaseTemplate IdentityData;
        public int Zone_Section_Number;// 1 to 9
        public string selected_questID;

        public GlobalUser thisGlobalUser;

        public Ai thisAi;
        public NavMeshAgent navMeshAgent;
        public User_Character_Inpector_Model_Viewer_Camera user_Character_Inpector_Model_Viewer_Camera;


        GameObject boneMarker;

        public void Initialize_Network_Listener()
        {
            if (thisGlobalUser == null) { print("GlobalUser Ref Missing"); return; }
            _Network_Listener = new MelvoLor.DratelinNet_Listener();
            _Network_Listener.Set_Default_Values(this);
            _Network_Listener.stopUpdating = false;
        }

        public void Find_Avatar_Anatomy_Property_Transform()
        {
            if (thisGlobalUser != null)
            {
                if (thisGlobalUser.animator != null && thisGlobalUser.isSpawn_Completed)
                {
                    // The null check makes repeat calls do nothing once the marker exists; it is
                    // parented to the toe bone, so it follows the foot.
                    if (boneMarker == null)
                    {
                        if (thisGlobalUser.animator.avatar != null)
                        {
                            boneMarker = new GameObject();
                            boneMarker.transform.name = "BONE";
                            Transform leftToes = thisGlobalUser.animator.GetBoneTransform(HumanBodyBones.LeftToes);
                            boneMarker.transform.position = leftToes.position;
                            boneMarker.transform.SetParent(leftToes);
                        }
                    }
                }
            }
        }
    }
}
