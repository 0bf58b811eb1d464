// The scorchling's lava bomb, timed burrow, burrow, breach entry and grounding, run on the body
// prefab that the plugin loaded, with time passing only through the engine's tick.
using System;
using System.Collections.Generic;
using EntityStates;
using EntityStates.Scorchling;
using RoR2;
using RoR2.CharacterAI;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;
using static RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Scorchling;
using static SeekerEnemiesTweaks.Tests.Game;

namespace SeekerEnemiesTweaks.Tests
{
    /// <summary>
    /// All tests share the one loaded scorchling prefab; the constructor resets the state earlier
    /// tests leave on it, and Dispose destroys the helper objects a test made.
    /// </summary>
    public class ScorchlingTests : IDisposable
    {
        /// <summary>
        /// Holds every object made through Make so Dispose can destroy them.
        /// </summary>
        private readonly List<GameObject> made = new List<GameObject>();
        private readonly GameObject scorchling = Prefab(ScorchlingBody_prefab);
        private readonly CharacterBody body;
        private readonly ScorchlingController controller;
        private readonly EntityStateMachine machine;
        private readonly Vector3 muzzle;

        public ScorchlingTests()
        {
            _ = Plugin;
            body = scorchling.GetComponent<CharacterBody>();
            controller = scorchling.GetComponent<ScorchlingController>();
            machine = Machine(scorchling, "Body");
            // The muzzle position is taken once here, so AssertArc expects shots to start where
            // the muzzle was at construction.
            muzzle = body.modelLocator.modelTransform.Find("MuzzleFire").position;
            // A plain EntityState clears any lava bomb or burrow state left on the machine by an
            // earlier test.
            machine.SetState(new EntityState());
            controller.isBurrowed = false;
            // With no current enemy, the lava bomb has to use its fallback aiming unless a test
            // sets an enemy.
            body.master.GetComponent<BaseAI>().currentEnemy.characterBody = null;
            // Clearing the recorded shots lets tests assert on only the shots they cause.
            ProjectileManager.instance.shots.Clear();
        }

        /// <summary>
        /// Destroy runs for each made object, including any a test already destroyed.
        /// </summary>
        public void Dispose() => made.ForEach(UnityEngine.Object.Destroy);

        private GameObject Make(string name, Vector3 position)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.position = position;
            // Registering the object here is what lets Dispose remove it after the test.
            made.Add(gameObject);
            return gameObject;
        }

        /// <summary>
        /// Enters the state that the skill's activationState names, as the game does.
        /// </summary>
        private void Activate(string skillKey) => machine.SetState((EntityState)Activator.CreateInstance(Asset<SkillDef>(skillKey).activationState.stateType));

        /// <summary>
        /// Returns the number of engine ticks taken, 0 if done already holds; the 1000-tick cap
        /// ends a condition that never becomes true, and ticks × Time.fixedDeltaTime gives elapsed
        /// time.
        /// </summary>
        private int TickUntil(Func<bool> done)
        {
            int ticks = 0;
            while (!done() && ticks < 1000)
            {
                EngineLoop.Tick(scorchling);
                ticks++;
            }

            return ticks;
        }

        /// <summary>
        /// Clears shots first so Assert.Single checks exactly one shot from this activation, fired
        /// with whatever aiming fallback the scene allows.
        /// </summary>
        private ProjectileManager.Shot FireAtWill()
        {
            ProjectileManager.instance.shots.Clear();
            Activate(ScorchlingLavaBomb_asset);
            TickUntil(() => ProjectileManager.instance.shots.Count > 0);
            return Assert.Single(ProjectileManager.instance.shots);
        }

        /// <summary>
        /// The shot leaves the muzzle at damageStat with the velocity that reaches the target's
        /// height in 1.2 s, covering the horizontal distance, or 15 where it is shorter.
        /// </summary>
        private void AssertArc(ProjectileManager.Shot shot, Vector3 target)
        {
            Vector3 offset = target - muzzle;
            float distance = MathF.Sqrt(offset.x * offset.x + offset.z * offset.z);
            // For a horizontal offset of (30, 40) the distance 50 gives 50 / 1.2 ≈ 41.67, split 25
            // along x and 33.33 along z; an offset of (3, 4) has distance 5, raised to 15, giving
            // 12.5.
            float horizontalSpeed = MathF.Max(distance, 15f) / 1.2f;
            // The added 0.5 × 9.81 × 1.2 ≈ 5.886 is the upward speed that gravity removes over the
            // 1.2 s flight.
            float verticalSpeed = offset.y / 1.2f + 0.5f * 9.81f * 1.2f;
            Vector3 velocity = shot.rotation * new Vector3(0f, 0f, 1f) * shot.speed;
            // Dividing by distance requires a target not directly above or below the muzzle.
            Assert.Equal(offset.x / distance * horizontalSpeed, velocity.x, 0.001f);
            Assert.Equal(verticalSpeed, velocity.y, 0.001f);
            Assert.Equal(offset.z / distance * horizontalSpeed, velocity.z, 0.001f);
            Assert.Equal(muzzle, shot.position);
            Assert.Equal(body.damage, shot.damage);
        }

        [Theory]
        [InlineData(30f, 4f, 40f)]
        [InlineData(3f, 1f, 4f)]
        public void LavaBombFiresOneArcAtTheEnemyAfterAThirdOfASecondAndEndsAfterTwo(float x, float y, float z)
        {
            var enemy = Make("Enemy", new Vector3(x, y, z)).AddComponent<CharacterBody>();
            body.master.GetComponent<BaseAI>().currentEnemy.characterBody = enemy;
            Activate(ScorchlingLavaBomb_asset);

            // fired counts ticks to the first shot, and ended adds the ticks until the machine
            // leaves LavaBombChange, giving the whole time in the state.
            int fired = TickUntil(() => ProjectileManager.instance.shots.Count > 0);
            int ended = fired + TickUntil(() => !(machine.state is LavaBombChange));

            Assert.Equal(17, fired);
            Assert.InRange(ended * Time.fixedDeltaTime, 2f, 2.05f);
            // The second data row lies 5 units from the origin horizontally against 50 for the
            // first, testing both a long and a short arc.
            AssertArc(Assert.Single(ProjectileManager.instance.shots), enemy.transform.position);
        }

        [Fact]
        public void LavaBombWithoutAnEnemyAimsAtTheNearestHurtBoxThenTheWorldThenStraightUp()
        {
            GameObject ahead = Make("Ahead", new Vector3(2f, 2f, 20f));
            ahead.AddComponent<HurtBox>();
            Make("Aside", new Vector3(20f, 2f, 2f)).AddComponent<HurtBox>();
            // Ahead wins over Aside, which lies at the same distance from the origin with x and z
            // swapped.
            AssertArc(FireAtWill(), ahead.transform.position);

            made.ForEach(UnityEngine.Object.Destroy);
            // Clearing the hurt boxes first leaves only the wall as a target.
            GameObject wall = Make("Wall", new Vector3(0f, 2f, 40f));
            wall.layer = LayerIndex.world.intVal;
            wall.AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 2f);
            // The box is 2 deep and centred at z 40, so its front face is at z 39, where the aim
            // lands.
            AssertArc(FireAtWill(), new Vector3(0f, 2f, 39f));

            UnityEngine.Object.Destroy(wall);
            ProjectileManager.Shot up = FireAtWill();
            // With neither a hurt box nor a wall, the shot leaves at speed 50 pointing straight
            // up.
            Assert.Equal(50f, up.speed);
            Vector3 direction = up.rotation * new Vector3(0f, 0f, 1f);
            Assert.Equal(1f, direction.y, 0.0001f);
        }

        [Fact]
        public void LavaBombEnteredBurrowedFiresNothingAndGoesBackToMain()
        {
            controller.isBurrowed = true;
            Activate(ScorchlingLavaBomb_asset);

            int ended = TickUntil(() => !(machine.state is LavaBombChange));

            // Entered burrowed, the state ends after 2 ticks without firing.
            Assert.Equal(2, ended);
            Assert.Empty(ProjectileManager.instance.shots);
        }

        [Fact]
        public void TimedBurrowStopsBurrowsAfterOneSecondAndBreachesAtItsTargetAfterFour()
        {
            var motor = scorchling.GetComponent<CharacterMotor>();
            // These values are set away from what the timed burrow writes, so each assertion below
            // shows a change made by the state.
            motor.walkSpeedPenaltyCoefficient = 1f;
            scorchling.GetComponent<RigidbodyMotor>().moveVector = new Vector3(1f, 0f, 0f);
            body.isSprinting = true;
            body.transform.position = new Vector3(5f, 0f, 5f);
            scorchling.layer = 0;
            controller.baseDirt.SetActive(true);
            controller.dustTrail.SetActive(false);
            controller.enemyDetection.enabled = false;
            var target = Make("Target", new Vector3(50f, 0f, 50f));
            target.AddComponent<HealthComponent>().body = target.AddComponent<CharacterBody>();
            scorchling.GetComponent<TargetingAndPredictionController>().targetHurtBox = target.AddComponent<HurtBox>();
            target.GetComponent<HurtBox>().healthComponent = target.GetComponent<HealthComponent>();
            (int gameBurrows, int gameBreachEntries) = (GameBurrows, GameBreachEntries);

            Activate(ScorchlingEnsureBurrow_asset);

            Assert.Equal((0f, Vector3.zero, false), (motor.walkSpeedPenaltyCoefficient, scorchling.GetComponent<RigidbodyMotor>().moveVector, body.isSprinting));
            // Only a Death-priority interrupt can end the state while it is burrowing, which
            // TimedBurrowEndedPastItsAnimationTimeStillBurrowsOnExit also relies on.
            Assert.Equal(InterruptPriority.Death, machine.state.GetMinimumInterruptPriority());

            int burrowed = TickUntil(() => controller.isBurrowed);

            // About one second passes before isBurrowed turns true.
            Assert.InRange(burrowed * Time.fixedDeltaTime, 1f, 1.03f);
            Assert.Equal(InterruptPriority.Pain, machine.state.GetMinimumInterruptPriority());
            Assert.Equal((1, 0, 5), (controller.breachSkill.stock, controller.lavaBombSkill.stock, controller.ensureBurrowSkill.stock));
            Assert.Equal(1f, motor.walkSpeedPenaltyCoefficient);
            // Burrowed, the body moves to the monster team's fake layer, and its motor collides on
            // the same layer.
            Assert.Equal(LayerIndex.GetAppropriateFakeLayerForTeam(TeamIndex.Monster).intVal, scorchling.layer);
            Assert.Equal(scorchling.layer, motor.Motor.collisionLayer);
            Assert.Equal((false, true, true), (controller.baseDirt.activeSelf, controller.dustTrail.activeSelf, controller.dustTrailActive));
            Assert.Equal((false, false), (controller.armatureObject.activeSelf, controller.meshObject.activeSelf));
            Assert.True(controller.enemyDetection.enabled);
            Assert.Equal((true, true), (controller.isRecentlyBurrowed, controller.teleportPermission));
            Assert.Equal(gameBurrows, GameBurrows);

            int breached = burrowed + TickUntil(() => machine.state is ScorchlingBreach);

            // The breach begins about four seconds after activation, counting the burrow ticks.
            Assert.InRange(breached * Time.fixedDeltaTime, 4f, 4.03f);
            var breach = (ScorchlingBreach)machine.state;
            var fresh = new ScorchlingBreach();
            // Compared with a fresh ScorchlingBreach's defaults, breachToBurrow grows by
            // crackToBreachTime and burrowToEndOfTime grows by the new breachToBurrow.
            Assert.Equal(fresh.breachToBurrow + fresh.crackToBreachTime, breach.breachToBurrow);
            Assert.Equal(fresh.burrowToEndOfTime + breach.breachToBurrow, breach.burrowToEndOfTime);
            Assert.Equal(breach.breachToBurrow, body.aimTimer);
            Assert.Equal(target.transform.position, breach.breachPosition);
            // The body is moved onto the target's position before breaching.
            Assert.Equal(breach.breachPosition, body.transform.position);
            Assert.Equal(0f, motor.walkSpeedPenaltyCoefficient);
            Assert.False(controller.teleportPermission);
            Assert.Equal(gameBreachEntries, GameBreachEntries);
        }

        [Fact]
        public void TimedBurrowEndedPastItsAnimationTimeStillBurrowsOnExit()
        {
            Activate(ScorchlingEnsureBurrow_asset);
            // 1.1 s is past the one-second burrow point while the priority is still Death.
            machine.state.fixedAge = 1.1f;

            Assert.False(machine.SetInterruptState(new EntityState(), InterruptPriority.Pain));
            Assert.True(machine.SetInterruptState(new EntityState(), InterruptPriority.Death));
            // The interrupt only queues the next state; the old state's exit, and with it the
            // burrow, runs on the following tick.
            Assert.False(controller.isBurrowed);
            EngineLoop.Tick(scorchling);

            Assert.True(controller.isBurrowed);
        }

        [Fact]
        public void BreachEntryOnAClientSetsNoneOfTheServersValues()
        {
            // NetworkServer.active is restored in finally so later tests run as the server even if
            // entry throws.
            NetworkServer.active = false;
            controller.teleportPermission = true;
            var breach = new ScorchlingBreach();
            var fresh = new ScorchlingBreach();
            try
            {
                machine.SetState(breach);
            }
            finally
            {
                NetworkServer.active = true;
            }

            Assert.False(breach.amServer);
            Assert.Same(controller, breach.scorchlingController);
            // On a client the breach keeps a fresh breach's timings and a zero breachPosition, and
            // teleportPermission keeps the true set above.
            Assert.Equal((fresh.breachToBurrow, fresh.burrowToEndOfTime, Vector3.zero), (breach.breachToBurrow, breach.burrowToEndOfTime, breach.breachPosition));
            Assert.True(controller.teleportPermission);
        }

        [Fact]
        public void GroundingPullsTheScorchlingDownEveryTick()
        {
            var motor = scorchling.GetComponent<CharacterMotor>();
            motor.gravityScale = 1f;
            motor.velocity = new Vector3(0f, 3f, 0f);

            EngineLoop.Tick(scorchling);

            Assert.Equal(100f, motor.gravityScale);
            // One tick takes the vertical speed from 3 to 3 − 100 × 0.02 = 1.
            Assert.Equal(3f - 100f * 0.02f, motor.velocity.y, 0.0001f);
        }
    }
}
