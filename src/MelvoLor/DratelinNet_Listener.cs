/*
 * Holds one entity's snapshot queues and moves the entity to the next queued position each time
 * the update runs.
 */
using System.Collections.Generic;
using UnityEngine;
using IxvaVo;

namespace MelvoLor
{
    /// <summary>
    /// A connected user's queue of positions from the server's snapshots, walked one position a
    /// frame.
    /// </summary>
    public class DratelinNet_Listener
    {
        public Entity thisEntity;
        public bool stopUpdating;
        public IncomingUdpSnapShotData _Current_Entity_SnapShotData;

        /// <summary>
        /// Must run before the update, because it creates the queues and copies the entity's
        /// current ID into the snapshot data.
        /// </summary>
        public void Set_Default_Values(Entity entity)
        {
            thisEntity = entity;
            _Current_Entity_SnapShotData = new IncomingUdpSnapShotData
            {
                Public_ID = entity.IdentityData.ID,
                Hp_History = new Queue<float>(),
                KB_HV_History = new Queue<Vector2>(),
                Pos_History = new Queue<Vector3>(),
                Rot_History = new Queue<Vector3>()
            };
        }

        public void Run_GlobalUser_Network_SnapShot_Update()
        {
            // Each call uses one position. For example, three queued positions take three calls.
            // An empty queue, or stopUpdating, leaves the entity where it is.
            if (!stopUpdating && _Current_Entity_SnapShotData.Pos_History.Count > 0)
            {
                thisEntity.transform.position = _Current_Entity_SnapShotData.Pos_History.Dequeue();
            }
        }
    }
}
