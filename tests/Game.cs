// The stand-in world as the game holds it before the plugin loads: the assets that the plugin
// edits and the scorchling, the child and the halcyonite that run its states and hooks. It is
// static, as the engine's is: laid out once, with the plugin loaded once for the whole run as
// BepInEx does, and the tests don't run in parallel.
using System;
using System.Globalization;
using EntityStates;
using KinematicCharacterController;
using RoR2;
using RoR2.CharacterAI;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;
using static RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Child;
using static RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Halcyonite;
using static RoR2BepInExPack.GameAssetPaths.Version_1_39_0.RoR2_DLC2_Scorchling;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SeekerEnemiesTweaks.Tests
{
    internal static class Game
    {
        /// <summary>
        /// Where the halcyonite stands, on a world box, far from the scorchling's line of fire.
        /// </summary>
        public static readonly Vector3 HalcyoniteGround = new Vector3(1000f, 1f, 0f);

        /// <summary>
        /// The three layouts come before the plugin is added because AddComponent runs its Awake at
        /// once, and anything that Awake loads is then already there with its shipped values.
        /// </summary>
        static Game()
        {
            LayOutScorchling();
            LayOutChild();
            LayOutHalcyonite();
            // Added before the plugin's handlers, these run only if a handler calls the game's own
            // method.
            On.ScorchlingController.Burrow += (orig, self) => { GameBurrows++; orig(self); };
            On.EntityStates.Scorchling.ScorchlingBreach.OnEnter += (orig, self) => { GameBreachEntries++; orig(self); };
            Plugin = new GameObject("BepInEx").AddComponent<SeekerEnemiesTweaks>();
        }

        /// <summary>
        /// The one plugin instance for the whole run, on its own GameObject named BepInEx.
        /// </summary>
        public static SeekerEnemiesTweaks Plugin { get; }

        /// <summary>
        /// Raised only by the hook above and never reset, so with the tests sharing it a test has
        /// to compare the count before and after what it does, not against a fixed number.
        /// </summary>
        public static int GameBurrows { get; private set; }

        /// <summary>
        /// Kept like GameBurrows, for entries into the game's own breach state.
        /// </summary>
        public static int GameBreachEntries { get; private set; }

        /// <summary>
        /// Blocks until the load is done; the layout counts on one key giving back the same object
        /// each time, as LayOutChild adds a ProjectileSimple to the spark ball prefab in two
        /// separate loads.
        /// </summary>
        public static T Asset<T>(string key) => Addressables.LoadAssetAsync<T>(key).WaitForCompletion();

        public static GameObject Prefab(string key) => Asset<GameObject>(key);

        public static float Field(string key, string fieldName)
        {
            string value = Asset<EntityStateConfiguration>(key).serializedFieldsCollection.GetOrCreateField(fieldName).fieldValue.stringValue;
            // InvariantCulture reads the stored text with a dot for decimals whatever the
            // machine's locale, so "0.5" reads as 0.5; text that is not a number throws
            // FormatException.
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Array.Find gives the first driver with exactly that name, or null if none has it, so a
        /// misspelt name shows up as a null driver in the test.
        /// </summary>
        public static AISkillDriver Driver(string masterKey, string customName) => Array.Find(Prefab(masterKey).GetComponents<AISkillDriver>(), driver => driver.customName == customName);

        public static EntityStateMachine Machine(GameObject gameObject, string customName) => Array.Find(gameObject.GetComponents<EntityStateMachine>(), machine => machine.customName == customName);

        public static GameObject Child(Transform parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent);
            return child;
        }

        /// <summary>
        /// Two BaseAI and two SetStateOnHurt are added, so an edit made through GetComponent alone
        /// would change only the first and leave the second as shipped; the Other driver's name
        /// matches none of the attacks.
        /// </summary>
        private static void LayOutScorchling()
        {
            GameObject master = Prefab(ScorchlingMaster_prefab);
            AddDrivers(master, "LavaBomb", "Breach", "Other");
            master.AddComponent<BaseAI>();
            master.AddComponent<BaseAI>();
            GameObject body = Prefab(ScorchlingBody_prefab);
            body.AddComponent<CharacterBody>().master = master.AddComponent<CharacterMaster>();
            body.GetComponent<CharacterBody>().damage = 12f;
            body.AddComponent<TeamComponent>().teamIndex = TeamIndex.Monster;
            body.AddComponent<CharacterMotor>();
            body.AddComponent<KinematicCharacterMotor>();
            body.AddComponent<RigidbodyMotor>();
            body.AddComponent<TargetingAndPredictionController>();
            body.AddComponent<SetStateOnHurt>();
            body.AddComponent<SetStateOnHurt>();
            var controller = body.AddComponent<ScorchlingController>();
            controller.breachSkill = body.AddComponent<GenericSkill>();
            controller.lavaBombSkill = body.AddComponent<GenericSkill>();
            controller.ensureBurrowSkill = body.AddComponent<GenericSkill>();
            controller.baseDirt = new GameObject("Dirt");
            controller.dustTrail = new GameObject("DustTrail");
            controller.armatureObject = new GameObject("Armature");
            controller.meshObject = new GameObject("Mesh");
            var model = new GameObject("ScorchlingModel");
            model.AddComponent<ChildLocator>();
            // MuzzleFire sits at (0, 2, 0) in world terms, since positions here are not taken
            // relative to the parent.
            Child(model.transform, "MuzzleFire").transform.position = new Vector3(0f, 2f, 0f);
            body.AddComponent<ModelLocator>().modelTransform = model.transform;
            AddMachine(body, "Body");
            AddFields(EntityStates_Scorchling_LavaBomb_asset, "mortarDamageCoefficient", "timeToTarget", "breachToSpitTime");
            AddFields(EntityStates_Scorchling_Breach_asset, "blastDamageCoefficient", "blastRadius", "blastForce");
            Child(Prefab(LavaBombHeatOrbGhost_prefab).transform, "Orb");
        }

        /// <summary>
        /// The spark ball prefab is loaded twice and given a ProjectileSimple each time, so it
        /// carries two of them, as the scorchling master carries two BaseAI.
        /// </summary>
        private static void LayOutChild()
        {
            AddDrivers(Prefab(ChildMaster_prefab), "FireSparkBall", "Other");
            GameObject body = Prefab(ChildBody_prefab);
            body.AddComponent<CharacterBody>();
            body.AddComponent<ChildMonsterController>();
            AddMachine(body, "Body");
            Prefab(ChildTrackingSparkBall_prefab).AddComponent<ProjectileSimple>();
            Prefab(ChildTrackingSparkBall_prefab).AddComponent<ProjectileSimple>();
            AddFields(EntityStates_ChildMonster_FireTrackingSparkBall_asset, "bombDamageCoefficient");
            AddFields(EntityStates_ChildMonster_ChargeTrackingSparkBall_asset, "baseDuration");
        }

        private static void LayOutHalcyonite()
        {
            GameObject master = Prefab(HalcyoniteMaster_prefab);
            AddDrivers(master, "Golden Swipe", "Golden Slash", "WhirlwindRush", "Other");
            master.AddComponent<BaseAI>();
            GameObject body = Prefab(HalcyoniteBody_prefab);
            body.transform.position = HalcyoniteGround;
            body.AddComponent<CharacterBody>().master = master.AddComponent<CharacterMaster>();
            body.AddComponent<SetStateOnHurt>();
            AddMachine(body, "Body");
            AddMachine(body, "Weapon");
            var model = new GameObject("HalcyoniteModel");
            Child(model.transform, "HitboxGoldenSlash");
            Child(model.transform, "HitboxGoldenSwipe");
            body.AddComponent<ModelLocator>().modelTransform = model.transform;
            // The ground box, on the world layer, spans x 990 to 1010, y -2 to 0 and z -10 to 10;
            // the body stands 1 above its top, so a ray straight down from it hits at distance 1.
            var ground = new GameObject("Ground") { layer = LayerIndex.world.intVal };
            ground.transform.position = HalcyoniteGround - new Vector3(0f, 2f, 0f);
            ground.AddComponent<BoxCollider>().size = new Vector3(20f, 2f, 20f);
            AddFields(EntityStates_HalcyoniteMonster_TriLaser_asset, "blastRadius");
            AddFields(EntityStates_HalcyoniteMonster_ChargeTriLaser_asset, "baseDuration");
            AddFields(EntityStates_HalcyoniteMonster_WhirlwindPersuitCycle_asset, "dashSpeedCoefficient", "attackRadius");
            AddFields(EntityStates_HalcyoniteMonster_GoldenSwipe_asset, "baseDuration");
            AddFields(EntityStates_HalcyoniteMonster_GoldenSlash_asset, "baseDuration");
        }

        /// <summary>
        /// Drivers as the game ships them, before the plugin's edits.
        /// </summary>
        private static void AddDrivers(GameObject master, params string[] customNames)
        {
            // Every driver gets the same shipped values, so a test can tell an edited driver from
            // one the plugin left alone, such as Other.
            foreach (string customName in customNames)
            {
                var driver = master.AddComponent<AISkillDriver>();
                driver.customName = customName;
                driver.minDistance = 1f;
                driver.maxDistance = 40f;
                driver.noRepeat = true;
                driver.selectionRequiresOnGround = true;
                driver.activationRequiresAimConfirmation = true;
                driver.aimVectorMaxSpeedOverride = 90f;
            }
        }

        /// <summary>
        /// The machine starts in a plain EntityState, which is also its main state, so the hooks
        /// and tests find it idle at the start.
        /// </summary>
        private static void AddMachine(GameObject body, string customName)
        {
            var machine = body.AddComponent<EntityStateMachine>();
            machine.customName = customName;
            machine.mainStateType = new SerializableEntityStateType(typeof(EntityState));
            machine.SetState(new EntityState());
        }

        /// <summary>
        /// Serialized fields with the string values that the game stores numbers as.
        /// </summary>
        private static void AddFields(string key, params string[] fieldNames)
        {
            // "0" is the same starting text for every listed field, so any other value that Field
            // reads later was written after the layout.
            foreach (string fieldName in fieldNames)
            {
                Asset<EntityStateConfiguration>(key).serializedFieldsCollection.GetOrCreateField(fieldName).fieldValue.stringValue = "0";
            }
        }
    }
}
