/*
 * Replaces the scorchling's ensure-burrow skill with a burrow of fixed length. Above ground, entry
 * plays the burrow sounds, effect and animation and stops movement. After burrowAnimationDuration
 * it calls the controller's Burrow, and after burrowDuration it switches the machine to
 * ScorchlingBreach. While the burrow is still pending, only a death-level interrupt can end the
 * state.
 */
using EntityStates;
using HG;
using RoR2;
using RoR2.AsyncManagement;
using RoR2.ContentManagement;
using UnityEngine;
using RoR2BepInExPack.GameAssetPaths.Version_1_39_0;

namespace SeekerEnemiesTweaks
{
    public class TimedBurrow : BaseState
    {
        public override void OnEnter()
        {
            base.OnEnter();
            sController = base.characterBody.GetComponent<ScorchlingController>();
            if (fastBurrow)
            {
                burrowAnimationDuration *= 0.2f;
                animDurationBurrow *= 0.2f;
            }

            // If the scorchling is already burrowed, nothing plays and waitingForBurrow stays
            // false; the state just waits out burrowDuration and then breaches.
            if (!sController.isBurrowed)
            {
                Util.PlaySound(burrowSoundString, base.gameObject);
                Util.PlaySound(burrowLoopSoundString, base.gameObject);
                EffectManager.SpawnEffect(burrowEffectPrefab, new EffectData
                {
                    origin = base.characterBody.footPosition,
                    scale = burrowRadius
                }, transmit: false);
                PlayAnimation("FullBody, Override", "Burrow", "Burrow.playbackRate", animDurationBurrow);
                if ((bool)base.characterMotor)
                {
                    base.characterMotor.walkSpeedPenaltyCoefficient = 0f;
                }

                if ((bool)base.rigidbodyMotor)
                {
                    base.rigidbodyMotor.moveVector = Vector3.zero;
                }

                if ((bool)base.characterBody)
                {
                    base.characterBody.isSprinting = false;
                }

                waitingForBurrow = true;
            }
        }

        /// <summary>
        /// Defaults timeline: the animation plays for 1 s, Burrow runs on the first tick past 1 s,
        /// and the first tick past 4 s replaces the state with ScorchlingBreach at once through
        /// SetState instead of queueing it.
        /// </summary>
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            HandleWaitForBurrow();
            if (base.fixedAge > burrowDuration)
            {
                outer.SetState(new EntityStates.Scorchling.ScorchlingBreach());
            }
        }

        /// <summary>
        /// Checks again on exit, so the burrow still happens if the state ends with its animation
        /// time past while it is still waiting.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            HandleWaitForBurrow();
        }

        /// <summary>
        /// Calls sController.Burrow once, the first time fixedAge exceeds burrowAnimationDuration;
        /// that call runs the plugin's Burrow replacement.
        /// </summary>
        private void HandleWaitForBurrow()
        {
            if (waitingForBurrow && !(fixedAge <= burrowAnimationDuration))
            {
                sController.Burrow();
                waitingForBurrow = false;
            }
        }

        /// <summary>
        /// Death priority while waiting keeps the body from being pulled out between starting the
        /// burrow animation and being burrowed; after that, Pain-level interrupts may end the
        /// state.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            if (waitingForBurrow)
            {
                return InterruptPriority.Death;
            }

            return InterruptPriority.Pain;
        }

        public string burrowSoundString = "Play_scorchling_burrow";

        public string burrowLoopSoundString = "Play_scorchling_burrow_loop";

        public string burrowStopLoopSoundString = "Stop_scorchling_burrow_loop";

        public RoR2.AsyncManagement.EntityStateGameObject burrowEffectPrefab;

        public float burrowRadius = 1f;

        public float animDurationBurrow = 1f;
        public float burrowAnimationDuration = 1f;

        public float teleportDelay = 2f;
        public float burrowDuration = 4f;
        public float timer = 0f;

        private bool fastBurrow;
        private bool waitingForBurrow;
        private ScorchlingController sController;
    }
}
