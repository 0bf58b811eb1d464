/*
 * Makes the scorchling, the child and the halcyonite tougher by editing their shared prefabs,
 * skill assets and entity-state configurations once at load, and by hooking game methods that run
 * for every instance. Awake registers the two custom states first. It then edits the synchronously
 * loaded assets directly and starts asynchronous loads whose Completed callbacks patch the rest;
 * every edit lands on a shared asset and so reaches all later spawns. Some hooks wrap the game's
 * method and adjust after it, while Burrow and OnEnter replace it outright. The whirlwind hooks
 * and the StunDuration component share one SetStateOnHurt flag, and the component's cooldown
 * decides when the hooks may change it.
 */
using BepInEx;
using EntityStates;
using EntityStates.Halcyonite;
using HG;
using MonoMod.Cil;
using R2API;
using RoR2;
using RoR2.CharacterAI;
using RoR2.ContentManagement;
using KinematicCharacterController;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using RoR2BepInExPack.GameAssetPaths.Version_1_39_0;
using Mono.Cecil.Cil;

namespace SeekerEnemiesTweaks
{
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]

    public class SeekerEnemiesTweaks : BaseUnityPlugin
    {
        public const string PluginGUID = PluginAuthor + "." + PluginName;
        public const string PluginAuthor = "BeldaFen";
        public const string PluginName = "SeekerEnemiesTweaks";
        public const string PluginVersion = "1.0.5";

        /// <summary>
        /// Loaded while the plugin object is constructed; WaitForCompletion blocks until the asset
        /// exists, so Awake can edit these prefabs at once.
        /// </summary>
        public UnityEngine.GameObject scorchlingBody = Addressables.LoadAssetAsync<GameObject>(RoR2_DLC2_Scorchling.ScorchlingBody_prefab).WaitForCompletion();
        public UnityEngine.GameObject childBody = Addressables.LoadAssetAsync<GameObject>(RoR2_DLC2_Child.ChildBody_prefab).WaitForCompletion();
        public UnityEngine.GameObject halcyoniteBody = Addressables.LoadAssetAsync<GameObject>(RoR2_DLC2_Halcyonite.HalcyoniteBody_prefab).WaitForCompletion();

        /// <summary>
        /// Spawn cards whose directorCreditCost is what the director spends to spawn one of these
        /// enemies; Awake overwrites it.
        /// </summary>
        private SpawnCard childCredit = Addressables.LoadAssetAsync<SpawnCard>(RoR2_DLC2_Child.cscChild_asset).WaitForCompletion();
        private SpawnCard scorchlingCredit = Addressables.LoadAssetAsync<SpawnCard>(RoR2_DLC2_Scorchling.cscScorchling_asset).WaitForCompletion();

        /// <summary>
        /// Overwrites one serialized field of an entity-state configuration. GetOrCreateField
        /// returns a reference into the collection, so the writes below change the stored entry
        /// itself. T is inferred from the argument, so passing 2 goes through as an int and 9f as a
        /// float. A live object value of a compatible type is replaced; otherwise an existing
        /// string value is re-serialized from value. If neither applies, nothing is written and
        /// false is returned.
        /// </summary>
        public static bool TryModifyFieldValue<T>(EntityStateConfiguration entityStateConfiguration, string fieldName, T value)
        {
            ref GeneralSerializer.SerializedField serializedField = ref entityStateConfiguration.serializedFieldsCollection.GetOrCreateField(fieldName);
            System.Type valueType = typeof(T);
            if ((bool)serializedField.fieldValue.objectValue && serializedField.fieldValue.objectValue.GetType().IsAssignableFrom(valueType))
            {
                serializedField.fieldValue.objectValue = value as UnityEngine.Object;
                return true;
            }
            // Values that the string serializer handles, such as numbers, are stored as text in
            // stringValue rather than as an object reference.
            if (serializedField.fieldValue.stringValue != null && GeneralSerializer.StringSerializer.CanSerializeType(valueType))
            {
                serializedField.fieldValue.stringValue = GeneralSerializer.StringSerializer.Serialize(valueType, value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Order matters here: the custom states are registered before any skill callback points
        /// activationState at them, and the hooks are attached during plugin load so every enemy
        /// instance runs through them.
        /// </summary>
        public void Awake()
        {
            // Registers TimedBurrow and LavaBombChange as entity states in the game's content,
            // which they need before they can serve as skill activation states.
            ContentAddition.AddEntityState<TimedBurrow>(out _);
            ContentAddition.AddEntityState<LavaBombChange>(out _);

            // Every scorchling spawned from this prefab gets ScorchlingGrounding, which pulls it
            // down hard on each physics tick.
            GameObject scorchBody = Addressables.LoadAssetAsync<GameObject>(RoR2_DLC2_Scorchling.ScorchlingBody_prefab).WaitForCompletion();
            scorchBody.AddComponent<ScorchlingGrounding>();

            // Each of these calls starts an asynchronous load and patches the asset in its
            // Completed callback, so the edits take effect when the load finishes, not during the
            // call.
            LavaBombGhost();
            LavaBombProj();
            LavaBombSkill();
            FrolicSkill();
            SparkSkill();
            BurrowSkill();
            HalcyoniteAttacks();
            ScorchlingMaster();
            ScorchlingBody();
            ChildMaster();
            HalcyoniteMaster();

            // The enter and exit pairs for WhirlwindWarmUp and WhirlWindPersuitCycle bracket the
            // whole whirlwind with stuns off. When the warm-up hands over to the pursuit, the exit
            // turns stuns on and the following enter turns them off again in the same transition.
            On.RoR2.ChildMonsterController.RegisterTeleport += DisableInvincibility;
            On.ScorchlingController.Burrow += Burrow;
            On.EntityStates.ChildMonster.Frolic.OnEnter += DisableArmor;
            On.EntityStates.Scorchling.ScorchlingBreach.OnEnter += ScorchlingBreach_OnEnter;
            On.EntityStates.Halcyonite.TriLaser.FireTriLaser += TriLaserMinDistance;
            On.EntityStates.Halcyonite.WhirlwindWarmUp.OnEnter += WhirlwindWarmUp_OnEnter;
            On.EntityStates.Halcyonite.WhirlwindWarmUp.OnExit += WhirlwindWarmUp_OnExit;
            On.EntityStates.Halcyonite.WhirlWindPersuitCycle.OnEnter += WhirlWindPersuitCycle_OnEnter;
            On.EntityStates.Halcyonite.WhirlWindPersuitCycle.OnExit += WhirlWindPersuitCycle_OnExit;
            On.EntityStates.Halcyonite.WhirlWindPersuitCycle.UpdateLand += WhirlWindPersuitCycle_UpdateLand;
            IL.RoR2.HalcyoniteShrineInteractable.DrainConditionMet += HalcyoniteShrineInteractable_DrainConditionMet;

            scorchlingCredit.directorCreditCost = 65;

            // The bool cast is Unity's liveness check, so a missing prefab or body skips the stat
            // edits instead of throwing.
            if ((bool)scorchlingBody && scorchlingBody.TryGetComponent<CharacterBody>(out var scorchlingCharacterBody))
            {
                scorchlingCharacterBody.baseMoveSpeed = 35f;
                scorchlingCharacterBody.baseMaxHealth = 450f;
                scorchlingCharacterBody.levelMaxHealth = 110f;
                scorchlingCharacterBody.levelDamage = 3f;
                scorchlingCharacterBody.baseAcceleration = 180f;
            }

            EntityStateConfiguration breach = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2_DLC2_Scorchling.EntityStates_Scorchling_Breach_asset).WaitForCompletion();
            EntityStateConfiguration lavaBomb = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2_DLC2_Scorchling.EntityStates_Scorchling_LavaBomb_asset).WaitForCompletion();
            TryModifyFieldValue(lavaBomb, "mortarDamageCoefficient", 1.5f);
            TryModifyFieldValue(lavaBomb, "timeToTarget", 0.1f);
            TryModifyFieldValue(lavaBomb, "breachToSpitTime", 0.5f);
            TryModifyFieldValue(breach, "blastDamageCoefficient", 2);
            TryModifyFieldValue(breach, "blastRadius", 9f);
            TryModifyFieldValue(breach, "blastForce", 50f);

            childCredit.directorCreditCost = 45;

            if ((bool)childBody && childBody.TryGetComponent<CharacterBody>(out var childCharacterBody))
            {
                childCharacterBody.baseMoveSpeed = 13f;
                childCharacterBody.baseMaxHealth = 210f;
                childCharacterBody.levelMaxHealth = 52f;
            }

            EntityStateConfiguration sparkBall = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2_DLC2_Child.EntityStates_ChildMonster_FireTrackingSparkBall_asset).WaitForCompletion();
            EntityStateConfiguration sparkBallCharge = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2_DLC2_Child.EntityStates_ChildMonster_ChargeTrackingSparkBall_asset).WaitForCompletion();
            TryModifyFieldValue(sparkBall, "bombDamageCoefficient", 4);
            TryModifyFieldValue(sparkBallCharge, "baseDuration", 1.7f);

            // Only acceleration changes on the halcyonite body; its health and speed keep the
            // prefab's values.
            if ((bool)halcyoniteBody && halcyoniteBody.TryGetComponent<CharacterBody>(out var halcyoniteCharacterBody))
            {
                halcyoniteCharacterBody.baseAcceleration = 22f;
            }

            EntityStateConfiguration triLaser = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2_DLC2_Halcyonite.EntityStates_HalcyoniteMonster_TriLaser_asset).WaitForCompletion();
            EntityStateConfiguration triLaserCharge = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2_DLC2_Halcyonite.EntityStates_HalcyoniteMonster_ChargeTriLaser_asset).WaitForCompletion();
            EntityStateConfiguration whirlwind = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2_DLC2_Halcyonite.EntityStates_HalcyoniteMonster_WhirlwindPersuitCycle_asset).WaitForCompletion();
            EntityStateConfiguration swipe = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2_DLC2_Halcyonite.EntityStates_HalcyoniteMonster_GoldenSwipe_asset).WaitForCompletion();
            EntityStateConfiguration slash = Addressables.LoadAssetAsync<EntityStateConfiguration>(RoR2_DLC2_Halcyonite.EntityStates_HalcyoniteMonster_GoldenSlash_asset).WaitForCompletion();
            TryModifyFieldValue(triLaser, "blastRadius", 3f);
            TryModifyFieldValue(triLaserCharge, "baseDuration", 2f);
            TryModifyFieldValue(whirlwind, "dashSpeedCoefficient", 33f);
            TryModifyFieldValue(whirlwind, "attackRadius", 9.4f);
            TryModifyFieldValue(swipe, "baseDuration", 1.4f);
            TryModifyFieldValue(slash, "baseDuration", 1.3f);

            // A second, asynchronous handle on the halcyonite prefab. Its callback adds the
            // stun-limiting component and reshapes the two melee hitboxes on the model.
            var asyncOperation = AssetAsyncReferenceManager<GameObject>.LoadAsset(new AssetReferenceT<GameObject>(RoR2_DLC2_Halcyonite.HalcyoniteBody_prefab));
            asyncOperation.Completed += x =>
            {
                // EnsureComponent adds StunDuration only if the prefab lacks one, so a repeated
                // load never stacks two.
                x.Result.EnsureComponent<StunDuration>();
                if (x.Result.TryGetComponent<ModelLocator>(out var locator) && (bool)locator.modelTransform)
                {
                    // Find looks up a child of the model transform by name. If a hitbox is missing
                    // it returns null, and only that edit is skipped.
                    Transform goldenSlashHitbox = locator.modelTransform.Find("HitboxGoldenSlash");
                    Transform goldenSwipeHitbox = locator.modelTransform.Find("HitboxGoldenSwipe");

                    if ((bool)goldenSlashHitbox)
                    {
                        // A wide, flat box 15 across, 0.5 tall and 11 deep, raised 1 unit and
                        // moved 2 units forward in model space.
                        goldenSlashHitbox.localScale = new Vector3(15f, 0.5f, 11f);
                        goldenSlashHitbox.localPosition = new Vector3(0, 1, 2);
                    }

                    if ((bool)goldenSwipeHitbox)
                    {
                        // Only the scale changes here: a narrow, tall box 2 wide, 6 high and 13
                        // long.
                        goldenSwipeHitbox.localScale = new Vector3(2f, 6f, 13f);
                    }
                }
            };
        }

        /// <summary>
        /// Runs after the game's entry, so the original setup finishes before stuns are switched
        /// off.
        /// </summary>
        private static void WhirlwindWarmUp_OnEnter(On.EntityStates.Halcyonite.WhirlwindWarmUp.orig_OnEnter orig, EntityStates.Halcyonite.WhirlwindWarmUp self)
        {
            orig(self);
            SetStunnable(self, false);
        }

        /// <summary>
        /// Turns stuns back on after the warm-up. While a stun cooldown is running, SetStunnable
        /// leaves the flag alone, so this cannot cut the cooldown short.
        /// </summary>
        private static void WhirlwindWarmUp_OnExit(On.EntityStates.Halcyonite.WhirlwindWarmUp.orig_OnExit orig, EntityStates.Halcyonite.WhirlwindWarmUp self)
        {
            orig(self);
            SetStunnable(self, true);
        }

        private static void WhirlWindPersuitCycle_OnEnter(On.EntityStates.Halcyonite.WhirlWindPersuitCycle.orig_OnEnter orig, EntityStates.Halcyonite.WhirlWindPersuitCycle self)
        {
            orig(self);
            SetStunnable(self, false);
        }

        private static void WhirlWindPersuitCycle_OnExit(On.EntityStates.Halcyonite.WhirlWindPersuitCycle.orig_OnExit orig, EntityStates.Halcyonite.WhirlWindPersuitCycle self)
        {
            orig(self);
            SetStunnable(self, true);
        }

        /// <summary>
        /// Changes canBeStunned only when the body has both SetStateOnHurt and StunDuration and the
        /// cooldown has run out. During a cooldown, StunDuration alone decides the flag. Example:
        /// after a stun ends at t=0 the cooldown is 5; a whirlwind ending at t=3 leaves
        /// canBeStunned false until StunDuration restores it near t=5.
        /// </summary>
        private static void SetStunnable(EntityState self, bool stunnable)
        {
            if (self.TryGetComponent<SetStateOnHurt>(out var stateOnHurt) && self.TryGetComponent<StunDuration>(out var stunDurationController) && stunDurationController.stunCooldown <= 0f)
            {
                stateOnHurt.canBeStunned = stunnable;
            }
        }

        /// <summary>
        /// After the game's landing update, a 50-unit downward raycast against world geometry
        /// decides whether to restart. With no ground within 50 units, for example after a dash off
        /// a ledge over a pit, the machine goes back to WhirlwindWarmUp instead of continuing the
        /// pursuit.
        /// </summary>
        private static void WhirlWindPersuitCycle_UpdateLand(On.EntityStates.Halcyonite.WhirlWindPersuitCycle.orig_UpdateLand orig, EntityStates.Halcyonite.WhirlWindPersuitCycle self)
        {
            orig(self);
            if (!Physics.Raycast(self.transform.position, Vector3.down, out var raycastHit, 50f, LayerIndex.world.mask, QueryTriggerInteraction.Ignore))
            {
                self.outer.SetNextState(new WhirlwindWarmUp());
            }
        }

        /// <summary>
        /// Rewrites the IL of DrainConditionMet: the first float constant 100 becomes 220.
        /// MoveType.After leaves the cursor past the match, so Prev is the matched ldc.r4 itself.
        /// Only the first occurrence changes, and if no such constant exists the method stays as it
        /// is.
        /// </summary>
        private void HalcyoniteShrineInteractable_DrainConditionMet(ILContext iL)
        {
            ILCursor iLCursor = new ILCursor(iL);
            if (iLCursor.TryGotoNext(MoveType.After, x => x.MatchLdcR4(100f)))
            {
                iLCursor.Prev.Operand = 220f;
            }
        }

        /// <summary>
        /// Runs the game's FireTriLaser first, then ends the state early when the target is closer
        /// than 25 units. A target at 18 units gives Distance 18 &lt; 25 and the machine returns to
        /// main; a target at 30 lets the state play out.
        /// </summary>
        private void TriLaserMinDistance(On.EntityStates.Halcyonite.TriLaser.orig_FireTriLaser orig, EntityStates.Halcyonite.TriLaser self)
        {
            orig(self);

            // Every AI on the master is checked, and any one whose aim target lies inside 25 units
            // triggers the return to main.
            BaseAI[] components = self.characterBody.master.AiComponents;
            foreach (BaseAI ai in components)
            {
                if (ai.hasAimTarget)
                {
                    if (Vector3.Distance(ai.skillDriverEvaluation.target.characterBody.transform.position, self.transform.position) < 25f)
                    {
                        self.outer.SetNextStateToMain();
                    }
                }

            }

        }

        /// <summary>
        /// Ignores the caller's addInvincibility and always passes false, so teleports made through
        /// this call never grant invincibility.
        /// </summary>
        private static void DisableInvincibility(On.RoR2.ChildMonsterController.orig_RegisterTeleport orig, ChildMonsterController self, bool addInvincibility)
        {
            orig(self, false);
        }

        /// <summary>
        /// Runs the game's Frolic entry first and then removes SmallArmorBoost, so the removal sees
        /// anything that entry added.
        /// </summary>
        private static void DisableArmor(On.EntityStates.ChildMonster.Frolic.orig_OnEnter orig, EntityStates.ChildMonster.Frolic self)
        {
            orig(self);
            self.characterBody.RemoveBuff(RoR2Content.Buffs.SmallArmorBoost);
        }

        /// <summary>
        /// Replaces the game's Burrow; orig is never called, so every effect of burrowing has to
        /// happen here. TimedBurrow reaches this through sController.Burrow once its animation time
        /// has passed.
        /// </summary>
        public static void Burrow(On.ScorchlingController.orig_Burrow orig, ScorchlingController self)
        {
            self.isRecentlyBurrowed = true;
            self.isBurrowed = true;
            self.SetTeleportPermission(value: true);
            // On the server the skill stocks are reset (one breach, no lava bomb, five
            // ensure-burrow), and walking goes back to full speed after TimedBurrow set its
            // penalty coefficient to zero.
            if (NetworkServer.active)
            {
                self.breachSkill.stock = 1;
                self.lavaBombSkill.stock = 0;
                self.ensureBurrowSkill.stock = 5;
                self.characterMotor.walkSpeedPenaltyCoefficient = 1f;
            }

            // Moving the object to the team's fake layer changes what the burrowed body collides
            // with. RebuildCollidableLayers makes the kinematic motor's collision set follow the
            // new layer.
            self.originalLayer = self.gameObject.layer;
            self.gameObject.layer = LayerIndex.GetAppropriateFakeLayerForTeam(self.characterBody.teamComponent.teamIndex).intVal;
            self.characterMotor.Motor.RebuildCollidableLayers();
            // The visual swap runs only when both the dirt mound and the dust trail exist. Mesh
            // and armature are hidden, so only the moving dust trail shows while burrowed.
            if ((bool)self.baseDirt && (bool)self.dustTrail)
            {
                self.baseDirt.SetActive(value: false);
                self.dustTrail.SetActive(value: true);
                self.dustTrailActive = true;
                self.armatureObject.SetActive(value: false);
                self.meshObject.SetActive(value: false);
            }

            // Enemy detection is enabled on every burrow, whichever branch ran above.
            self.enemyDetection.Enable();
        }

        /// <summary>
        /// Replaces the game's breach entry, and orig is never called. On a client only the
        /// pre-breach sound plays and the controller is looked up. On the server it sets the breach
        /// timing, stops walking, holds aim, teleports the body where it has authority, shows the
        /// crack effect and then blocks further teleports.
        /// </summary>
        public static void ScorchlingBreach_OnEnter(On.EntityStates.Scorchling.ScorchlingBreach.orig_OnEnter orig, EntityStates.Scorchling.ScorchlingBreach self)
        {
            self.amServer = NetworkServer.active;
            self.scorchlingController = self.characterBody.GetComponent<ScorchlingController>();
            TargetingAndPredictionController targetingController = self.GetComponent<TargetingAndPredictionController>();
            Util.PlaySound(self.preBreachSoundString, self.gameObject);
            if (self.amServer)
            {
                HurtBox targetHurtBox = targetingController.GetTargetHurtBox();
                CharacterBody targetBody = ((bool)targetHurtBox && (bool)targetHurtBox.healthComponent) ? targetHurtBox.healthComponent.body : null;
                // Each timing is accumulated from the one before. With
                // proceedImmediatelyToLavaBomb set, breachToBurrow becomes 1 plus
                // crackToBreachTime, and burrowToEndOfTime then grows by that total, so it counts
                // from entry rather than from the burrow.
                if (self.proceedImmediatelyToLavaBomb)
                {
                    self.breachToBurrow = 1f;
                }

                self.breachToBurrow += self.crackToBreachTime;
                self.burrowToEndOfTime += self.breachToBurrow;
                self.breachPosition = self.characterBody.footPosition;
                if (!self.proceedImmediatelyToLavaBomb && (bool)targetBody)
                {
                    self.breachPosition = targetBody.footPosition;
                }

                if ((bool)self.characterMotor)
                {
                    self.characterMotor.walkSpeedPenaltyCoefficient = 0f;
                }

                self.characterBody.SetAimTimer(self.breachToBurrow);
                if (self.isAuthority)
                {
                    TeleportHelper.TeleportBody(new TeleportHelper.TeleportBodyArgs
                    {
                        body = self.characterBody,
                        targetPosition = self.breachPosition,
                        targetRotation = self.transform.rotation
                    });
                }

                // transmit false spawns the crack effect only on this machine, which here is the
                // server.
                EffectManager.SpawnEffect(self.crackEffectPrefab, new EffectData
                {
                    origin = self.breachPosition,
                    scale = self.crackRadius
                }, transmit: false);
                self.scorchlingController.SetTeleportPermission(value: false);
            }
        }

        /// <summary>
        /// Adds a scale animation to the first child of the lava bomb's ghost prefab. The three
        /// keys lie on a straight line, so scale ramps linearly from 0 to 1 over timeMax, 0.6
        /// seconds. The same step sets the child's local scale to 13.
        /// </summary>
        private void LavaBombGhost()
        {
            var LavaBombGhostAsync = AssetAsyncReferenceManager<GameObject>.LoadAsset(new AssetReferenceT<GameObject>(RoR2_DLC2_Scorchling.LavaBombHeatOrbGhost_prefab));
            LavaBombGhostAsync.Completed += x =>
            {
                GameObject LavaBombGhost = x.Result;

                AnimationCurve curve = new AnimationCurve();
                curve.AddKey(0f, 0f);
                curve.AddKey(0.5f, 0.5f);
                curve.AddKey(1f, 1f);

                ObjectScaleCurve objectScaleCurve = LavaBombGhost.transform.GetChild(0).gameObject.AddComponent<ObjectScaleCurve>();
                objectScaleCurve.overallCurve = curve;
                objectScaleCurve.useOverallCurveOnly = true;
                objectScaleCurve.timeMax = 0.6f;
                objectScaleCurve.transform.localScale = new Vector3(13, 13, 13);
            };
        }

        /// <summary>
        /// Scales the root of the projectile prefab uniformly to 1.35; this prefab is separate from
        /// the ghost edited above.
        /// </summary>
        private void LavaBombProj()
        {
            var LavaBombProjAsync = AssetAsyncReferenceManager<GameObject>.LoadAsset(new AssetReferenceT<GameObject>(RoR2_DLC2_Scorchling.LavaBombHeatOrbProjectile_prefab));
            LavaBombProjAsync.Completed += x =>
            {
                GameObject LavaBombProj = x.Result;

                LavaBombProj.transform.localScale = new Vector3(1.35f, 1.35f, 1.35f);
            };
        }

        /// <summary>
        /// Points the lava bomb skill at LavaBombChange, which Awake registered first, and sets a
        /// 5-second recharge.
        /// </summary>
        private void LavaBombSkill()
        {
            var LavaBombSkillAsync = AssetAsyncReferenceManager<SkillDef>.LoadAsset(new AssetReferenceT<SkillDef>(RoR2_DLC2_Scorchling.ScorchlingLavaBomb_asset));
            LavaBombSkillAsync.Completed += x =>
            {
                SkillDef LavaBombSkill = x.Result;

                LavaBombSkill.activationState = new(typeof(LavaBombChange));
                LavaBombSkill.baseRechargeInterval = 5f;
            };
        }

        /// <summary>
        /// Points the ensure-burrow skill at TimedBurrow, the second state that Awake registered
        /// before this load starts.
        /// </summary>
        private void BurrowSkill()
        {
            var BurrowSkillAsync = AssetAsyncReferenceManager<SkillDef>.LoadAsset(new AssetReferenceT<SkillDef>(RoR2_DLC2_Scorchling.ScorchlingEnsureBurrow_asset));
            BurrowSkillAsync.Completed += x =>
            {
                SkillDef BurrowSkill = x.Result;

                BurrowSkill.activationState = new(typeof(TimedBurrow));
            };
        }

        private void FrolicSkill()
        {
            var FrolicSkillAsync = AssetAsyncReferenceManager<SkillDef>.LoadAsset(new AssetReferenceT<SkillDef>(RoR2_DLC2_Child.ChildBodyFrolic_asset));
            FrolicSkillAsync.Completed += x =>
            {
                SkillDef FrolicSkill = x.Result;

                FrolicSkill.baseRechargeInterval = 12f;
            };
        }

        /// <summary>
        /// beginSkillCooldownOnSkillEnd makes the 3-second recharge start when the skill's state
        /// ends rather than when it begins, so the state's own length adds to the gap between
        /// shots.
        /// </summary>
        private void SparkSkill()
        {
            var SparkSkillAsync = AssetAsyncReferenceManager<SkillDef>.LoadAsset(new AssetReferenceT<SkillDef>(RoR2_DLC2_Child.ChildBodySparkBall_asset));
            SparkSkillAsync.Completed += x =>
            {
                SkillDef SparkSkill = x.Result;

                SparkSkill.beginSkillCooldownOnSkillEnd = true;
                SparkSkill.baseRechargeInterval = 3f;
            };
        }

        /// <summary>
        /// Two independent loads: either callback may finish first, and each changes only its own
        /// SkillDef.
        /// </summary>
        private void HalcyoniteAttacks()
        {
            var HalcyoniteGoldenSlash = AssetAsyncReferenceManager<SkillDef>.LoadAsset(new AssetReferenceT<SkillDef>(RoR2_DLC2_Halcyonite.HalcyoniteMonsterGoldenSlash_asset));
            HalcyoniteGoldenSlash.Completed += x =>
            {
                SkillDef goldenSlash = x.Result;

                goldenSlash.baseRechargeInterval = 2f;
            };

            var HalcyoniteGoldenSwipe = AssetAsyncReferenceManager<SkillDef>.LoadAsset(new AssetReferenceT<SkillDef>(RoR2_DLC2_Halcyonite.HalcyoniteMonsterGoldenSwipe_asset));
            HalcyoniteGoldenSwipe.Completed += x =>
            {
                SkillDef goldenSwipe = x.Result;

                goldenSwipe.baseRechargeInterval = 3f;
            };
        }

        /// <summary>
        /// Edits the scorchling master's AI skill drivers, matched by customName; drivers with
        /// other names are left alone. The lava bomb can now be picked between 10 and 70 units,
        /// back to back, and only with line of sight. Breach no longer needs the body on the ground
        /// or a confirmed aim.
        /// </summary>
        private void ScorchlingMaster()
        {
            var ScorchlingMasterAsync = AssetAsyncReferenceManager<GameObject>.LoadAsset(new AssetReferenceT<GameObject>(RoR2_DLC2_Scorchling.ScorchlingMaster_prefab));
            ScorchlingMasterAsync.Completed += x =>
            {
                AISkillDriver[] skillDrivers = x.Result.GetComponents<AISkillDriver>();
                // The BaseAI components come from the same GameObject as the first driver, which
                // is the master prefab itself.
                BaseAI[] baseAIs = skillDrivers[0].GetComponents<BaseAI>();

                foreach (AISkillDriver skill in skillDrivers)
                {
                    if (skill.customName == "LavaBomb")
                    {
                        skill.maxDistance = 70;
                        skill.minDistance = 10;
                        skill.noRepeat = false;
                        skill.activationRequiresTargetLoS = true;
                        skill.selectionRequiresTargetLoS = true;
                    }

                    if (skill.customName == "Breach")
                    {
                        skill.selectionRequiresOnGround = false;
                        skill.activationRequiresAimConfirmation = false;
                    }
                }

                foreach (BaseAI baseAI in baseAIs)
                {
                    // xrayVision is set on every BaseAI of the master, while the lava bomb driver
                    // above still requires line of sight for both selection and activation.
                    baseAI.xrayVision = true;
                }
            };
        }

        private void ScorchlingBody()
        {
            var ScorchlingBodyAsync = AssetAsyncReferenceManager<GameObject>.LoadAsset(new AssetReferenceT<GameObject>(RoR2_DLC2_Scorchling.ScorchlingBody_prefab));
            ScorchlingBodyAsync.Completed += x =>
            {
                // Covers every SetStateOnHurt on the body, in case there is more than one.
                SetStateOnHurt[] setStateOnHurts = x.Result.GetComponents<SetStateOnHurt>();

                foreach (SetStateOnHurt set in setStateOnHurts)
                {
                    set.hitThreshold = 0.35f;
                }
            };
        }

        /// <summary>
        /// Two separate edits for the child. The spark ball driver may fire from up to 50 units
        /// away. The tracking spark ball flies at 20 units per second for 5 seconds, so its path
        /// can be 100 units long.
        /// </summary>
        private void ChildMaster()
        {
            var ChildMasterAsync = AssetAsyncReferenceManager<GameObject>.LoadAsset(new AssetReferenceT<GameObject>(RoR2_DLC2_Child.ChildMaster_prefab));
            ChildMasterAsync.Completed += x =>
            {
                AISkillDriver[] skillDrivers = x.Result.GetComponents<AISkillDriver>();

                foreach (AISkillDriver skill in skillDrivers)
                {
                    if (skill.customName == "FireSparkBall")
                    {
                        skill.maxDistance = 50;
                    }
                }
            };

            var SparkBallAsync = AssetAsyncReferenceManager<GameObject>.LoadAsset(new AssetReferenceT<GameObject>(RoR2_DLC2_Child.ChildTrackingSparkBall_prefab));
            SparkBallAsync.Completed += x =>
            {
                ProjectileSimple[] projectileSimples = x.Result.GetComponents<ProjectileSimple>();

                foreach (ProjectileSimple simple in projectileSimples)
                {
                    simple.lifetime = 5f;
                    simple.desiredForwardSpeed = 20f;
                }
            };
        }

        private void HalcyoniteMaster()
        {
            var HalcyoniteAsync = AssetAsyncReferenceManager<GameObject>.LoadAsset(new AssetReferenceT<GameObject>(RoR2_DLC2_Halcyonite.HalcyoniteMaster_prefab));
            HalcyoniteAsync.Completed += x =>
            {
                AISkillDriver[] skillDrivers = x.Result.GetComponents<AISkillDriver>();

                foreach (AISkillDriver skill in skillDrivers)
                {
                    if (skill.customName == "Golden Swipe")
                    {
                        skill.aimVectorMaxSpeedOverride = 0f;
                        skill.maxDistance = 25f;
                    }

                    if (skill.customName == "Golden Slash")
                    {
                        skill.maxDistance = 18f;
                    }
                    
                    // WhirlwindRush is chosen only beyond 25 units, and TriLaserMinDistance cuts
                    // the laser short inside 25, so both checks split at the same distance.
                    if (skill.customName == "WhirlwindRush")
                    {
                        skill.minDistance = 25f;
                    }
                }
            };
        }
    }
}
