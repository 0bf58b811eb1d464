/*
 * Limits how often the halcyonite can be stunned and restarts its whirlwind when it leaves the
 * ground. Each physics tick it forces WhirlwindWarmUp on the Weapon machine when no world geometry
 * lies within 50 units below. It also records when the Body machine leaves StunState, clears
 * canBeStunned for 5 seconds and restores it when the countdown crosses zero. The plugin's
 * whirlwind hooks change that flag only once stunCooldown is at or below zero.
 */
using EntityStates;
using EntityStates.Halcyonite;
using RoR2;
using UnityEngine;

namespace SeekerEnemiesTweaks
{
    public class StunDuration : MonoBehaviour
    {
        private EntityStateMachine _bodyStateMachine;

        private EntityStateMachine _weaponStateMachine;

        public const float maxStunCooldown = 5f;

        public float stunCooldown;

        /// <summary>
        /// The early FixedUpdate call runs before the machines are looked up, so it returns at its
        /// first check.
        /// </summary>
        protected virtual void Awake()
        {
            FixedUpdate();
            EntityStateMachine[] components = GetComponents<EntityStateMachine>();
            foreach (EntityStateMachine entityStateMachine in components)
            {
                // Machines are found by customName; without a Weapon machine, FixedUpdate does
                // nothing at all.
                if (entityStateMachine.customName == "Body")
                {
                    _bodyStateMachine = entityStateMachine;
                }

                if (entityStateMachine.customName == "Weapon")
                {
                    _weaponStateMachine = entityStateMachine;
                }
            }
        }
        private bool stunned;
        private void FixedUpdate()
        {
            if (!_weaponStateMachine)
            {
                return;
            }
            // The whirlwind is forced only when neither whirlwind state is running or queued, no
            // world lies within 50 units below, and the Body machine allows a Vehicle-priority
            // interrupt.
            if ((!(_weaponStateMachine.state is WhirlwindWarmUp) && !(_weaponStateMachine.state is WhirlWindPersuitCycle) 
                && !(_weaponStateMachine.nextState is WhirlwindWarmUp) && !(_weaponStateMachine.nextState is WhirlWindPersuitCycle)) 
                && !Physics.Raycast(base.transform.position, Vector3.down, out _, 50f, LayerIndex.world.mask, QueryTriggerInteraction.Ignore) 
                && _bodyStateMachine.CanInterruptState(InterruptPriority.Vehicle))
            {
                _weaponStateMachine.SetInterruptState(new WhirlwindWarmUp(), InterruptPriority.Vehicle);
            }
            // stunned stays true for the whole stun. On the first tick after StunState ends, the
            // 5-second cooldown starts and stuns are turned off.
            if (_bodyStateMachine.state is StunState)
            {
                stunned = true;
            }
            else
            {
                if (stunned)
                {
                    stunCooldown = maxStunCooldown;
                    if (TryGetComponent<SetStateOnHurt>(out var stateOnHurt))
                    {
                        stateOnHurt.canBeStunned = false;
                    }
                }

                stunned = false;
            }
            // The countdown runs on every tick except while the Weapon machine is in
            // WhirlwindWarmUp with neither whirlwind state queued next. canBeStunned comes back on
            // the tick that takes the value from above zero to zero or below; at a 0.02 s step,
            // that is 250 ticks after a stun.
            if (!(_weaponStateMachine.state is WhirlwindWarmUp && !(_weaponStateMachine.state is WhirlWindPersuitCycle) && !(_weaponStateMachine.nextState is WhirlwindWarmUp))
                || _weaponStateMachine.nextState is WhirlWindPersuitCycle)
            {
                if (stunCooldown > 0f && stunCooldown - Time.fixedDeltaTime <= 0f && TryGetComponent<SetStateOnHurt>(out var stateOnHurt))
                {
                    stateOnHurt.canBeStunned = true;
                }
                stunCooldown -= Time.fixedDeltaTime;
            }
        }
    }
}
