/*
 * Replaces the scorchling's lava bomb with a state that, above ground, plays the spit animation,
 * fires one arcing projectile partway through it and returns to the main state. OnEnter fixes the
 * timings and the target once. FixedUpdate then steps through start-spit, fire and exit by
 * fixedAge, and Spit, run only where the state has authority, works out the launch velocity. When
 * the state is entered while burrowed, it sets earlyExit, none of these steps run and the machine
 * goes back to the main state.
 */
using RoR2;
using RoR2.CharacterAI;
using RoR2.Projectile;
using UnityEngine;
using EntityStates.Scorchling;
using System.Linq;
using EntityStates;

namespace SeekerEnemiesTweaks
{
    public class LavaBombChange : BaseState
    {
        public float animDurationBreach;
        public static int mortarCount;
        /// <summary>
        /// One flag per one-shot step in FixedUpdate, so each step happens exactly once.
        /// </summary>
        private bool spitStarted;
        private bool firedProjectile;
        private bool earlyExit;
        public string spitSoundString;
        public GameObject burrowEffectPrefab;
        private ScorchlingController sController;
        private CharacterBody target;
        /// <summary>
        /// Above-ground timing example: animDurationBreach becomes 0, spitToBurrowTime 1.5 + 0 + 1
        /// = 2.5 and burrowToEndOfTime 1 + 2.5 = 3.5, which becomes the aim timer.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            sController = base.characterBody.GetComponent<ScorchlingController>();
            animDurationBreach = (sController.isBurrowed ? animDurationBreach : 0f);
            spitToBurrowTime += animDurationBreach + animDurationSpit;
            burrowToEndOfTime += spitToBurrowTime;

            // The target is read once, from the master's BaseAI. Without a current enemy it is
            // null, and Spit falls back to a search.
            BaseAI.Target enemy = base.characterBody.master.GetComponent<BaseAI>().currentEnemy;
            target = ((enemy != null) ? enemy.characterBody : null);
            if (sController.isBurrowed)
            {
                earlyExit = true;
                return;
            }

            base.characterBody.SetAimTimer(burrowToEndOfTime);
        }
        /// <summary>
        /// With the above-ground defaults, the spit animation starts on the first tick and the
        /// projectile fires once fixedAge passes 1 × 0.33 = 0.33 s. The state ends after 0 + 1 + 1
        /// = 2 s.
        /// </summary>
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (earlyExit)
            {
                outer.SetNextStateToMain();
                return;
            }

            if (!spitStarted && fixedAge > animDurationBreach)
            {
                spitStarted = true;
                PlayAnimation("FullBody, Override", "Spit", "Spit.playbackRate", animDurationSpit);
            }

            if (spitStarted && !firedProjectile && fixedAge > animDurationSpit * percentageToFireProjectile + animDurationBreach)
            {
                firedProjectile = true;
                Util.PlaySound(spitSoundString, base.gameObject);
                EffectManager.SimpleMuzzleFlash(EntityStates.Scorchling.ScorchlingLavaBomb.mortarMuzzleflashEffect, base.gameObject, "MuzzleFire", transmit: false);
                // Only the authority spawns the projectile; the sound and muzzle flash play
                // wherever the state runs.
                if (base.isAuthority)
                {
                    Spit();
                }
            }

            if (firedProjectile && !(fixedAge <= animDurationBreach + animDurationSpit + animDurationPostSpit))
            {
                outer.SetNextStateToMain();
            }
        }
        /// <summary>
        /// The aim point is the current enemy if there is one. Otherwise it is the hurt box closest
        /// in angle to the muzzle's forward direction, and failing that the first world or entity
        /// hit within 1000 units along it. With none of these, the bomb leaves straight up at
        /// projectileVelocity.
        /// </summary>
        public void Spit()
        {
            int raycastMask = LayerIndex.world.mask | LayerIndex.entityPrecise.mask;
            Transform muzzle = base.characterBody.modelLocator.modelTransform.GetComponent<ChildLocator>().FindChild("MuzzleFire");
            Ray ray = new Ray(muzzle.position, muzzle.forward);
            Ray aimRay = new Ray(ray.origin, Vector3.up);
            bool hasAimPoint = false;
            Vector3 aimPoint = Vector3.zero;
            if ((bool)target)
            {
                aimPoint = target.transform.position;
                hasAimPoint = true;
            }
            else
            {
                BullseyeSearch bullseyeSearch = new BullseyeSearch
                {
                    searchOrigin = ray.origin,
                    searchDirection = ray.direction,
                    filterByLoS = false,
                    sortMode = BullseyeSearch.SortMode.Angle
                };
                bullseyeSearch.RefreshCandidates();
                HurtBox hurtBox = bullseyeSearch.GetResults().FirstOrDefault();
                if ((bool)hurtBox)
                {
                    aimPoint = hurtBox.transform.position;
                    hasAimPoint = true;
                }
                else if (Physics.Raycast(ray, out var hitInfo, 1000f, raycastMask, QueryTriggerInteraction.Ignore))
                {
                    aimPoint = hitInfo.point;
                    hasAimPoint = true;
                }
            }

            float speed = projectileVelocity;
            if (hasAimPoint)
            {
                // The horizontal distance is clamped to at least minimumDistance, so a target 6
                // units away is aimed as if 15 away: horizontal speed 15 / 1.2 = 12.5, and the
                // bomb lands past it. The vertical speed is computed from the same timeToTarget
                // and the height difference, so both parts of the arc finish together.
                Vector3 toAimPoint = aimPoint - aimRay.origin;
                Vector2 horizontal = new Vector2(toAimPoint.x, toAimPoint.z);
                float horizontalDistance = horizontal.magnitude;
                Vector2 horizontalDirection = horizontal / horizontalDistance;
                if (horizontalDistance < minimumDistance)
                {
                    horizontalDistance = minimumDistance;
                }

                float verticalSpeed = Trajectory.CalculateInitialYSpeed(timeToTarget, toAimPoint.y);
                float horizontalSpeed = horizontalDistance / timeToTarget;
                Vector3 velocity = new Vector3(horizontalDirection.x * horizontalSpeed, verticalSpeed, horizontalDirection.y * horizontalSpeed);
                // The speed override is the magnitude of the full velocity and the rotation points
                // along it, so the projectile leaves with exactly this velocity.
                speed = velocity.magnitude;
                aimRay.direction = velocity;
            }

            Quaternion rotation = Util.QuaternionSafeLookRotation(aimRay.direction);
            // Damage is damageStat times the static coefficient, 1, and the crit is rolled against
            // critStat.
            ProjectileManager.instance.FireProjectileWithoutDamageType(EntityStates.Scorchling.ScorchlingLavaBomb.mortarProjectilePrefab, aimRay.origin, rotation, base.gameObject, damageStat * mortarDamageCoefficient, 0f, Util.CheckRoll(critStat, base.characterBody.master), DamageColorIndex.Default, null, speed);
        }
        public override void OnExit()
        {
            base.OnExit();
        }
        /// <summary>
        /// Only interrupts of PrioritySkill or higher can end the spit early.
        /// </summary>
        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
        public static float mortarDamageCoefficient = 1f;
        public static float minimumDistance = 15f;
        public float breachToSpitTime = 1f;
        public float spitToLaunchTime = 1f;
        public float spitToBurrowTime = 1.5f;
        public float burrowToEndOfTime = 1f;
        public float animDurationSpit = 1f;
        public float animDurationBurrow = 1f;
        public float animDurationPostSpit = 1f;
        public static float timeToTarget = 1.2f;
        public float percentageToFireProjectile = 0.33f;
        public static float projectileVelocity = 50f;
        public float burrowRadius = 2f;
    }
}
