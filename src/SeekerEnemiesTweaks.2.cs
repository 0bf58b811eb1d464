/*
 * Retunes three enemy types, the Scorchling, the Child and the Halcyonite, by editing their loaded
 * game assets and by hooking their entity states when the plugin's Awake runs. It changes body
 * stats, director credit costs, skill definitions, AI skill drivers, projectile and hitbox
 * transforms, and serialized entity-state fields, the last through TryModifyFieldValue. Two new
 * states, LavaBombChange and TimedBurrow, are registered and assigned to Scorchling skills, while
 * hooks replace the Scorchling's burrow and breach entry logic outright. The Halcyonite gets a
 * StunDuration component that shares SetStateOnHurt.canBeStunned and its stunCooldown with the
 * whirlwind hooks. Many edits run in async Completed callbacks, so they take effect whenever each
 * load finishes, not in the order Awake calls them.
 */
using System;
using BepInEx;
using R2API;
using UnityEngine.AddressableAssets;
using RoR2.Skills;
using RoR2.ContentManagement;
using UnityEngine;
using static R2API.DirectorAPI;
using RoR2;
using RoR2.Projectile;
using UnityEngine.Networking;
using RoR2.CharacterAI;
using KinematicCharacterController;
using HG;
using EntityStates.Halcyonite;
using EntityStates.Scorchling;
using EntityStates;
using System.Linq;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using UnityEngine.ResourceManagement.AsyncOperations;
using RoR2.AsyncManagement;


namespace SeekerEnemiesTweaks
{
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]

    public class SeekerEnemiesTweaks : BaseUnityPlugin
    {
        // The Plugin GUID should be a unique ID for this plugin, which is human readable (as it is used in places like the config).
        public const string PluginGUID = PluginAuthor + "." + PluginName;
        /// <summary>
        /// PluginGUID is built from this value and PluginName, so changing either one changes the
        /// plugin's identifier.
        /// </summary>
        public const string PluginAuthor = "BeldaFen";
        public const string PluginName = "SeekerEnemiesTweaks";
        public const string PluginVersion = "1.0.4";

        /// <summary>
        /// Tries to change the field value.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entityStateConfiguration">the entity state configuration to modify</param>
        /// <param name="fieldName">exact name of the field</param>
        /// <param name="value">the value you wish to apply</param>
        /// <returns>if the field could be modified</returns>
        public static bool TryModifyFieldValue<T>(EntityStateConfiguration entityStateConfiguration, string fieldName, T value)
        {
            // The field is taken by reference, so the assignments below write into the
            // configuration asset's own collection instead of into a copy.
            ref var serializedField = ref entityStateConfiguration.serializedFieldsCollection.GetOrCreateField(fieldName);
            var modifyingType = typeof(T);

            // The object branch is used only when the field already holds a Unity object whose
            // type accepts T.
            if (serializedField.fieldValue.objectValue && serializedField.fieldValue.objectValue.GetType().IsAssignableFrom(modifyingType))
            {
                // overwrite object value directly here
                serializedField.fieldValue.objectValue = value as UnityEngine.Object;
                return true;
            }
            else if (serializedField.fieldValue.stringValue != null && GeneralSerializer.StringSerializer.CanSerializeType(modifyingType))
            {
                // serialize the value into a string
                serializedField.fieldValue.stringValue = GeneralSerializer.StringSerializer.Serialize(modifyingType, value);
                return true;
            }

            // Reached when the field holds neither an object nor a string, or when T cannot be
            // string-serialized. The calls in Awake ignore this result.
            return false;
        }


        /// <summary>
        /// Replaces the Scorchling lava-bomb skill state through LavaBombSkill. On a timeline
        /// driven by fixedAge, it waits out the breach delay, plays the spit animation, fires one
        /// mortar partway through that animation, and returns to the main state after a post-spit
        /// pause.
        /// </summary>
        public class LavaBombChange : BaseState
        {

            /// <summary>
            /// These four timings are summed in OnEnter, but only the final burrowToEndOfTime is
            /// used later, as the aim-timer length.
            /// </summary>
            public float breachToSpitTime = 1f;
            public float spitToLaunchTime = 1f;
            public float spitToBurrowTime = 1.5f;
            public float burrowToEndOfTime = 1f;

            public float animDurationSpit = 1f;
            public float animDurationBurrow = 1f;
            public float animDurationPostSpit = 1f;
            /// <summary>
            /// This fraction of the spit animation passes before the bomb fires. With
            /// animDurationSpit 1 and no breach delay, the shot comes on the first tick after
            /// fixedAge passes 0.33 seconds.
            /// </summary>
            public float percentageToFireProjectile = 0.33f;

            public float burrowRadius = 2f;

            public string spitSoundString;
            public GameObject burrowEffectPrefab;

            /// <summary>
            /// This field has no initializer, so it is 0 unless set from outside. OnEnter forces it
            /// to 0 whenever the body is not burrowed.
            /// </summary>
            public float animDurationBreach;

            public static int mortarCount;

            /// <summary>
            /// This static multiplier scales damageStat in Spit.
            /// </summary>
            public static float mortarDamageCoefficient = 1f;

            /// <summary>
            /// This is the minimum horizontal distance in Spit. Closer aim points are treated as if
            /// they were this far away along the same heading.
            /// </summary>
            public static float minimumDistance = 15f;

            /// <summary>
            /// This is the flight time in seconds that Spit solves the launch velocity for.
            /// </summary>
            public static float timeToTarget = 1.2f;

            /// <summary>
            /// This speed is used only when Spit finds no aim point, in which case the bomb goes
            /// straight up.
            /// </summary>
            public static float projectileVelocity = 50f;
            /// <summary>
            /// spitStarted and firedProjectile are one-shot latches, so the animation and the shot
            /// each happen once per entry.
            /// </summary>
            private bool spitStarted;

            private bool firedProjectile;
            /// <summary>
            /// When set, FixedUpdate skips the whole spit sequence.
            /// </summary>
            private bool earlyExit;
            private ScorchlingController sController;
            private CharacterBody target;
            /// <summary>
            /// Assumes the body has a ScorchlingController and its master has a BaseAI, since both
            /// GetComponent results are dereferenced without a check.
            /// </summary>
            public override void OnEnter()
            {
                base.OnEnter();

                sController = base.characterBody.GetComponent<ScorchlingController>();

                // While burrowed, any configured breach delay is kept; otherwise it is 0, so the
                // spit begins on the first tick.
                animDurationBreach = sController.isBurrowed ? animDurationBreach : 0;

                // With the defaults and no breach delay, spitToBurrowTime becomes 1.5 + 0 + 1 =
                // 2.5, and burrowToEndOfTime then becomes 1 + 2.5 = 3.5 seconds.
                spitToBurrowTime = spitToBurrowTime + animDurationBreach + animDurationSpit;

                burrowToEndOfTime = burrowToEndOfTime + spitToBurrowTime;

                // Null-conditional access makes target null when the AI has no current enemy, and
                // Spit then searches for an aim point itself.
                target = base.characterBody.master.GetComponent<BaseAI>().currentEnemy?.characterBody;

                // A burrowed Scorchling sets earlyExit before the aim timer is set, so it neither
                // aims nor spits in this state.
                if (sController.isBurrowed)
                {
                    earlyExit = true;
                    return;
                }

                // Keeps the body aiming for the whole computed span, which is 3.5 seconds with the
                // defaults.
                base.characterBody.SetAimTimer(burrowToEndOfTime);

            }



            /// <summary>
            /// Three steps are gated by fixedAge and the latches: start the animation, fire once,
            /// then leave. With the defaults they happen after 0, 0.33 and 2 seconds.
            /// </summary>
            public override void FixedUpdate()
            {
                base.FixedUpdate();

                if (earlyExit) { return; }

                // The breach delay must pass before the spit animation starts.
                if (!spitStarted && base.fixedAge > animDurationBreach)
                {
                    spitStarted = true;
                    base.PlayAnimation("FullBody, Override", "Spit", "Spit.playbackRate", this.animDurationSpit, 0f);
                }

                // The fire time counts from the end of the breach delay: animDurationSpit *
                // percentageToFireProjectile + animDurationBreach.
                if (spitStarted && !firedProjectile && base.fixedAge > animDurationSpit * percentageToFireProjectile + animDurationBreach)
                {
                    firedProjectile = true;
                    Util.PlaySound(this.spitSoundString, base.gameObject);
                    EffectManager.SimpleMuzzleFlash(ScorchlingLavaBomb.mortarMuzzleflashEffect, base.gameObject, "MuzzleFire", false);

                    // The sound and muzzle flash play on every instance, but only the authority
                    // calls Spit, so a single projectile is spawned.
                    if (base.isAuthority)
                    {
                        this.Spit();
                    }
                }
                // This condition needs firedProjectile, so the state cannot return to main before
                // the bomb has been fired.
                if (firedProjectile && base.fixedAge > animDurationBreach + animDurationSpit + animDurationPostSpit)
                {
                    this.outer.SetNextStateToMain();
                }
            }

            /// <summary>
            /// Picks an aim point in order: the AI's current enemy, then the nearest-angle hurt box
            /// in front of the muzzle, then a world or entity raycast hit within 1000 units. It
            /// then launches the mortar on a ballistic arc from the muzzle, or straight up at
            /// projectileVelocity when nothing is found.
            /// </summary>
            public void Spit()
            {


                // Merges the world and entityPrecise masks so that the fallback raycast can hit
                // either terrain or bodies.
                LayerIndex world = RoR2.LayerIndex.world;
                int layerMask = world.mask;
                world = RoR2.LayerIndex.entityPrecise;
                int num = layerMask | world.mask;

                Transform transform = base.characterBody.modelLocator.modelTransform.GetComponent<ChildLocator>().FindChild("MuzzleFire");
                Ray ray = new Ray(transform.position, transform.forward);
                Ray ray3 = new Ray(ray.origin, Vector3.up);
                bool flag = false;
                Vector3 position = Vector3.zero;

                // Passing the Unity bool conversion means the enemy body still exists.
                if (target)
                {
                    position = target.transform.position;
                    flag = true;
                }
                else
                {
                    // This search ignores line of sight and sorts by angle from the muzzle's
                    // forward direction, so the first result is the candidate closest to where the
                    // muzzle points.
                    BullseyeSearch bullseyeSearch = new BullseyeSearch();
                    bullseyeSearch.searchOrigin = ray.origin;
                    bullseyeSearch.searchDirection = ray.direction;
                    bullseyeSearch.filterByLoS = false;
                    bullseyeSearch.sortMode = BullseyeSearch.SortMode.Angle;
                    bullseyeSearch.RefreshCandidates();
                    HurtBox hurtBox = bullseyeSearch.GetResults().FirstOrDefault<HurtBox>();

                    // If no hurt box is found, the raycast along the muzzle's forward ray supplies
                    // the aim point.
                    if (hurtBox)
                    {
                        position = hurtBox.transform.position;
                        flag = true;
                    }
                    else if (Physics.Raycast(ray, out RaycastHit raycastHit, 1000f, num, QueryTriggerInteraction.Ignore))
                    {
                        position = raycastHit.point;
                        flag = true;
                    }
                }


                // This default speed is kept only when no aim point was found.
                float num3 = LavaBombChange.projectileVelocity;

                // The arc is split into a horizontal speed of distance / timeToTarget and a
                // vertical speed from Trajectory.CalculateInitialYSpeed for the height difference
                // a.y. For a target 10 units away on the same heading, the distance is raised to
                // 15 and the horizontal speed becomes 15 / 1.2 = 12.5, so the bomb lands 15 units
                // out, beyond the target.
                if (flag)
                {
                    // get the 2d vector to the enemy world positions
                    Vector3 a = position - ray3.origin;
                    // Keeps only the ground-plane components (x, z), so the height difference is
                    // handled separately by the vertical speed.
                    Vector2 b = new Vector2(a.x, a.z);

                    float magnitude = b.magnitude;
                    Vector2 normalized = b / magnitude;
                    // if the enemy is closer than our desired min range
                    if (magnitude < minimumDistance)
                    {
                        // try to increase the distance
                        magnitude = minimumDistance;
                    }
                    // calculate initial y speed to get the projectile to land at the enemies y position in our predefined amount of time
                    float d = Trajectory.CalculateInitialYSpeed(timeToTarget, a.y);
                    // divide by the desired time this should take
                    float d2 = magnitude / timeToTarget;
                    // our target we should aim towards
                    Vector3 a2 = new Vector3(normalized.x * d2, d, normalized.y * d2);
                    //set the speed of the projectile accordingly for cases where the enemy is too close
                    num3 = a2.magnitude;

                    // The launch direction is the full velocity vector, and its length is passed
                    // below as the speed override, so direction and speed match the solved arc.
                    ray3.direction = a2;
                }


                // QuaternionSafeLookRotation turns the chosen direction into the spawn rotation.
                Quaternion rotation = Util.QuaternionSafeLookRotation(ray3.direction);
                // Damage is damageStat times the static coefficient, force is 0, crit comes from a
                // roll on critStat, and num3 overrides the prefab's own speed.
                ProjectileManager.instance.FireProjectileWithoutDamageType(ScorchlingLavaBomb.mortarProjectilePrefab, ray3.origin, rotation, base.gameObject, this.damageStat *
                    mortarDamageCoefficient, 0f, Util.CheckRoll(this.critStat, base.characterBody.master), DamageColorIndex.Default, null, num3);
            }

            public override void OnExit()
            {
                base.OnExit();
            }

            /// <summary>
            /// Returning PrioritySkill means only interruptions at that priority or higher can cut
            /// the spit short.
            /// </summary>
            public override InterruptPriority GetMinimumInterruptPriority()
            {
                return InterruptPriority.PrioritySkill;
            }
        }
        /// <summary>
        /// Replaces the Scorchling ensure-burrow skill state through BurrowSkill. When the body is
        /// above ground, it plays the burrow effects and freezes movement, calls
        /// ScorchlingController.Burrow once burrowAnimationDuration has passed, and switches to
        /// ScorchlingBreach after burrowDuration.
        /// </summary>
        public class TimedBurrow : BaseState
        {

            private bool fastBurrow = false;

            public string burrowSoundString = "Play_scorchling_burrow";

            public string burrowLoopSoundString = "Play_scorchling_burrow_loop";

            public string burrowStopLoopSoundString = "Stop_scorchling_burrow_loop";

            public EntityStateGameObject burrowEffectPrefab;

            public float burrowRadius = 1f;

            public float animDurationBurrow = 1f;

            public float burrowAnimationDuration = 1f;

            public float teleportDelay = 2f;

            /// <summary>
            /// After this many seconds in the state, FixedUpdate forces a breach, whether or not
            /// the burrow step ran.
            /// </summary>
            public float burrowDuration = 4f;

            public float timer = 0f;

            private bool waitingForBurrow;
            private ScorchlingController sController;

            /// <summary>
            /// Like LavaBombChange, this state expects a ScorchlingController on the body.
            /// </summary>
            public override void OnEnter()
            {
                base.OnEnter();

                sController = base.characterBody.GetComponent<ScorchlingController>();

                // When fastBurrow is set, both animation timings drop to a fifth, for example from
                // 1 to 0.2 seconds.
                if (fastBurrow)
                {
                    burrowAnimationDuration *= 0.2f;
                    animDurationBurrow *= 0.2f;
                }
                // An already-burrowed Scorchling skips all of this, so waitingForBurrow stays
                // false, Burrow is not called again, and the state only waits to breach.
                if (!sController.isBurrowed)
                {
                    Util.PlaySound(this.burrowSoundString, base.gameObject);
                    Util.PlaySound(this.burrowLoopSoundString, base.gameObject);
                    if (this.burrowEffectPrefab != null)
                    {
                        EffectManager.SpawnEffect(this.burrowEffectPrefab, new EffectData
                        {
                            origin = base.characterBody.footPosition,
                            scale = this.burrowRadius
                        }, false);
                    }


                    base.PlayAnimation("FullBody, Override", "Burrow", "Burrow.playbackRate", this.animDurationBurrow, 0f);
                    // Movement stops while the burrow animation plays. The Burrow hook sets
                    // walkSpeedPenaltyCoefficient back to 1 on the server.
                    if (base.characterMotor)
                    {
                        base.characterMotor.walkSpeedPenaltyCoefficient = 0f;
                    }
                    if (base.rigidbodyMotor)
                    {
                        base.rigidbodyMotor.moveVector = Vector3.zero;
                    }
                    if (base.characterBody)
                    {
                        base.characterBody.isSprinting = false;
                    }

                    // This flag arms the one-time Burrow call in HandleWaitForBurrow and also
                    // raises the interrupt priority.
                    this.waitingForBurrow = true;
                }

            }

            /// <summary>
            /// Runs the burrow check before the breach check, so a burrow that is due is applied
            /// first.
            /// </summary>
            public override void FixedUpdate()
            {
                base.FixedUpdate();

                // With the defaults, Burrow runs on the first tick after fixedAge passes 1 second.
                HandleWaitForBurrow();
                // SetState switches at once, which triggers OnExit and the hooked
                // ScorchlingBreach.OnEnter.
                if (base.fixedAge > burrowDuration)
                {
                    this.outer.SetState(new ScorchlingBreach());

                }


            }



            /// <summary>
            /// Exiting runs the same check once more, so a burrow whose time has come but has not
            /// been applied yet still happens before the state ends.
            /// </summary>
            public override void OnExit()
            {
                base.OnExit();

                // If the state ends before burrowAnimationDuration has passed, Burrow is never
                // called.
                HandleWaitForBurrow();
            }

            /// <summary>
            /// The flag is cleared right after the call, so Burrow runs at most once per entry.
            /// </summary>
            private void HandleWaitForBurrow()
            {
                if (this.waitingForBurrow && base.fixedAge > burrowAnimationDuration)
                {
                    sController.Burrow();

                    this.waitingForBurrow = false;
                }
            }

            /// <summary>
            /// While the burrow is pending, only Death priority can interrupt, which keeps the
            /// burrow from being cut short. Afterwards, Pain-level interruptions are allowed.
            /// </summary>
            public override InterruptPriority GetMinimumInterruptPriority()
            {
                if (this.waitingForBurrow)
                {
                    return InterruptPriority.Death;
                }
                return InterruptPriority.Pain;
            }
        }
        /// <summary>
        /// Attached to the Halcyonite body prefab in Awake. On each physics tick it forces a
        /// whirlwind when no ground lies within 50 units below, and it notices when the Body
        /// machine leaves StunState. It then blocks stuns for 5 seconds and lets them back in on
        /// the tick when the cooldown crosses zero.
        /// </summary>
        public class StunDuration : MonoBehaviour
        {

            private EntityStateMachine _bodyStateMachine;

            private EntityStateMachine _weaponStateMachine;

            /// <summary>
            /// The cooldown is written as the literal 5f in FixedUpdate, so this constant and that
            /// literal have to be changed together.
            /// </summary>
            public const float maxStunCooldown = 5f;
            /// <summary>
            /// This value is positive while stuns are blocked and keeps falling below zero
            /// afterwards. SetStunnable treats any value of 0 or below as expired.
            /// </summary>
            public float stunCooldown;
            private bool stunned;

            /// <summary>
            /// Both state machines are found by customName on this same GameObject.
            /// </summary>
            protected virtual void Awake()
            {
                // Runs before the machines are found, so the null weapon machine makes it return
                // at once.
                FixedUpdate();

                // If several machines share a name, the last one found wins.
                foreach (EntityStateMachine entityStateMachine in base.GetComponents<EntityStateMachine>())
                {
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

            /// <summary>
            /// Handles the airborne whirlwind trigger first, then stun tracking, then the cooldown
            /// countdown.
            /// </summary>
            private void FixedUpdate()
            {
                // Does nothing until a Weapon machine exists. After that, the Body machine is also
                // dereferenced without a check.
                if (!_weaponStateMachine) { return; }
                bool flag = false;

                RaycastHit raycastHit = default;
                // Skips the air check while either whirlwind state is running or queued, so a
                // whirlwind is not restarted on top of itself.
                if (!(_weaponStateMachine.state is EntityStates.Halcyonite.WhirlwindWarmUp) && !(_weaponStateMachine.state is WhirlWindPersuitCycle) &&
                    !(_weaponStateMachine.nextState is EntityStates.Halcyonite.WhirlwindWarmUp) && !(_weaponStateMachine.nextState is WhirlWindPersuitCycle))
                {

                    // Missing the world within 50 units straight down counts as being airborne.
                    if (!Physics.Raycast(base.transform.position, Vector3.down, out raycastHit, 50f, RoR2.LayerIndex.world.mask, QueryTriggerInteraction.Ignore))
                    {

                        // The whirlwind is forced only if the Body machine's current state allows
                        // a Vehicle-priority interrupt.
                        flag = _bodyStateMachine.CanInterruptState(InterruptPriority.Vehicle);

                    }
                }


                // The forced WhirlwindWarmUp fires the hooked OnEnter, which also tries to make
                // the body unstunnable.
                if (flag)
                {
                    _weaponStateMachine.SetInterruptState(new EntityStates.Halcyonite.WhirlwindWarmUp(), InterruptPriority.Vehicle);

                }


                // stunned records whether the previous tick was in StunState, so the cooldown
                // starts on the first tick after a stun ends.
                if (_bodyStateMachine.state is StunState)
                {
                    this.stunned = true;
                }
                else
                {
                    // This runs once per stun, on the falling edge, and disables stuns on
                    // SetStateOnHurt when that component exists.
                    if (this.stunned)
                    {
                        // The same value as maxStunCooldown, 5 seconds.
                        this.stunCooldown = 5f;
                        SetStateOnHurt setStateOnHurt = null;
                        if (base.TryGetComponent<SetStateOnHurt>(out setStateOnHurt))
                        {
                            setStateOnHurt.canBeStunned = false;
                        }
                    }
                    this.stunned = false;
                }

                // Expands to !(state is WarmUp && state is not PursuitCycle && nextState is not
                // WarmUp) || nextState is PursuitCycle. The countdown therefore pauses only while
                // the weapon machine sits in WhirlwindWarmUp with neither a new WarmUp nor a
                // PursuitCycle queued.
                if (!(_weaponStateMachine.state is EntityStates.Halcyonite.WhirlwindWarmUp && !(_weaponStateMachine.state is WhirlWindPersuitCycle) && !(_weaponStateMachine.nextState is EntityStates.Halcyonite.WhirlwindWarmUp))
                        || _weaponStateMachine.nextState is WhirlWindPersuitCycle)
                {
                    SetStateOnHurt setStateOnHurt2 = null;
                    // Stuns come back only on the crossing tick. For example, a cooldown of 0.01
                    // with a 0.02 fixed step gives 0.01 - 0.02 <= 0, so canBeStunned is set true
                    // and the cooldown becomes -0.01.
                    if (this.stunCooldown > 0f && this.stunCooldown - Time.fixedDeltaTime <= 0f && base.TryGetComponent<SetStateOnHurt>(out setStateOnHurt2))
                    {
                        setStateOnHurt2.canBeStunned = true;
                    }
                    // The cooldown keeps falling past zero, which SetStunnable accepts as expired.
                    this.stunCooldown -= Time.fixedDeltaTime;
                }
            }
        }
        /// <summary>
        /// Added to the Scorchling body prefab in Awake to pull the body down harder. Each physics
        /// tick it sets the motor's gravityScale and also subtracts an extra gravityScale *
        /// deltaTime from the vertical velocity.
        /// </summary>
        public class ScorchlingGrounding : MonoBehaviour
        {
            /// <summary>
            /// With 100 and a 0.02 fixed step, each tick removes 2 more units per second of upward
            /// speed, on top of the scaled gravity.
            /// </summary>
            public float down = 100f;
            public CharacterMotor body;
            /// <summary>
            /// Looks up the motor on every tick and does nothing on bodies without one.
            /// </summary>
            public void FixedUpdate()
            {
                CharacterMotor component = base.GetComponent<CharacterMotor>();
                if (component != null)
                {
                    component.gravityScale = this.down;
                    // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step, so this
                    // is a per-tick decrement.
                    component.velocity.y -= component.gravityScale * Time.deltaTime;
                }
            }
        }

        /// <summary>
        /// The four whirlwind hooks run the original method first, then disable stuns on entry and
        /// re-enable them on exit.
        /// </summary>
        private static void WhirlwindWarmUp_OnEnter(On.EntityStates.Halcyonite.WhirlwindWarmUp.orig_OnEnter orig, WhirlwindWarmUp self)
        {
            orig(self);
            SetStunnable(self, false);
        }
        private static void WhirlwindWarmUp_OnExit(On.EntityStates.Halcyonite.WhirlwindWarmUp.orig_OnExit orig, WhirlwindWarmUp self)
        {
            orig(self);
            SetStunnable(self, true);

        }
        private static void WhirlWindPersuitCycle_OnEnter(On.EntityStates.Halcyonite.WhirlWindPersuitCycle.orig_OnEnter orig, WhirlWindPersuitCycle self)
        {
            orig(self);
            SetStunnable(self, false);


        }
        private static void WhirlWindPersuitCycle_OnExit(On.EntityStates.Halcyonite.WhirlWindPersuitCycle.orig_OnExit orig, WhirlWindPersuitCycle self)
        {
            orig(self);
            SetStunnable(self, true);
        }
        /// <summary>
        /// Changes the stun setting only when the body has both SetStateOnHurt and StunDuration,
        /// and only once the post-stun cooldown has run out. This keeps a whirlwind exit from
        /// cutting the 5-second immunity short.
        /// </summary>
        private static void SetStunnable(EntityState self, bool stunnable)
        {
            SetStateOnHurt setStateOnHurt = null;
            StunDuration stunDuration = null;
            // EntityState.TryGetComponent searches the state's own GameObject, which is the body.
            if (self.TryGetComponent<SetStateOnHurt>(out setStateOnHurt) && self.TryGetComponent<StunDuration>(out stunDuration))
            {
                // While the cooldown is positive, whirlwind entry and exit leave canBeStunned as
                // StunDuration set it.
                if (stunDuration.stunCooldown <= 0)
                {
                    setStateOnHurt.canBeStunned = stunnable;
                }
            }
        }


        /// <summary>
        /// After the original landing update, a Halcyonite that still has no ground within 50 units
        /// below queues a fresh WhirlwindWarmUp instead of landing.
        /// </summary>
        private static void WhirlWindPersuitCycle_UpdateLand(On.EntityStates.Halcyonite.WhirlWindPersuitCycle.orig_UpdateLand orig, WhirlWindPersuitCycle self)
        {
            orig(self);

            RaycastHit raycastHit = default;
            // Uses the same ray length and world mask as StunDuration's air check, so both treat
            // "airborne" the same way.
            if (!Physics.Raycast(self.transform.position, Vector3.down, out raycastHit, 50f, RoR2.LayerIndex.world.mask, QueryTriggerInteraction.Ignore))
            {
                self.outer.SetNextState(new WhirlwindWarmUp());
            }
        }

        /// <summary>
        /// IL hook that rewrites the first float constant 100 in DrainConditionMet to 220. If no
        /// such constant is found, the method is left unchanged.
        /// </summary>
        private void HalcyoniteShrineInteractable_DrainConditionMet(ILContext iL)
        {
            ILCursor ilCursor = new ILCursor(iL);
            // With MoveType.After, the cursor ends past the matched instruction, which is why the
            // operand is then edited through Prev.
            if (ilCursor.TryGotoNext(MoveType.After, new Func<Instruction, bool>[]
            {
              x => x.MatchLdcR4(100f)
            }))
            {
                // Only the first match is changed; any later 100f constants keep their value.
                ilCursor.Prev.Operand = 220f;
            }
        }
        /// <summary>
        /// After the original FireTriLaser runs, the Halcyonite returns to its main state if any
        /// AI's aim target stands within 25 units.
        /// </summary>
        private void TriLaserMinDistance(On.EntityStates.Halcyonite.TriLaser.orig_FireTriLaser orig, TriLaser self)
        {
            orig(self);

            // The loop covers every BaseAI on the master, and any single one with a close target
            // is enough to end the state.
            BaseAI[] array = self.characterBody.master.AiComponents;
            foreach (BaseAI baseAI in array)
            {
                if (baseAI.hasAimTarget)
                {
                    // Assumes a set aim target has a skill-driver target with a character body,
                    // since that chain is dereferenced directly.
                    if (UnityEngine.Vector3.Distance(baseAI.skillDriverEvaluation.target.characterBody.transform.position, self.transform.position) < 25f)
                    {
                        self.outer.SetNextStateToMain();
                    }
                }
            }
        }

        /// <summary>
        /// Calls the original teleport registration but always passes false, whatever the caller
        /// asked for.
        /// </summary>
        private static void DisableInvincibility(On.RoR2.ChildMonsterController.orig_RegisterTeleport orig, ChildMonsterController self, bool addInvincibility)
        {
            orig(self, false);
        }

        /// <summary>
        /// Replaces ScorchlingController.Burrow entirely without calling the original. It marks the
        /// body as burrowed, allows teleporting, moves it to its team's fake layer, and swaps the
        /// visible body for the dust trail.
        /// </summary>
        public static void Burrow(On.ScorchlingController.orig_Burrow orig, ScorchlingController self)
        {
            self.isRecentlyBurrowed = true;
            self.isBurrowed = true;
            self.SetTeleportPermission(true);


            // Skill stocks and movement are changed only on the server. Breach gets 1, lava bomb 0
            // and ensure-burrow 5, and walkSpeedPenaltyCoefficient 1 lifts the freeze that
            // TimedBurrow applied.
            if (NetworkServer.active)
            {
                self.breachSkill.stock = 1;
                self.lavaBombSkill.stock = 0;
                self.ensureBurrowSkill.stock = 5;
                self.characterMotor.walkSpeedPenaltyCoefficient = 1f;
            }
            // The current layer is saved in originalLayer before the fake layer replaces it.
            self.originalLayer = self.gameObject.layer;
            self.gameObject.layer = LayerIndex.GetAppropriateFakeLayerForTeam(self.characterBody.teamComponent.teamIndex).intVal;
            // The motor must rebuild its collidable layers after the layer change, or it would
            // keep colliding by the old layer.
            self.characterMotor.Motor.RebuildCollidableLayers();
            // Visuals are swapped only when both baseDirt and dustTrail exist. The armature and
            // mesh are hidden in the same branch, so they stay visible when either is missing.
            if (self.baseDirt && self.dustTrail)
            {
                self.baseDirt.SetActive(false);
                self.dustTrail.SetActive(true);
                self.dustTrailActive = true;
                self.armatureObject.SetActive(false);
                self.meshObject.SetActive(false);
            }
            self.enemyDetection.Enable();
        }

        /// <summary>
        /// Replaces ScorchlingBreach.OnEnter entirely without calling the original. Clients only
        /// play the pre-breach sound, while the server sets up timings, freezes movement, teleports
        /// the body, spawns the crack effect and revokes teleport permission.
        /// </summary>
        public static void OnEnter(On.EntityStates.Scorchling.ScorchlingBreach.orig_OnEnter orig, EntityStates.Scorchling.ScorchlingBreach self)
        {
            self.amServer = NetworkServer.active;
            self.scorchlingController = self.characterBody.GetComponent<ScorchlingController>();
            Util.PlaySound(self.preBreachSoundString, self.gameObject);
            // Everything below runs on the server only, so clients never set enemyCBody,
            // breachPosition or the timing fields.
            if (!self.amServer)
            {
                return;
            }
            self.enemyCBody = self.characterBody.master.GetComponent<BaseAI>().currentEnemy?.characterBody;
            // When proceeding straight to the lava bomb, breachToBurrow is reset to 1 before the
            // crack time is added.
            if (self.proceedImmediatelyToLavaBomb)
            {
                self.breachToBurrow = 1f;
            }

            // For example, with breachToBurrow 1 and crackToBreachTime 0.5, breachToBurrow becomes
            // 1.5, and burrowToEndOfTime then increases by 1.5.
            self.breachToBurrow = self.breachToBurrow + self.crackToBreachTime;
            self.burrowToEndOfTime = self.burrowToEndOfTime + self.breachToBurrow;

            self.breachPosition = self.characterBody.footPosition;
            // Targeting the enemy's feet only counts when not proceeding to the lava bomb and an
            // enemy exists.
            if (!self.proceedImmediatelyToLavaBomb && self.enemyCBody)
            {
                self.breachPosition = self.enemyCBody.footPosition;
            }
            if (self.characterMotor)
            {
                self.characterMotor.walkSpeedPenaltyCoefficient = 0f;
            }

            self.characterBody.SetAimTimer(self.breachToBurrow);

            // This overwrites the value chosen above, so the final breach position is always the
            // Scorchling's own feet.
            self.breachPosition = self.characterBody.footPosition;

            // The teleport and the crack effect both use that final position, so the body stays
            // where it stands.
            TeleportHelper.TeleportBody(self.characterBody, self.breachPosition);
            EffectManager.SpawnEffect(self.crackEffectPrefab, new EffectData
            {
                origin = self.breachPosition,
                scale = self.crackRadius
            }, true);

            // Revokes the teleport permission that the Burrow hook granted.
            self.scorchlingController.SetTeleportPermission(false);

        }

        /// <summary>
        /// Field initializers like this one load synchronously when the plugin component is
        /// created, before Awake, so credit costs can be set in Awake.
        /// </summary>
        private SpawnCard childCredit = Addressables.LoadAssetAsync<SpawnCard>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Child.cscChild_asset).WaitForCompletion();
        /// <summary>
        /// Once the ghost prefab has loaded, adds a scale curve to its first child that grows it
        /// linearly from 0 to full size over 0.6 seconds.
        /// </summary>
        private void LavaBombGhost()
        {
            var asyncOperationHandle = AssetAsyncReferenceManager<GameObject>.LoadAsset(new AssetReferenceT<GameObject>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Scorchling.LavaBombHeatOrbGhost_prefab), AsyncReferenceHandleUnloadType.Preload);
            asyncOperationHandle.Completed += delegate (AsyncOperationHandle<GameObject> asyncResult)
            {
                var gameObj = asyncResult.Result;
                var animationCurve = new AnimationCurve();
                animationCurve.AddKey(0f, 0f);
                animationCurve.AddKey(0.5f, 0.5f);
                animationCurve.AddKey(1f, 1f);
                // Assumes the prefab has at least one child. Each call adds another
                // ObjectScaleCurve, so this method should run only once.
                var objectScaleCurve = gameObj.transform.GetChild(0).gameObject.AddComponent<ObjectScaleCurve>();
                objectScaleCurve.overallCurve = animationCurve;
                objectScaleCurve.useOverallCurveOnly = true;
                objectScaleCurve.timeMax = 0.6f;
                // Sets the child's scale to 13 on each axis; the curve then scales it up from
                // zero.
                objectScaleCurve.transform.localScale = new Vector3(13, 13, 13);
            };
        }

        /// <summary>
        /// Enlarges the lava bomb projectile prefab to 1.35 times on each axis once it has loaded.
        /// </summary>
        private void LavaBombProj()
        {

            var asyncOperationHandle = AssetAsyncReferenceManager<GameObject>.LoadAsset(new AssetReferenceT<GameObject>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Scorchling.LavaBombHeatOrbProjectile_prefab), AsyncReferenceHandleUnloadType.Preload);
            asyncOperationHandle.Completed += delegate (AsyncOperationHandle<GameObject> asyncResult)
            {
                var gameObj = asyncResult.Result;
                // This is the projectile's own scale, separate from the ghost's visual scale.
                gameObj.transform.localScale = new Vector3(1.35f, 1.35f, 1.35f);
            };
        }
        /// <summary>
        /// Points the lava-bomb skill at LavaBombChange, which Awake registers first, and gives it
        /// a 5-second recharge.
        /// </summary>
        private void LavaBombSkill()
        {
            var asyncOperationHandle = AssetAsyncReferenceManager<SkillDef>.LoadAsset(new AssetReferenceT<SkillDef>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Scorchling.ScorchlingLavaBomb_asset), AsyncReferenceHandleUnloadType.Preload);
            asyncOperationHandle.Completed += delegate (AsyncOperationHandle<SkillDef> asyncResult)
            {
                var result = asyncResult.Result;
                // Every use of this skill definition now enters LavaBombChange instead of the
                // original state.
                result.activationState = new EntityStates.SerializableEntityStateType(typeof(LavaBombChange));
                result.baseRechargeInterval = 5f;
            };
        }
        /// <summary>
        /// Points the ensure-burrow skill at TimedBurrow, which Awake registers first.
        /// </summary>
        private void BurrowSkill()
        {
            var asyncOperationHandle = AssetAsyncReferenceManager<SkillDef>.LoadAsset(new AssetReferenceT<SkillDef>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Scorchling.ScorchlingEnsureBurrow_asset), AsyncReferenceHandleUnloadType.Preload);
            asyncOperationHandle.Completed += delegate (AsyncOperationHandle<SkillDef> asyncResult)
            {
                var result = asyncResult.Result;
                result.activationState = new EntityStates.SerializableEntityStateType(typeof(TimedBurrow));
            };
        }
        /// <summary>
        /// Sets the Child's frolic skill recharge to 12 seconds.
        /// </summary>
        private void FrolicSkill()
        {
            var asyncOperationHandle = AssetAsyncReferenceManager<SkillDef>.LoadAsset(new AssetReferenceT<SkillDef>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Child.ChildBodyFrolic_asset), AsyncReferenceHandleUnloadType.Preload);
            asyncOperationHandle.Completed += delegate (AsyncOperationHandle<SkillDef> asyncResult)
            {
                var result = asyncResult.Result;
                result.baseRechargeInterval = 12f;
            };
        }

        /// <summary>
        /// The spark-ball cooldown starts only when the skill ends and lasts 3 seconds.
        /// </summary>
        private void SparkSkill()
        {
            var asyncOperationHandle = AssetAsyncReferenceManager<SkillDef>.LoadAsset(new AssetReferenceT<SkillDef>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Child.ChildBodySparkBall_asset), AsyncReferenceHandleUnloadType.Preload);
            asyncOperationHandle.Completed += delegate (AsyncOperationHandle<SkillDef> asyncResult)
            {
                var result = asyncResult.Result;
                // With this flag set, the 3-second recharge counts from the end of the skill, not
                // from when it starts.
                result.beginSkillCooldownOnSkillEnd = true;
                result.baseRechargeInterval = 3f;
            };
        }

        /// <summary>
        /// Sets the recharge times of the two Halcyonite golden melee skills, 2 seconds for the
        /// slash and 4 for the swipe.
        /// </summary>
        private void HalcyoniteAttacks()
        {
            var load = AssetAsyncReferenceManager<SkillDef>.LoadAsset(new AssetReferenceT<SkillDef>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Halcyonite.HalcyoniteMonsterGoldenSlash_asset), AsyncReferenceHandleUnloadType.Preload);
            load.Completed += delegate (AsyncOperationHandle<SkillDef> asyncResult)
            {
                var result = asyncResult.Result;
                result.baseRechargeInterval = 2f;
            };


            var load2 = AssetAsyncReferenceManager<SkillDef>.LoadAsset(new AssetReferenceT<SkillDef>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Halcyonite.HalcyoniteMonsterGoldenSwipe_asset), AsyncReferenceHandleUnloadType.Preload);
            load2.Completed += delegate (AsyncOperationHandle<SkillDef> asyncResult)
            {
                var result = asyncResult.Result;
                result.baseRechargeInterval = 4f;
            };
        }

        /// <summary>
        /// Adjusts the Scorchling AI skill drivers, picked by customName, and gives every BaseAI on
        /// the master x-ray vision.
        /// </summary>
        private void ScorchlingMaster()
        {
            var asyncOperationHandle = AssetAsyncReferenceManager<GameObject>.LoadAsset(new AssetReferenceT<GameObject>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Scorchling.ScorchlingMaster_prefab), AsyncReferenceHandleUnloadType.Preload);
            asyncOperationHandle.Completed += delegate (AsyncOperationHandle<GameObject> asyncResult)
            {
                var result = asyncResult.Result;
                AISkillDriver[] components = result.GetComponents<AISkillDriver>();
                // BaseAI is looked up through the first driver's GameObject, which is the same
                // master object, so an empty driver array would throw here.
                BaseAI[] baseAIs = components[0].GetComponents<BaseAI>();
                foreach (AISkillDriver skillDrive in components)
                {
                    // LavaBomb is used from 10 to 70 units, may repeat, and needs line of sight
                    // both to be chosen and to fire.
                    if (skillDrive.customName == "LavaBomb")
                    {
                        skillDrive.maxDistance = 70;
                        skillDrive.minDistance = 10;
                        skillDrive.noRepeat = false;
                        skillDrive.activationRequiresTargetLoS = true;
                        skillDrive.selectionRequiresTargetLoS = true;
                    }
                    // Breach may now be chosen while off the ground and may fire without aim
                    // confirmation.
                    if (skillDrive.customName == "Breach")
                    {
                        skillDrive.selectionRequiresOnGround = false;
                        skillDrive.activationRequiresAimConfirmation = false;
                        skillDrive.selectionRequiresOnGround = false;
                    }

                }
                // x-ray vision is set on every BaseAI on the master object.
                foreach (BaseAI baseAI in baseAIs)
                {
                    baseAI.xrayVision = true;
                }


            };

        }

        // starts the modification process
        private void ChildMaster()
        {
            // Widens the Child's spark-ball driver range to 50 units, and sets the tracking spark
            // ball's lifetime and forward speed.
            var load = AssetAsyncReferenceManager<GameObject>.LoadAsset(new AssetReferenceT<GameObject>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Child.ChildMaster_prefab), AsyncReferenceHandleUnloadType.Preload);
            load.Completed += delegate (AsyncOperationHandle<GameObject> asyncResult)
            {
                var result = asyncResult.Result;
                AISkillDriver[] components = result.GetComponents<AISkillDriver>();
                foreach (AISkillDriver skillDrive in components)
                {

                    if (skillDrive.customName == "FireSparkBall")
                    {
                        skillDrive.maxDistance = 50;
                    }
                }

            };


            // Every ProjectileSimple on the spark-ball prefab gets a 5-second lifetime and a
            // forward speed of 21.
            var load2 = AssetAsyncReferenceManager<GameObject>.LoadAsset(new AssetReferenceT<GameObject>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Child.ChildTrackingSparkBall_prefab), AsyncReferenceHandleUnloadType.Preload);
            load2.Completed += delegate (AsyncOperationHandle<GameObject> asyncResult)
            {
                var result = asyncResult.Result;
                var components = result.GetComponents<ProjectileSimple>();
                foreach (var projectileSimple in components)
                {
                    projectileSimple.lifetime = 5f;
                    projectileSimple.desiredForwardSpeed = 21;
                }

            };
        }

        /// <summary>
        /// Tunes the Halcyonite AI drivers by customName: Golden Swipe gets a 0 aim-speed override
        /// and a 25-unit range, Golden Slash an 18-unit range, and WhirlwindRush a 25-unit minimum
        /// distance.
        /// </summary>
        private void HalcyoniteMaster()
        {
            var load = AssetAsyncReferenceManager<GameObject>.LoadAsset(new AssetReferenceT<GameObject>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Halcyonite.HalcyoniteMaster_prefab), AsyncReferenceHandleUnloadType.Preload);
            load.Completed += delegate (AsyncOperationHandle<GameObject> asyncResult)
            {
                var result = asyncResult.Result;
                AISkillDriver[] components = result.GetComponents<AISkillDriver>();
                foreach (AISkillDriver skillDrive in components)
                {

                    // The driver names must match exactly, including spaces, or the edit is
                    // silently skipped.
                    if (skillDrive.customName == "Golden Swipe")
                    {
                        skillDrive.aimVectorMaxSpeedOverride = 0;
                        skillDrive.maxDistance = 25;
                    }
                    if (skillDrive.customName == "Golden Slash")
                    {
                        skillDrive.maxDistance = 18;
                    }


                    if (skillDrive.customName == "WhirlwindRush")
                    {
                        skillDrive.minDistance = 25;
                    }
                }


            };



        }

        /// <summary>
        /// These prefabs load synchronously when the plugin is created, so Awake can edit their
        /// CharacterBody components directly.
        /// </summary>
        public GameObject scorchlingBody = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Scorchling.ScorchlingBody_prefab).WaitForCompletion();
        public GameObject childBody = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Child.ChildBody_prefab).WaitForCompletion();
        public GameObject halcyoniteBody = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Halcyonite.HalcyoniteBody_prefab).WaitForCompletion();
        private SpawnCard scorchlingCredit = Addressables.LoadAssetAsync<SpawnCard>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Scorchling.cscScorchling_asset).WaitForCompletion();


        /// <summary>
        /// Registers the two custom states before the skill loaders assign them. It then starts the
        /// async asset edits, installs the On and IL hooks, and applies the synchronous stat and
        /// configuration edits.
        /// </summary>
        public void Awake()
        {


            // Both registration calls write their result into this flag, and it is not read
            // afterwards.
            bool flag = false;

            R2API.ContentAddition.AddEntityState<TimedBurrow>(out flag);
            R2API.ContentAddition.AddEntityState<LavaBombChange>(out flag);



            // Loads the same prefab as scorchlingBody and adds ScorchlingGrounding to it, so every
            // Scorchling spawned from the prefab carries the component.
            GameObject game = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Scorchling.ScorchlingBody_prefab).WaitForCompletion();
            game.AddComponent<ScorchlingGrounding>();

            // Each of these calls only starts a load and attaches a callback. The edits take
            // effect when each load completes.
            LavaBombGhost();
            LavaBombProj();
            LavaBombSkill();
            FrolicSkill();
            SparkSkill();
            BurrowSkill();
            HalcyoniteAttacks();
            ScorchlingMaster();
            ChildMaster();
            HalcyoniteMaster();


            // The hooks stay subscribed for the whole session; nothing here removes them.
            On.RoR2.ChildMonsterController.RegisterTeleport += DisableInvincibility;
            On.ScorchlingController.Burrow += Burrow;
            On.EntityStates.Scorchling.ScorchlingBreach.OnEnter += OnEnter;
            On.EntityStates.Halcyonite.TriLaser.FireTriLaser += TriLaserMinDistance;

            On.EntityStates.Halcyonite.WhirlwindWarmUp.OnEnter += WhirlwindWarmUp_OnEnter;
            On.EntityStates.Halcyonite.WhirlwindWarmUp.OnExit += WhirlwindWarmUp_OnExit;
            On.EntityStates.Halcyonite.WhirlWindPersuitCycle.OnEnter += WhirlWindPersuitCycle_OnEnter;
            On.EntityStates.Halcyonite.WhirlWindPersuitCycle.OnExit += WhirlWindPersuitCycle_OnExit;
            On.EntityStates.Halcyonite.WhirlWindPersuitCycle.UpdateLand += WhirlWindPersuitCycle_UpdateLand;


            // The IL hook rewrites DrainConditionMet once, when the hook is applied.
            IL.RoR2.HalcyoniteShrineInteractable.DrainConditionMet += HalcyoniteShrineInteractable_DrainConditionMet;



            // Sets the director credit cost of the Scorchling spawn card.
            scorchlingCredit.directorCreditCost = 55;

            // scorchling
            if (scorchlingBody)
            {
                CharacterBody cBody;
                if (scorchlingBody.TryGetComponent<CharacterBody>(out cBody))
                {
                    cBody.baseMoveSpeed = 35;
                    cBody.baseMaxHealth = 400;
                    cBody.levelMaxHealth = 100;
                    cBody.levelDamage = 3;
                    cBody.baseAcceleration = 180;


                }
            }

            // The Breach and LavaBomb state configurations are edited through TryModifyFieldValue,
            // and its results are ignored.
            EntityStateConfiguration entity = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Scorchling.EntityStates_Scorchling_Breach_asset).WaitForCompletion();
            EntityStateConfiguration entity2 = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Scorchling.EntityStates_Scorchling_LavaBomb_asset).WaitForCompletion();

            // A float, so it is stored as a serialized float.
            TryModifyFieldValue(entity2, "mortarDamageCoefficient", 1.2f);
            TryModifyFieldValue(entity, "blastDamageCoefficient", 2);
            TryModifyFieldValue(entity, "blastRadius", 9f);
            TryModifyFieldValue(entity, "blastForce", 50f);

            // child


            childCredit.directorCreditCost = 40;
            if (childBody)
            {
                CharacterBody cBody;
                if (childBody.TryGetComponent<CharacterBody>(out cBody))
                {
                    cBody.baseMoveSpeed = 13;
                    cBody.baseMaxHealth = 210;
                    cBody.levelMaxHealth = 52;


                }
            }


            EntityStateConfiguration entity3 = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Child.EntityStates_ChildMonster_FireTrackingSparkBall_asset).WaitForCompletion();
            EntityStateConfiguration entity4 = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Child.EntityStates_ChildMonster_ChargeTrackingSparkBall_asset).WaitForCompletion();

            // An int literal, so it is serialized as an int, as described in TryModifyFieldValue.
            TryModifyFieldValue(entity3, "bombDamageCoefficient", 4);
            TryModifyFieldValue(entity4, "baseDuration", 1.7f);

            if (halcyoniteBody)
            {
                CharacterBody cBody;
                if (halcyoniteBody.TryGetComponent<CharacterBody>(out cBody))
                {
                    cBody.acceleration = 22;
                }
            }



            // These Halcyonite state configurations get new tri-laser radius and charge time,
            // whirlwind dash speed and radius, and melee durations.
            EntityStateConfiguration entity5 = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Halcyonite.EntityStates_HalcyoniteMonster_TriLaser_asset).WaitForCompletion();
            EntityStateConfiguration entity6 = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Halcyonite.EntityStates_HalcyoniteMonster_ChargeTriLaser_asset).WaitForCompletion();
            EntityStateConfiguration entity7 = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Halcyonite.EntityStates_HalcyoniteMonster_WhirlwindPersuitCycle_asset).WaitForCompletion();
            EntityStateConfiguration entity8 = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Halcyonite.EntityStates_HalcyoniteMonster_GoldenSwipe_asset).WaitForCompletion();
            EntityStateConfiguration entity9 = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Halcyonite.EntityStates_HalcyoniteMonster_GoldenSlash_asset).WaitForCompletion();


            // Each value's literal type decides how it is serialized. All of these are floats.
            TryModifyFieldValue(entity5, "blastRadius", 3f);
            TryModifyFieldValue(entity6, "baseDuration", 2f);
            TryModifyFieldValue(entity7, "dashSpeedCoefficient", 33f);
            TryModifyFieldValue(entity7, "attackRadius", 9.4f);
            TryModifyFieldValue(entity8, "baseDuration", 1.4f);
            TryModifyFieldValue(entity9, "baseDuration", 1.3f);

            // Once the Halcyonite body prefab has loaded, adds StunDuration if it is missing and
            // resizes the golden slash and swipe hitboxes on the model.
            var assetHandle = AssetAsyncReferenceManager<GameObject>.LoadAsset(new AssetReferenceT<GameObject>(RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Halcyonite.HalcyoniteBody_prefab), AsyncReferenceHandleUnloadType.Preload);
            assetHandle.Completed += delegate (AsyncOperationHandle<GameObject> asyncResult)
            {
                var result = asyncResult.Result;
                // StunDuration is added before the model check, so it is present even when the
                // early return below is taken.
                result.EnsureComponent<StunDuration>();
                ModelLocator modelLocator;
                if (result.TryGetComponent<ModelLocator>(out modelLocator))
                {
                    // Without a model transform, the hitbox changes are skipped.
                    if (!modelLocator.modelTransform)
                    {
                        return;
                    }
                    Transform hitboxEffect = modelLocator.modelTransform.Find("HitboxGoldenSlash");
                    Transform hitboxEffect2 = modelLocator.modelTransform.Find("HitboxGoldenSwipe");

                    // Each hitbox is changed only if a child with that exact name exists under the
                    // model.
                    if (hitboxEffect)
                    {
                        hitboxEffect.localScale = new Vector3(15, 0.5f, 11);
                        hitboxEffect.localPosition = new Vector3(0, 1f, 2);

                    }
                    if (hitboxEffect2)
                    {
                        hitboxEffect2.localScale = new Vector3(2, 6, 13);
                    }
                }

            };





        }
    }
}
