// Does BepInEx's part on the stand-in game: lays out the assets that the plugin needs to load as
// the game holds them, adds the plugin to a GameObject (which constructs it and runs its Awake),
// and prints what the plugin changed, read back from the assets.
using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using R2API;
using RoR2;
using RoR2.CharacterAI;
using RoR2BepInExPack.GameAssetPaths.Version_1_39_0;
using UnityEngine;
using UnityEngine.AddressableAssets;

static T Load<T>(string key) => Addressables.LoadAssetAsync<T>(key).WaitForCompletion();

// The scorchling master's edit reads its first driver, and the lava bomb ghost's its first child.
GameObject scorchlingMaster = Load<GameObject>(RoR2_DLC2_Scorchling.ScorchlingMaster_prefab);
scorchlingMaster.AddComponent<AISkillDriver>().customName = "LavaBomb";
scorchlingMaster.AddComponent<AISkillDriver>().customName = "Breach";
scorchlingMaster.AddComponent<BaseAI>();
new GameObject("Orb").transform.SetParent(Load<GameObject>(RoR2_DLC2_Scorchling.LavaBombHeatOrbGhost_prefab).transform);
CharacterBody scorchling = Load<GameObject>(RoR2_DLC2_Scorchling.ScorchlingBody_prefab).AddComponent<CharacterBody>();
CharacterBody child = Load<GameObject>(RoR2_DLC2_Child.ChildBody_prefab).AddComponent<CharacterBody>();
CharacterBody halcyonite = Load<GameObject>(RoR2_DLC2_Halcyonite.HalcyoniteBody_prefab).AddComponent<CharacterBody>();

new GameObject("BepInEx").AddComponent<SeekerEnemiesTweaks.SeekerEnemiesTweaks>();

var plugin = typeof(SeekerEnemiesTweaks.SeekerEnemiesTweaks).GetCustomAttribute<BepInPlugin>();
Console.WriteLine($"Loaded {plugin.GUID} {plugin.Version}");
Console.WriteLine($"Entity states added: {string.Join(", ", ContentAddition.entityStates.Select(type => type.Name))}");
Console.WriteLine($"Scorchling: cost {Load<SpawnCard>(RoR2_DLC2_Scorchling.cscScorchling_asset).directorCreditCost}, health {scorchling.baseMaxHealth} (+{scorchling.levelMaxHealth} a level), speed {scorchling.baseMoveSpeed}");
Console.WriteLine($"Child: cost {Load<SpawnCard>(RoR2_DLC2_Child.cscChild_asset).directorCreditCost}, health {child.baseMaxHealth} (+{child.levelMaxHealth} a level), speed {child.baseMoveSpeed}");
Console.WriteLine($"Halcyonite: base acceleration {halcyonite.baseAcceleration}");
