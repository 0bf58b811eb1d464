// Stand-in for the rest of the game (RoR2): bodies, masters and AI, motors, skills, assets,
// layers, targeting, projectiles, effects and the scorchling's controller, each with the members
// the plugin uses and doing the plain thing its name says. Sound and effects do nothing; fired
// projectiles are kept for the host to read.
using System;
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using HG;
using KinematicCharacterController;
using RoR2;
using RoR2.AsyncManagement;
using RoR2.CharacterAI;
using UnityEngine;

namespace RoR2
{
    public class EntityStateMachine : MonoBehaviour
    {
        public string customName;
        public SerializableEntityStateType mainStateType;
        public EntityState state;
        public EntityState nextState;

        /// <summary>
        /// Whether this machine runs its states with authority; the host turns it off.
        /// </summary>
        public bool hasAuthority = true;

        public void SetState(EntityState newState)
        {
            nextState = null;
            state?.OnExit();
            state = newState;
            newState.outer = this;
            newState.OnEnter();
        }

        public void SetNextState(EntityState newNextState) => nextState = newNextState;

        public void SetNextStateToMain() => SetNextState((EntityState)Activator.CreateInstance(mainStateType.stateType));

        public bool CanInterruptState(InterruptPriority interruptPriority)
        {
            EntityState current = nextState ?? state;
            return current == null || current.GetMinimumInterruptPriority() <= interruptPriority;
        }

        public bool SetInterruptState(EntityState newNextState, InterruptPriority interruptPriority)
        {
            if (!CanInterruptState(interruptPriority))
            {
                return false;
            }

            SetNextState(newNextState);
            return true;
        }

        public void FixedUpdate()
        {
            if (nextState != null)
            {
                SetState(nextState);
            }

            state?.FixedUpdate();
        }
    }

    public class EntityStateConfiguration : ScriptableObject
    {
        public GeneralSerializer.SerializedFieldCollection serializedFieldsCollection = new GeneralSerializer.SerializedFieldCollection();
    }

    public class SpawnCard : ScriptableObject
    {
        public int directorCreditCost;
    }

    public class BuffDef : ScriptableObject
    {
    }

    public static class RoR2Content
    {
        public static class Buffs
        {
            public static readonly BuffDef SmallArmorBoost = new BuffDef { name = "SmallArmorBoost" };
            public static readonly BuffDef HiddenInvincibility = new BuffDef { name = "HiddenInvincibility" };
        }
    }

    public class CharacterBody : MonoBehaviour
    {
        private readonly List<BuffDef> buffs = new List<BuffDef>();

        public float baseMoveSpeed;
        public float baseMaxHealth;
        public float levelMaxHealth;
        public float levelDamage;
        public float baseAcceleration;
        /// <summary>
        /// A plain field here that only changes when something writes it; in the game,
        /// RecalculateStats works out damage and crit from the base and level stats, so changing
        /// levelDamage here moves neither.
        /// </summary>
        public float damage;
        public float crit;
        public bool isSprinting;
        public float aimTimer;
        public CharacterMaster master;

        public ModelLocator modelLocator => GetComponent<ModelLocator>();

        public TeamComponent teamComponent => GetComponent<TeamComponent>();

        /// <summary>
        /// The body's own position in this stub; the game's foot position lies lower, at the bottom
        /// of the motor's capsule.
        /// </summary>
        public Vector3 footPosition => transform.position;

        public void SetAimTimer(float duration) => aimTimer = duration;

        public void AddBuff(BuffDef buffDef) => buffs.Add(buffDef);

        public void RemoveBuff(BuffDef buffDef) => buffs.Remove(buffDef);

        public bool HasBuff(BuffDef buffDef) => buffs.Contains(buffDef);
    }

    public class CharacterMaster : MonoBehaviour
    {
        public BaseAI[] AiComponents => GetComponents<BaseAI>();
    }

    public class CharacterMotor : MonoBehaviour
    {
        public float walkSpeedPenaltyCoefficient = 1f;
        public float gravityScale = 1f;
        public Vector3 velocity;

        public KinematicCharacterMotor Motor => GetComponent<KinematicCharacterMotor>();
    }

    public class RigidbodyMotor : MonoBehaviour
    {
        public Vector3 moveVector;
    }

    public class GenericSkill : MonoBehaviour
    {
        public int stock;
    }

    public class SetStateOnHurt : MonoBehaviour
    {
        public bool canBeStunned = true;
        public float hitThreshold;
    }

    public class TeamComponent : MonoBehaviour
    {
        public TeamIndex teamIndex;
    }

    public enum TeamIndex
    {
        Neutral,
        Player,
        Monster
    }

    /// <summary>
    /// Distinct layers: world, entityPrecise, and one fake layer per team.
    /// </summary>
    public struct LayerIndex
    {
        public int intVal;

        public int mask => 1 << intVal;

        public static readonly LayerIndex world = new LayerIndex { intVal = 11 };
        public static readonly LayerIndex entityPrecise = new LayerIndex { intVal = 22 };

        public static LayerIndex GetAppropriateFakeLayerForTeam(TeamIndex teamIndex) => new LayerIndex { intVal = 24 + (int)teamIndex };
    }

    public class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform;
    }

    public class ChildLocator : MonoBehaviour
    {
        /// <summary>
        /// Looks up a direct child by name, or a path, in the transform hierarchy; the game's
        /// ChildLocator instead finds the transform in its own serialized list of names and
        /// transforms.
        /// </summary>
        public Transform FindChild(string childName) => transform.Find(childName);
    }

    public class HealthComponent : MonoBehaviour
    {
        public CharacterBody body;
    }

    public class HurtBox : MonoBehaviour
    {
        internal static readonly List<HurtBox> all = new List<HurtBox>();

        public HealthComponent healthComponent;

        private void Awake() => all.Add(this);
    }

    /// <summary>
    /// Searches all live hurt boxes; by angle, the one nearest the search direction comes first.
    /// </summary>
    public class BullseyeSearch
    {
        public enum SortMode
        {
            None,
            Angle
        }

        private List<HurtBox> candidates = new List<HurtBox>();

        public Vector3 searchOrigin;
        public Vector3 searchDirection;
        public bool filterByLoS;
        public SortMode sortMode;

        /// <summary>
        /// Takes every live hurt box from its Awake on and ignores filterByLoS, so a hurt box
        /// behind a wall stays a candidate; the game's search drops those when that filter is set.
        /// </summary>
        public void RefreshCandidates()
        {
            IEnumerable<HurtBox> live = HurtBox.all.Where(hurtBox => hurtBox);
            if (sortMode == SortMode.Angle)
            {
                live = live.OrderBy(hurtBox => Vector3.Angle(searchDirection, hurtBox.transform.position - searchOrigin));
            }

            candidates = live.ToList();
        }

        public IEnumerable<HurtBox> GetResults() => candidates;
    }

    public class TargetingAndPredictionController : MonoBehaviour
    {
        public HurtBox targetHurtBox;

        public HurtBox GetTargetHurtBox() => targetHurtBox;
    }

    public class ObjectScaleCurve : MonoBehaviour
    {
        public AnimationCurve overallCurve;
        public bool useOverallCurveOnly;
        public float timeMax;
    }

    public class ChildMonsterController : MonoBehaviour
    {
        public void RegisterTeleport(bool addInvincibility) => On.RoR2.ChildMonsterController.RunRegisterTeleport(this, addInvincibility, (self, add) => self.OwnRegisterTeleport(add));

        private void OwnRegisterTeleport(bool addInvincibility)
        {
            if (addInvincibility)
            {
                GetComponent<CharacterBody>().AddBuff(RoR2Content.Buffs.HiddenInvincibility);
            }
        }
    }

    public class HalcyoniteShrineInteractable : MonoBehaviour
    {
        public float goldDrained;

        public bool DrainConditionMet() => goldDrained >= 100f;
    }

    public static class Trajectory
    {
        /// <summary>
        /// The vertical speed that rises by destinationYOffset in timeToTarget under gravity.
        /// </summary>
        public static float CalculateInitialYSpeed(float timeToTarget, float destinationYOffset)
        {
            return destinationYOffset / timeToTarget - 0.5f * Physics.gravity.y * timeToTarget;
        }
    }

    public static class Util
    {
        private static readonly System.Random random = new System.Random();

        public static void PlaySound(string soundString, GameObject gameObject)
        {
        }

        /// <summary>
        /// Ignores effectOriginMaster; the game's roll also counts that master's luck.
        /// </summary>
        public static bool CheckRoll(float percentChance, CharacterMaster effectOriginMaster) => random.NextDouble() * 100.0 < percentChance;

        public static Quaternion QuaternionSafeLookRotation(Vector3 forward) => forward.magnitude > 0f ? Quaternion.LookRotation(forward) : Quaternion.identity;
    }

    public class EffectData
    {
        public Vector3 origin;
        public float scale;
    }

    public static class EffectManager
    {
        public static void SimpleMuzzleFlash(GameObject effectPrefab, GameObject obj, string muzzleName, bool transmit)
        {
        }

        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit)
        {
        }

        public static void SpawnEffect(EntityStateGameObject effectPrefab, EffectData effectData, bool transmit)
        {
        }
    }

    public static class TeleportHelper
    {
        public struct TeleportBodyArgs
        {
            public CharacterBody body;
            public Vector3 targetPosition;
            public Quaternion targetRotation;
        }

        /// <summary>
        /// Sets the transform directly; the game moves the body through its motor so that the
        /// physics follows.
        /// </summary>
        public static void TeleportBody(TeleportBodyArgs args)
        {
            args.body.transform.position = args.targetPosition;
            args.body.transform.rotation = args.targetRotation;
        }
    }

    public enum DamageColorIndex
    {
        Default
    }
}

namespace RoR2.AsyncManagement
{
    public class EntityStateGameObject
    {
    }
}

namespace RoR2.Skills
{
    public class SkillDef : ScriptableObject
    {
        public SerializableEntityStateType activationState;
        public float baseRechargeInterval;
        public bool beginSkillCooldownOnSkillEnd;
    }
}

namespace RoR2.CharacterAI
{
    public class BaseAI : MonoBehaviour
    {
        public class Target
        {
            public CharacterBody characterBody;
        }

        public struct SkillDriverEvaluation
        {
            public Target target;
        }

        public Target currentEnemy = new Target();
        public SkillDriverEvaluation skillDriverEvaluation;
        public bool xrayVision;

        public bool hasAimTarget => skillDriverEvaluation.target != null && skillDriverEvaluation.target.characterBody;
    }

    public class AISkillDriver : MonoBehaviour
    {
        public string customName;
        public float minDistance;
        public float maxDistance;
        public bool noRepeat;
        public bool selectionRequiresTargetLoS;
        public bool activationRequiresTargetLoS;
        public bool selectionRequiresOnGround;
        public bool activationRequiresAimConfirmation;
        public float aimVectorMaxSpeedOverride;
    }
}

namespace RoR2.Projectile
{
    public class ProjectileManager
    {
        public struct Shot
        {
            public GameObject prefab;
            public Vector3 position;
            public Quaternion rotation;
            public GameObject owner;
            public float damage;
            public bool crit;
            public float speed;
        }

        public static readonly ProjectileManager instance = new ProjectileManager();

        public readonly List<Shot> shots = new List<Shot>();

        /// <summary>
        /// Keeps only the prefab, position, rotation, owner, damage, crit and speed; force, damage
        /// colour and target are dropped, whereas the game passes them on to the spawned
        /// projectile.
        /// </summary>
        public void FireProjectileWithoutDamageType(GameObject prefab, Vector3 position, Quaternion rotation, GameObject owner, float damage, float force, bool crit, DamageColorIndex damageColorIndex, GameObject target, float speedOverride)
        {
            shots.Add(new Shot { prefab = prefab, position = position, rotation = rotation, owner = owner, damage = damage, crit = crit, speed = speedOverride });
        }
    }

    public class ProjectileSimple : MonoBehaviour
    {
        public float lifetime;
        public float desiredForwardSpeed;
    }
}

public class ScorchlingController : MonoBehaviour
{
    public bool isBurrowed;
    public bool isRecentlyBurrowed;
    public bool dustTrailActive;
    public bool teleportPermission;
    public int originalLayer;
    public GenericSkill breachSkill;
    public GenericSkill lavaBombSkill;
    public GenericSkill ensureBurrowSkill;
    public GameObject baseDirt;
    public GameObject dustTrail;
    public GameObject armatureObject;
    public GameObject meshObject;
    public EnemyDetection enemyDetection = new EnemyDetection();

    public CharacterBody characterBody => GetComponent<CharacterBody>();

    public CharacterMotor characterMotor => GetComponent<CharacterMotor>();

    public void SetTeleportPermission(bool value) => teleportPermission = value;

    public void Burrow() => On.ScorchlingController.RunBurrow(this, self => self.isBurrowed = true);
}

/// <summary>
/// The scorchling's detection of enemies near its burrow.
/// </summary>
public class EnemyDetection
{
    public bool enabled;

    public void Enable() => enabled = true;
}
