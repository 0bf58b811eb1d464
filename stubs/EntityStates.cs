// Stand-in for the game's entity-state framework (EntityState, BaseState, the EntityStateMachine
// that runs them, interrupt priorities, SerializableEntityStateType, StunState) and for the game's
// own states that the plugin hooks or reads. A hooked method runs through its On. handlers, and
// the game's own body is the innermost orig.
using System;
using RoR2;
using UnityEngine;

namespace EntityStates
{
    public enum InterruptPriority
    {
        Any,
        Skill,
        PrioritySkill,
        Pain,
        Vehicle,
        Death
    }

    public struct SerializableEntityStateType
    {
        public SerializableEntityStateType(Type stateType)
        {
            this.stateType = stateType;
        }

        public Type stateType { get; }
    }

    public class EntityState
    {
        public EntityStateMachine outer;

        public float fixedAge;

        public GameObject gameObject => outer.gameObject;

        public Transform transform => outer.transform;

        public CharacterBody characterBody => GetComponent<CharacterBody>();

        public CharacterMotor characterMotor => GetComponent<CharacterMotor>();

        public RigidbodyMotor rigidbodyMotor => GetComponent<RigidbodyMotor>();

        public bool isAuthority => outer.hasAuthority;

        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void FixedUpdate() => fixedAge += Time.fixedDeltaTime;

        public virtual InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Any;

        /// <summary>
        /// Does nothing in this stub, unlike the game, where it plays the named animation state on
        /// the model's animator, sped or slowed to fit the given duration.
        /// </summary>
        protected void PlayAnimation(string layerName, string animationStateName, string playbackRateParam, float duration)
        {
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
    }

    public class BaseState : EntityState
    {
        protected float damageStat;

        protected float critStat;

        /// <summary>
        /// Reads only damage and crit, and does not check that the body exists; the game's
        /// BaseState also reads attack speed and move speed, and skips these reads when there is no
        /// body.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            damageStat = characterBody.damage;
            critStat = characterBody.crit;
        }
    }

    /// <summary>
    /// Its minimum priority lies above Vehicle, so a stun blocks a Vehicle-priority interrupt.
    /// </summary>
    public class StunState : EntityState
    {
        public override InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Death;
    }
}

namespace EntityStates.Scorchling
{
    public class ScorchlingBreach : BaseState
    {
        public bool amServer;
        public ScorchlingController scorchlingController;
        public string preBreachSoundString;
        public bool proceedImmediatelyToLavaBomb;
        public float breachToBurrow = 1.5f;
        public float crackToBreachTime = 0.5f;
        public float burrowToEndOfTime = 2f;
        public Vector3 breachPosition;
        public GameObject crackEffectPrefab;
        public float crackRadius;

        public override void OnEnter() => On.EntityStates.Scorchling.ScorchlingBreach.RunOnEnter(this, self => self.OwnOnEnter());

        private void OwnOnEnter() => base.OnEnter();
    }

    public class ScorchlingLavaBomb : BaseState
    {
        public static GameObject mortarMuzzleflashEffect;
        public static GameObject mortarProjectilePrefab;
    }
}

namespace EntityStates.ChildMonster
{
    public class Frolic : BaseState
    {
        public override void OnEnter() => On.EntityStates.ChildMonster.Frolic.RunOnEnter(this, self => self.OwnOnEnter());

        private void OwnOnEnter()
        {
            base.OnEnter();
            characterBody.AddBuff(RoR2Content.Buffs.SmallArmorBoost);
        }
    }
}

namespace EntityStates.Halcyonite
{
    public class TriLaser : BaseState
    {
        public override void OnEnter()
        {
            base.OnEnter();
            FireTriLaser();
        }

        private void FireTriLaser() => On.EntityStates.Halcyonite.TriLaser.RunFireTriLaser(this, self => { });
    }

    public class WhirlwindWarmUp : BaseState
    {
        public override void OnEnter() => On.EntityStates.Halcyonite.WhirlwindWarmUp.RunOnEnter(this, self => self.OwnOnEnter());

        public override void OnExit() => On.EntityStates.Halcyonite.WhirlwindWarmUp.RunOnExit(this, self => self.OwnOnExit());

        private void OwnOnEnter() => base.OnEnter();

        private void OwnOnExit() => base.OnExit();
    }

    public class WhirlWindPersuitCycle : BaseState
    {
        public override void OnEnter() => On.EntityStates.Halcyonite.WhirlWindPersuitCycle.RunOnEnter(this, self => self.OwnOnEnter());

        public override void OnExit() => On.EntityStates.Halcyonite.WhirlWindPersuitCycle.RunOnExit(this, self => self.OwnOnExit());

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            UpdateLand();
        }

        private void UpdateLand() => On.EntityStates.Halcyonite.WhirlWindPersuitCycle.RunUpdateLand(this, self => { });

        private void OwnOnEnter() => base.OnEnter();

        private void OwnOnExit() => base.OnExit();
    }
}
