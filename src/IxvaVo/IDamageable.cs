/*
 * Two IxvaVo interfaces: one receives an Entity's data and the other takes damage as a float
 * amount.
 */
using UnityEngine;
using IxvaVo;
namespace IxvaVo {
    public interface HealthListener_Interface
    {
        void ReceiveDataFor( Entity entityScript );
    }
    public interface IDamagable
    {
        void TakeDamage(float amount);
    }
}
