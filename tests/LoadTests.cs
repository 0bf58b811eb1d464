// What the plugin's construction and Awake change in the game's assets.
using System.Linq;
using EntityStates;
using R2API;
using RoR2;
using RoR2.CharacterAI;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;
using Xunit;
using static RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Child;
using static RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Halcyonite;
using static RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Scorchling;
using static SeekerEnemiesTweaks.Tests.Game;

namespace SeekerEnemiesTweaks.Tests
{
    public class LoadTests
    {
        /// <summary>
        /// Reading Plugin is done only for its side effect and the value is discarded, so every
        /// test starts with the plugin already loaded, whichever test happens to run first.
        /// </summary>
        public LoadTests() => _ = Plugin;

        [Fact]
        public void LoadRegistersBothStatesAndGroundsTheScorchlingOnce()
        {
            Assert.Contains(typeof(TimedBurrow), ContentAddition.entityStates);
            Assert.Contains(typeof(LavaBombChange), ContentAddition.entityStates);
            // Assert.Single fails if the grounding component was added twice as well as if it is
            // absent, so this test depends on AwakeSkipsOnlyTheEditsWhosePartIsMissing removing
            // the extra copy its second Awake adds.
            Assert.Single(Prefab(ScorchlingBody_prefab).GetComponents<ScorchlingGrounding>());
        }

        [Fact]
        public void ScorchlingTuning()
        {
            Assert.Equal(65, Asset<SpawnCard>(cscScorchling_asset).directorCreditCost);
            var body = Prefab(ScorchlingBody_prefab).GetComponent<CharacterBody>();
            // Each expected number lines up by index with the property built beside it: 35 is
            // baseMoveSpeed, 450 baseMaxHealth, 110 levelMaxHealth, 3 levelDamage and 180
            // baseAcceleration.
            Assert.Equal(new[] { 35f, 450f, 110f, 3f, 180f }, new[] { body.baseMoveSpeed, body.baseMaxHealth, body.levelMaxHealth, body.levelDamage, body.baseAcceleration });
            // Select keeps the order of the names, so 1.5 is checked against
            // mortarDamageCoefficient, 0.1 against timeToTarget and 0.5 against breachToSpitTime
            // in the configuration asset.
            Assert.Equal(new[] { 1.5f, 0.1f, 0.5f }, new[] { "mortarDamageCoefficient", "timeToTarget", "breachToSpitTime" }.Select(name => Field(EntityStates_Scorchling_LavaBomb_asset, name)));
            Assert.Equal(new[] { 2f, 9f, 50f }, new[] { "blastDamageCoefficient", "blastRadius", "blastForce" }.Select(name => Field(EntityStates_Scorchling_Breach_asset, name)));
            var lavaBomb = Asset<SkillDef>(ScorchlingLavaBomb_asset);
            // Both skills must enter the plugin's own states, LavaBombChange and TimedBurrow, when
            // activated.
            Assert.Equal(typeof(LavaBombChange), lavaBomb.activationState.stateType);
            Assert.Equal(5f, lavaBomb.baseRechargeInterval);
            Assert.Equal(typeof(TimedBurrow), Asset<SkillDef>(ScorchlingEnsureBurrow_asset).activationState.stateType);

            AISkillDriver lavaBombDriver = Driver(ScorchlingMaster_prefab, "LavaBomb");
            // One tuple compares five driver properties at once, and a mismatch reports the whole
            // tuple, not only the first differing value.
            Assert.Equal((10f, 70f, false, true, true), (lavaBombDriver.minDistance, lavaBombDriver.maxDistance, lavaBombDriver.noRepeat, lavaBombDriver.selectionRequiresTargetLoS, lavaBombDriver.activationRequiresTargetLoS));
            AISkillDriver breachDriver = Driver(ScorchlingMaster_prefab, "Breach");
            Assert.False(breachDriver.selectionRequiresOnGround);
            Assert.False(breachDriver.activationRequiresAimConfirmation);
            // Assert.All passes on an empty sequence, so these two lines check every BaseAI and
            // SetStateOnHurt present but not that one exists.
            Assert.All(Prefab(ScorchlingMaster_prefab).GetComponents<BaseAI>(), ai => Assert.True(ai.xrayVision));
            Assert.All(Prefab(ScorchlingBody_prefab).GetComponents<SetStateOnHurt>(), hurt => Assert.Equal(0.35f, hurt.hitThreshold));

            // The ghost's first child carries the scale curve and is the part scaled up to 13.
            Transform orb = Prefab(LavaBombHeatOrbGhost_prefab).transform.GetChild(0);
            var curve = orb.GetComponent<ObjectScaleCurve>();
            // The three keys lie on value = time, so the overall curve rises linearly from 0 to 1
            // over its range, and timeMax sets that range to 0.6.
            Assert.Equal(new[] { (0f, 0f), (0.5f, 0.5f), (1f, 1f) }, curve.overallCurve.keys.Select(key => (key.time, key.value)));
            Assert.True(curve.useOverallCurveOnly);
            Assert.Equal(0.6f, curve.timeMax);
            Assert.Equal(new Vector3(13f, 13f, 13f), orb.localScale);
            // The projectile's own transform is scaled separately from its ghost's orb.
            Assert.Equal(new Vector3(1.35f, 1.35f, 1.35f), Prefab(LavaBombHeatOrbProjectile_prefab).transform.localScale);
        }

        [Fact]
        public void ChildTuning()
        {
            Assert.Equal(45, Asset<SpawnCard>(cscChild_asset).directorCreditCost);
            var body = Prefab(ChildBody_prefab).GetComponent<CharacterBody>();
            Assert.Equal(new[] { 13f, 210f, 52f }, new[] { body.baseMoveSpeed, body.baseMaxHealth, body.levelMaxHealth });
            Assert.Equal(4f, Field(EntityStates_ChildMonster_FireTrackingSparkBall_asset, "bombDamageCoefficient"));
            Assert.Equal(1.7f, Field(EntityStates_ChildMonster_ChargeTrackingSparkBall_asset, "baseDuration"));
            Assert.Equal(12f, Asset<SkillDef>(ChildBodyFrolic_asset).baseRechargeInterval);
            var sparkBall = Asset<SkillDef>(ChildBodySparkBall_asset);
            Assert.Equal(3f, sparkBall.baseRechargeInterval);
            // With this flag the 3 s recharge starts when the spark ball skill's state ends, not
            // when it is activated.
            Assert.True(sparkBall.beginSkillCooldownOnSkillEnd);
            Assert.Equal(50f, Driver(ChildMaster_prefab, "FireSparkBall").maxDistance);
            // Every ProjectileSimple on the spark ball must have a lifetime of 5 and a forward
            // speed of 20.
            Assert.All(Prefab(ChildTrackingSparkBall_prefab).GetComponents<ProjectileSimple>(), simple => Assert.Equal((5f, 20f), (simple.lifetime, simple.desiredForwardSpeed)));
        }

        [Fact]
        public void HalcyoniteTuning()
        {
            GameObject body = Prefab(HalcyoniteBody_prefab);
            Assert.Equal(22f, body.GetComponent<CharacterBody>().baseAcceleration);
            Assert.Equal(3f, Field(EntityStates_HalcyoniteMonster_TriLaser_asset, "blastRadius"));
            Assert.Equal(2f, Field(EntityStates_HalcyoniteMonster_ChargeTriLaser_asset, "baseDuration"));
            Assert.Equal(33f, Field(EntityStates_HalcyoniteMonster_WhirlwindPersuitCycle_asset, "dashSpeedCoefficient"));
            Assert.Equal(9.4f, Field(EntityStates_HalcyoniteMonster_WhirlwindPersuitCycle_asset, "attackRadius"));
            Assert.Equal(1.4f, Field(EntityStates_HalcyoniteMonster_GoldenSwipe_asset, "baseDuration"));
            Assert.Equal(1.3f, Field(EntityStates_HalcyoniteMonster_GoldenSlash_asset, "baseDuration"));
            Assert.Equal(2f, Asset<SkillDef>(HalcyoniteMonsterGoldenSlash_asset).baseRechargeInterval);
            Assert.Equal(3f, Asset<SkillDef>(HalcyoniteMonsterGoldenSwipe_asset).baseRechargeInterval);
            AISkillDriver swipe = Driver(HalcyoniteMaster_prefab, "Golden Swipe");
            // The swipe driver's aim speed override must be 0 and its reach 25.
            Assert.Equal((0f, 25f), (swipe.aimVectorMaxSpeedOverride, swipe.maxDistance));
            Assert.Equal(18f, Driver(HalcyoniteMaster_prefab, "Golden Slash").maxDistance);
            Assert.Equal(25f, Driver(HalcyoniteMaster_prefab, "WhirlwindRush").minDistance);
            // Single also fails if StunDuration was added more than once to the halcyonite body.
            Assert.Single(body.GetComponents<StunDuration>());
            Transform model = body.GetComponent<ModelLocator>().modelTransform;
            // Find locates the hitboxes by child name under the model, so a renamed child makes
            // Find return null and the next member access throw.
            Assert.Equal(new Vector3(15f, 0.5f, 11f), model.Find("HitboxGoldenSlash").localScale);
            Assert.Equal(new Vector3(0f, 1f, 2f), model.Find("HitboxGoldenSlash").localPosition);
            Assert.Equal(new Vector3(2f, 6f, 13f), model.Find("HitboxGoldenSwipe").localScale);
        }

        [Fact]
        public void DriversWithOtherNamesKeepTheirValues()
        {
            // Each master must carry a driver named Other with these six values; edits chosen by
            // driver name must leave it untouched.
            Assert.All(new[] { ScorchlingMaster_prefab, ChildMaster_prefab, HalcyoniteMaster_prefab }.Select(master => Driver(master, "Other")), driver =>
                Assert.Equal((1f, 40f, true, true, true, 90f), (driver.minDistance, driver.maxDistance, driver.noRepeat, driver.selectionRequiresOnGround, driver.activationRequiresAimConfirmation, driver.aimVectorMaxSpeedOverride)));
        }

        [Fact]
        public void TryModifyFieldValueWritesOnlyAFieldThatHoldsAFittingValue()
        {
            var configuration = new EntityStateConfiguration();
            // The float field is stored as a string and the object field as an object reference,
            // the two forms TryModifyFieldValue has to handle.
            configuration.serializedFieldsCollection.GetOrCreateField("baseDuration").fieldValue.stringValue = "1";
            configuration.serializedFieldsCollection.GetOrCreateField("skill").fieldValue.objectValue = new SkillDef();
            var replacement = new SkillDef();

            // 2.5f has to be written back as the string "2.5", as checked below.
            Assert.True(SeekerEnemiesTweaks.TryModifyFieldValue(configuration, "baseDuration", 2.5f));
            // The misspelled name matches no existing field, so the call returns false.
            Assert.False(SeekerEnemiesTweaks.TryModifyFieldValue(configuration, "baseDuraton", 3f));
            // An object value replaces the stored SkillDef by reference, which Assert.Same checks.
            Assert.True(SeekerEnemiesTweaks.TryModifyFieldValue(configuration, "skill", replacement));

            Assert.Equal("2.5", configuration.serializedFieldsCollection.GetOrCreateField("baseDuration").fieldValue.stringValue);
            // GetOrCreateField creates the misspelled field here if it is missing, after the
            // failed call, so the null values show that call wrote nothing.
            var misspelled = configuration.serializedFieldsCollection.GetOrCreateField("baseDuraton").fieldValue;
            Assert.Null(misspelled.stringValue);
            Assert.Null(misspelled.objectValue);
            Assert.Same(replacement, configuration.serializedFieldsCollection.GetOrCreateField("skill").fieldValue.objectValue);
        }

        /// <summary>
        /// Runs Awake again on a halcyonite body prefab without a CharacterBody and a model without
        /// the swipe hitbox, then puts the world back as it was.
        /// </summary>
        [Fact]
        public void AwakeSkipsOnlyTheEditsWhosePartIsMissing()
        {
            // The real prefab reference is kept so the finally block can put it back.
            GameObject body = Plugin.halcyoniteBody;
            var locator = body.GetComponent<ModelLocator>();
            Transform model = locator.modelTransform;
            var bareModel = new GameObject("BareModel");
            // The bare model gets only a slash hitbox and no swipe hitbox.
            Transform slash = Child(bareModel.transform, "HitboxGoldenSlash").transform;
            // Setting blastRadius to "0" means the 3 read after Awake can only come from Awake
            // rewriting it, so an edit unrelated to the missing parts still runs.
            Asset<EntityStateConfiguration>(EntityStates_HalcyoniteMonster_TriLaser_asset).serializedFieldsCollection.GetOrCreateField("blastRadius").fieldValue.stringValue = "0";
            // The replacement body has no CharacterBody, so the acceleration edit has nothing to
            // write to.
            Plugin.halcyoniteBody = new GameObject("BodyWithoutCharacterBody");
            locator.modelTransform = bareModel.transform;
            float acceleration = body.GetComponent<CharacterBody>().baseAcceleration;
            // 5 differs from the tuned 22, so any write by Awake to the real body would show.
            body.GetComponent<CharacterBody>().baseAcceleration = 5f;
            try
            {
                // This is a second Awake on the same prefabs, which is why the finally block has
                // cleanup to do.
                Plugin.Awake();

                Assert.Equal(5f, body.GetComponent<CharacterBody>().baseAcceleration);
                Assert.Equal(3f, Field(EntityStates_HalcyoniteMonster_TriLaser_asset, "blastRadius"));
                Assert.Equal(new Vector3(15f, 0.5f, 11f), slash.localScale);
            }
            finally
            {
                // Restoring in finally keeps the shared prefabs in their tuned state for later
                // tests even when an assertion above fails.
                Plugin.halcyoniteBody = body;
                locator.modelTransform = model;
                body.GetComponent<CharacterBody>().baseAcceleration = acceleration;
                // The second Awake grounded the scorchling a second time.
                foreach (ScorchlingGrounding extra in Prefab(ScorchlingBody_prefab).GetComponents<ScorchlingGrounding>().Skip(1))
                {
                    // Skip(1) keeps the first ScorchlingGrounding, so
                    // LoadRegistersBothStatesAndGroundsTheScorchlingOnce still finds exactly one.
                    Object.Destroy(extra);
                }
            }
        }
    }
}
