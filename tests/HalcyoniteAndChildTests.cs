// StunDuration and the hooks on the halcyonite, the child and the shrine, run on the body prefabs
// that the plugin loaded, with time passing only through the engine's tick.
using System;
using System.Linq;
using EntityStates;
using EntityStates.ChildMonster;
using EntityStates.Halcyonite;
using Mono.Cecil.Cil;
using RoR2;
using RoR2.CharacterAI;
using UnityEngine;
using Xunit;
using static RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Child;
using static RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Halcyonite;
using static SeekerEnemiesTweaks.Tests.Game;

namespace SeekerEnemiesTweaks.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test and calls Dispose after it, but the halcyonite is
    /// the shared prefab, so the constructor puts back what a test may have changed on it.
    /// </summary>
    public class HalcyoniteAndChildTests : IDisposable
    {
        /// <summary>
        /// A z of 100 lies 90 past the ground box's edge at z 10, so a ray down from here meets no
        /// world box.
        /// </summary>
        private static readonly Vector3 overThePit = HalcyoniteGround + new Vector3(0f, 0f, 100f);
        private readonly GameObject halcyonite = Prefab(HalcyoniteBody_prefab);
        private readonly EntityStateMachine body;
        private readonly EntityStateMachine weapon;
        private readonly SetStateOnHurt stateOnHurt;
        private readonly StunDuration stunDuration;
        /// <summary>
        /// Only the tri-laser test makes a target; Dispose destroys it so that it fails every
        /// liveness check and is not left as a live CharacterBody for later tests.
        /// </summary>
        private GameObject target;

        /// <summary>
        /// The halcyonite stands on its ground with both machines in their main state, stunnable
        /// and with no countdown running.
        /// </summary>
        public HalcyoniteAndChildTests()
        {
            _ = Plugin;
            body = Machine(halcyonite, "Body");
            weapon = Machine(halcyonite, "Weapon");
            stateOnHurt = halcyonite.GetComponent<SetStateOnHurt>();
            stunDuration = halcyonite.GetComponent<StunDuration>();
            halcyonite.transform.position = HalcyoniteGround;
            body.SetState(new EntityState());
            weapon.SetState(new EntityState());
            // The tick comes before the two resets below, so whatever it does from a state left by
            // the last test is overwritten: no countdown, and stuns on.
            EngineLoop.Tick(halcyonite);
            stunDuration.stunCooldown = 0f;
            stateOnHurt.canBeStunned = true;
        }

        public void Dispose()
        {
            if (target)
            {
                UnityEngine.Object.Destroy(target);
            }
        }

        /// <summary>
        /// Each tick is one FixedUpdate of the halcyonite's components, 0.02 seconds by
        /// Time.fixedDeltaTime.
        /// </summary>
        private static void Tick(int ticks)
        {
            for (int i = 0; i < ticks; i++)
            {
                EngineLoop.Tick(Prefab(HalcyoniteBody_prefab));
            }
        }

        [Fact]
        public void AnEndedStunTurnsStunsOffForFiveSeconds()
        {
            body.SetState(new StunState());
            Tick(1);
            body.SetState(new EntityState());
            Tick(1);
            Assert.False(stateOnHurt.canBeStunned);

            // The tick after leaving the stun plus 240 more make 241 × 0.02 = 4.82 seconds, still
            // under five; 20 more reach 5.22 and stuns are back on.
            Tick(240);
            Assert.False(stateOnHurt.canBeStunned);
            Tick(20);
            Assert.True(stateOnHurt.canBeStunned);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WithNoGroundBelowTheWeaponIsForcedIntoTheWhirlwindUnlessStunned(bool stunned)
        {
            if (stunned)
            {
                body.SetState(new StunState());
            }

            halcyonite.transform.position = overThePit;
            Tick(2);

            Assert.Equal(!stunned, weapon.state is WhirlwindWarmUp);
        }

        [Theory]
        [InlineData(typeof(WhirlwindWarmUp))]
        [InlineData(typeof(WhirlWindPersuitCycle))]
        public void AWhirlwindTurnsStunsOffUntilItEnds(Type whirlwind)
        {
            // No tick is run, so the change to canBeStunned has to come from entering and leaving
            // the state itself.
            weapon.SetState((EntityState)Activator.CreateInstance(whirlwind));
            Assert.False(stateOnHurt.canBeStunned);

            weapon.SetState(new EntityState());
            Assert.True(stateOnHurt.canBeStunned);
        }

        [Fact]
        public void AWhirlwindLeavesStunsAloneDuringACountdown()
        {
            stunDuration.stunCooldown = 3f;

            weapon.SetState(new WhirlwindWarmUp());
            Assert.True(stateOnHurt.canBeStunned);

            // Stuns are turned off by hand, so their staying off after the whirlwind ends shows
            // that its exit leaves them alone while the three-second countdown runs.
            stateOnHurt.canBeStunned = false;
            weapon.SetState(new EntityState());
            Assert.False(stateOnHurt.canBeStunned);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void APursuitWithNoGroundBelowGoesBackToTheWarmUp(bool overGround)
        {
            weapon.SetState(new WhirlWindPersuitCycle());
            if (!overGround)
            {
                halcyonite.transform.position = overThePit;
            }

            Tick(1);

            // The switch back is queued rather than made, so nextState is checked; over ground
            // nothing of that type should be queued.
            Assert.Equal(!overGround, weapon.nextState is WhirlwindWarmUp);
        }

        [Theory]
        [InlineData(18f, true)]
        [InlineData(30f, false)]
        public void ATriLaserAtATargetCloserThan25GoesBackToMain(float distance, bool backToMain)
        {
            // 18 and 30 lie either side of 25 along x from the halcyonite, which stands at
            // HalcyoniteGround.
            target = new GameObject("Target");
            target.transform.position = HalcyoniteGround + new Vector3(distance, 0f, 0f);
            BaseAI ai = halcyonite.GetComponent<CharacterBody>().master.GetComponent<BaseAI>();
            // The target goes to the first BaseAI on the halcyonite's master, the only one it has.
            ai.skillDriverEvaluation.target = new BaseAI.Target { characterBody = target.AddComponent<CharacterBody>() };

            weapon.SetState(new TriLaser());

            // Exact type match: a state derived from EntityState doesn't count, and no queued
            // state gives false.
            Assert.Equal(backToMain, weapon.nextState?.GetType() == typeof(EntityState));
        }

        [Fact]
        public void AChildTeleportNeverGrantsInvincibility()
        {
            GameObject child = Prefab(ChildBody_prefab);

            child.GetComponent<ChildMonsterController>().RegisterTeleport(true);

            Assert.False(child.GetComponent<CharacterBody>().HasBuff(RoR2Content.Buffs.HiddenInvincibility));
        }

        [Fact]
        public void FrolicLeavesTheChildWithoutItsArmorBoost()
        {
            GameObject child = Prefab(ChildBody_prefab);

            Machine(child, "Body").SetState(new Frolic());

            // Checked straight after SetState, with no tick, so only entering Frolic could have
            // added the buff.
            Assert.False(child.GetComponent<CharacterBody>().HasBuff(RoR2Content.Buffs.SmallArmorBoost));
        }

        [Fact]
        public void TheShrineDrainComparesWith220Instead100()
        {
            // Operands of every ldc.r4 in the IL context recorded for the shrine's drain-condition
            // hook; Assert.Equal wants exactly one float, 220, so a leftover 100 or a second
            // constant fails.
            var floats = IL.RoR2.HalcyoniteShrineInteractable.DrainConditionMetContext.Instrs.Where(instr => instr.OpCode == OpCodes.Ldc_R4).Select(instr => instr.Operand);

            Assert.Equal(new object[] { 220f }, floats);
        }
    }
}
