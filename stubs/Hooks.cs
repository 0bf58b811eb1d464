// Stand-in for the generated hook assembly. Each On. event wraps a method of the stand-in game: the
// handler added last is called first, with an orig that calls the next one, and the innermost orig
// is the game's own body. The IL. event runs a manipulator on the IL body of the stand-in's own
// method, read with Mono.Cecil from this assembly; the body stays readable for the host.
using System;
using System.Linq;
using Mono.Cecil;
using MonoMod.Cil;

namespace On
{
    internal static class HookChain
    {
        internal static T Wrap<T>(Delegate hooks, T orig, Func<Delegate, T, T> wrap)
        {
            foreach (Delegate hook in hooks?.GetInvocationList() ?? new Delegate[0])
            {
                orig = wrap(hook, orig);
            }

            return orig;
        }
    }

    public static class ScorchlingController
    {
        public delegate void orig_Burrow(global::ScorchlingController self);
        public delegate void hook_Burrow(orig_Burrow orig, global::ScorchlingController self);
        public static event hook_Burrow Burrow;

        internal static void RunBurrow(global::ScorchlingController self, orig_Burrow own) => HookChain.Wrap(Burrow, own, (h, o) => s => ((hook_Burrow)h)(o, s))(self);
    }
}

namespace On.RoR2
{
    public static class ChildMonsterController
    {
        public delegate void orig_RegisterTeleport(global::RoR2.ChildMonsterController self, bool addInvincibility);
        public delegate void hook_RegisterTeleport(orig_RegisterTeleport orig, global::RoR2.ChildMonsterController self, bool addInvincibility);
        public static event hook_RegisterTeleport RegisterTeleport;

        internal static void RunRegisterTeleport(global::RoR2.ChildMonsterController self, bool addInvincibility, orig_RegisterTeleport own)
            => HookChain.Wrap(RegisterTeleport, own, (h, o) => (s, a) => ((hook_RegisterTeleport)h)(o, s, a))(self, addInvincibility);
    }
}

namespace On.EntityStates.ChildMonster
{
    public static class Frolic
    {
        public delegate void orig_OnEnter(global::EntityStates.ChildMonster.Frolic self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.ChildMonster.Frolic self);
        public static event hook_OnEnter OnEnter;

        internal static void RunOnEnter(global::EntityStates.ChildMonster.Frolic self, orig_OnEnter own) => HookChain.Wrap(OnEnter, own, (h, o) => s => ((hook_OnEnter)h)(o, s))(self);
    }
}

namespace On.EntityStates.Scorchling
{
    public static class ScorchlingBreach
    {
        public delegate void orig_OnEnter(global::EntityStates.Scorchling.ScorchlingBreach self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Scorchling.ScorchlingBreach self);
        public static event hook_OnEnter OnEnter;

        internal static void RunOnEnter(global::EntityStates.Scorchling.ScorchlingBreach self, orig_OnEnter own) => HookChain.Wrap(OnEnter, own, (h, o) => s => ((hook_OnEnter)h)(o, s))(self);
    }
}

namespace On.EntityStates.Halcyonite
{
    public static class TriLaser
    {
        public delegate void orig_FireTriLaser(global::EntityStates.Halcyonite.TriLaser self);
        public delegate void hook_FireTriLaser(orig_FireTriLaser orig, global::EntityStates.Halcyonite.TriLaser self);
        public static event hook_FireTriLaser FireTriLaser;

        internal static void RunFireTriLaser(global::EntityStates.Halcyonite.TriLaser self, orig_FireTriLaser own) => HookChain.Wrap(FireTriLaser, own, (h, o) => s => ((hook_FireTriLaser)h)(o, s))(self);
    }

    public static class WhirlwindWarmUp
    {
        public delegate void orig_OnEnter(global::EntityStates.Halcyonite.WhirlwindWarmUp self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Halcyonite.WhirlwindWarmUp self);
        public static event hook_OnEnter OnEnter;

        public delegate void orig_OnExit(global::EntityStates.Halcyonite.WhirlwindWarmUp self);
        public delegate void hook_OnExit(orig_OnExit orig, global::EntityStates.Halcyonite.WhirlwindWarmUp self);
        public static event hook_OnExit OnExit;

        internal static void RunOnEnter(global::EntityStates.Halcyonite.WhirlwindWarmUp self, orig_OnEnter own) => HookChain.Wrap(OnEnter, own, (h, o) => s => ((hook_OnEnter)h)(o, s))(self);

        internal static void RunOnExit(global::EntityStates.Halcyonite.WhirlwindWarmUp self, orig_OnExit own) => HookChain.Wrap(OnExit, own, (h, o) => s => ((hook_OnExit)h)(o, s))(self);
    }

    public static class WhirlWindPersuitCycle
    {
        public delegate void orig_OnEnter(global::EntityStates.Halcyonite.WhirlWindPersuitCycle self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.Halcyonite.WhirlWindPersuitCycle self);
        public static event hook_OnEnter OnEnter;

        public delegate void orig_OnExit(global::EntityStates.Halcyonite.WhirlWindPersuitCycle self);
        public delegate void hook_OnExit(orig_OnExit orig, global::EntityStates.Halcyonite.WhirlWindPersuitCycle self);
        public static event hook_OnExit OnExit;

        public delegate void orig_UpdateLand(global::EntityStates.Halcyonite.WhirlWindPersuitCycle self);
        public delegate void hook_UpdateLand(orig_UpdateLand orig, global::EntityStates.Halcyonite.WhirlWindPersuitCycle self);
        public static event hook_UpdateLand UpdateLand;

        internal static void RunOnEnter(global::EntityStates.Halcyonite.WhirlWindPersuitCycle self, orig_OnEnter own) => HookChain.Wrap(OnEnter, own, (h, o) => s => ((hook_OnEnter)h)(o, s))(self);

        internal static void RunOnExit(global::EntityStates.Halcyonite.WhirlWindPersuitCycle self, orig_OnExit own) => HookChain.Wrap(OnExit, own, (h, o) => s => ((hook_OnExit)h)(o, s))(self);

        internal static void RunUpdateLand(global::EntityStates.Halcyonite.WhirlWindPersuitCycle self, orig_UpdateLand own) => HookChain.Wrap(UpdateLand, own, (h, o) => s => ((hook_UpdateLand)h)(o, s))(self);
    }
}

namespace IL.RoR2
{
    public static class HalcyoniteShrineInteractable
    {
        /// <summary>
        /// The IL body of the stand-in's own DrainConditionMet, which manipulators edit in place.
        /// </summary>
        public static readonly ILContext DrainConditionMetContext = new ILContext(ModuleDefinition
            .ReadModule(typeof(global::RoR2.HalcyoniteShrineInteractable).Assembly.Location)
            .GetType(typeof(global::RoR2.HalcyoniteShrineInteractable).FullName).Methods
            .First(method => method.Name == nameof(global::RoR2.HalcyoniteShrineInteractable.DrainConditionMet)));

        /// <summary>
        /// Runs the manipulator at once on the shared Cecil copy read from the assembly file, so
        /// repeated adds edit that same body in turn while the compiled DrainConditionMet keeps
        /// running unchanged, and removing does nothing. With MonoMod, a manipulator changes the
        /// method that actually runs, and removing it undoes that change.
        /// </summary>
        public static event ILContext.Manipulator DrainConditionMet
        {
            add => value(DrainConditionMetContext);
            remove { }
        }
    }
}
