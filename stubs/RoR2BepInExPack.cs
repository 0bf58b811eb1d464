// Stand-in for RoR2BepInExPack's asset path constants: each key is a distinct path made from its
// class and member names.
namespace RoR2BepInExPack.GameAssetPaths.Version_1_39_0
{
    public static class RoR2_DLC2_Scorchling
    {
        public const string ScorchlingBody_prefab = "RoR2/DLC2/Scorchling/ScorchlingBody.prefab";
        public const string ScorchlingMaster_prefab = "RoR2/DLC2/Scorchling/ScorchlingMaster.prefab";
        public const string cscScorchling_asset = "RoR2/DLC2/Scorchling/cscScorchling.asset";
        public const string EntityStates_Scorchling_Breach_asset = "RoR2/DLC2/Scorchling/EntityStates.Scorchling.Breach.asset";
        public const string EntityStates_Scorchling_LavaBomb_asset = "RoR2/DLC2/Scorchling/EntityStates.Scorchling.LavaBomb.asset";
        public const string LavaBombHeatOrbGhost_prefab = "RoR2/DLC2/Scorchling/LavaBombHeatOrbGhost.prefab";
        public const string LavaBombHeatOrbProjectile_prefab = "RoR2/DLC2/Scorchling/LavaBombHeatOrbProjectile.prefab";
        public const string ScorchlingLavaBomb_asset = "RoR2/DLC2/Scorchling/ScorchlingLavaBomb.asset";
        public const string ScorchlingEnsureBurrow_asset = "RoR2/DLC2/Scorchling/ScorchlingEnsureBurrow.asset";
    }

    public static class RoR2_DLC2_Child
    {
        public const string ChildBody_prefab = "RoR2/DLC2/Child/ChildBody.prefab";
        public const string ChildMaster_prefab = "RoR2/DLC2/Child/ChildMaster.prefab";
        public const string cscChild_asset = "RoR2/DLC2/Child/cscChild.asset";
        public const string EntityStates_ChildMonster_FireTrackingSparkBall_asset = "RoR2/DLC2/Child/EntityStates.ChildMonster.FireTrackingSparkBall.asset";
        public const string EntityStates_ChildMonster_ChargeTrackingSparkBall_asset = "RoR2/DLC2/Child/EntityStates.ChildMonster.ChargeTrackingSparkBall.asset";
        public const string ChildBodyFrolic_asset = "RoR2/DLC2/Child/ChildBodyFrolic.asset";
        public const string ChildBodySparkBall_asset = "RoR2/DLC2/Child/ChildBodySparkBall.asset";
        public const string ChildTrackingSparkBall_prefab = "RoR2/DLC2/Child/ChildTrackingSparkBall.prefab";
    }

    public static class RoR2_DLC2_Halcyonite
    {
        public const string HalcyoniteBody_prefab = "RoR2/DLC2/Halcyonite/HalcyoniteBody.prefab";
        public const string HalcyoniteMaster_prefab = "RoR2/DLC2/Halcyonite/HalcyoniteMaster.prefab";
        public const string EntityStates_HalcyoniteMonster_TriLaser_asset = "RoR2/DLC2/Halcyonite/EntityStates.HalcyoniteMonster.TriLaser.asset";
        public const string EntityStates_HalcyoniteMonster_ChargeTriLaser_asset = "RoR2/DLC2/Halcyonite/EntityStates.HalcyoniteMonster.ChargeTriLaser.asset";
        public const string EntityStates_HalcyoniteMonster_WhirlwindPersuitCycle_asset = "RoR2/DLC2/Halcyonite/EntityStates.HalcyoniteMonster.WhirlwindPersuitCycle.asset";
        public const string EntityStates_HalcyoniteMonster_GoldenSwipe_asset = "RoR2/DLC2/Halcyonite/EntityStates.HalcyoniteMonster.GoldenSwipe.asset";
        public const string EntityStates_HalcyoniteMonster_GoldenSlash_asset = "RoR2/DLC2/Halcyonite/EntityStates.HalcyoniteMonster.GoldenSlash.asset";
        public const string HalcyoniteMonsterGoldenSlash_asset = "RoR2/DLC2/Halcyonite/HalcyoniteMonsterGoldenSlash.asset";
        public const string HalcyoniteMonsterGoldenSwipe_asset = "RoR2/DLC2/Halcyonite/HalcyoniteMonsterGoldenSwipe.asset";
    }
}
