using System;
using System.Collections.Generic;
using System.Linq;
using Astrea;
using GalreNia;
using GalreNia.Events;
using UnityEngine;
using static Astrea.Tests.Run.RunWorld;

namespace Astrea.Tests.Run
{
    // What a node of the map adds to the battle scene: the reward, shop and event panels' singletons, the pools the
    // rewards draw from and the prefabs they spawn.
    public static class NodeWorld
    {
        public static GameStateManager States => ReferenceSingleton<GameStateManager>.Instance;
        public static PlayerDiceInventoryData DicePool => A<PlayerDiceInventoryData>("dicePool");
        public static PlayerCurrentOmens Omens => A<PlayerCurrentOmens>("playerCurrentOmens");
        public static CurrentCompanions Companions => A<CurrentCompanions>("currentCompanions");

        /// <summary>The prefabs the node's pool holds: a build adds its own before the pool wakes.</summary>
        public static List<GameObject> Pool;

        /// <summary>A new run up to its battle scene (the pools set first), with the node's singletons beside it.</summary>
        public static SceneContent Node(Action pools = null, Action<SceneContent> build = null)
        {
            MainMenu();
            Save.SavePlayedTutorial(true);
            pools?.Invoke();
            EngineLoop.Frame();
            Controller.NewGame();
            Xunit.Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsBattleScene, 600));
            EngineLoop.Run(5);
            SceneContent scene = new SceneContent();
            GameObject vfx = GameObject.Prefab("GainStarShardsVFX");
            GameObject omenIcon = Prefab("OmenInstance", typeof(OmenInstance));
            foreach (Type t in new[] { typeof(GameplayHandler), typeof(MiscOmensHandler), typeof(SFXHandler), typeof(VFXHandler),
                typeof(StartBattleStartEndTurnOmensHandler), typeof(PurifyOmensHandler) })
                typeof(SceneContent).GetMethod("Add").MakeGenericMethod(t).Invoke(scene, new object[] { null });
            scene.Add<PoolHandler>().Set("prefabsToPool", Pool = new List<GameObject> { vfx, omenIcon });
            scene.Add<OmensPanel>().Set("omenInstancePrefab", omenIcon);
            RunData.Set("gainStarShardsVFX", vfx);
            A<GalreNia.Variables.TransformReference>("starShardsTransformReference").value = scene.Add<Transform>("StarShards");
            build?.Invoke(scene);
            scene.Load();
            EngineLoop.Frame();
            Xunit.Assert.Empty(EngineLoop.Exceptions);
            return scene;
        }

        /// <summary>A prefab asset (SceneContent.Prefab).</summary>
        public static GameObject Prefab(string name, params Type[] types) => SceneContent.Prefab(name, types);

        public static PlayerDice Die(string name)
        {
            PlayerDice die = A<PlayerDice>(name);
            die.DiceName = name;
            die.DiceTier = A<DiceTier>("CommonDiceTier");
            return die;
        }

        /// <summary>The dice the run's rewards list in the common tier: the character's own and any character's.</summary>
        public static void DicePools(Dice[] own, Dice[] any)
        {
            A<DicesRewardsList>("MoonieDice").DiceTierDiceLists[0].diceList = own.ToList();
            A<DicesRewardsList>("anyCharacterDice").DiceTierDiceLists[0].diceList = any.ToList();
        }

        public static T Omen<T>(string name) where T : OmenData => A<T>(name).Set("omenTier", A<OmenTier>("CommonOmenTier"));

        /// <summary>The blessings the run's lists hold in the common tier: the character's own and any character's.</summary>
        public static void OmenPools(OmenData[] own, OmenData[] any)
        {
            A<OmensList>("MoonieOmens").Set("omenDatas", own.ToList());
            A<OmensList>("anyCharacterOmens").Set("omenDatas", any.ToList());
        }

        /// <summary>The node's clearing reward holds these rewards: the end of battle hands out the first.</summary>
        public static void Collect(params Reward[] rewards)
        {
            Maps.Set("currentReward", A<ClearingReward>("clearing").Set("rewards", rewards));
            States.EndOfBattleState.NextReward();
        }

        public static List<T> Raised<T>(GameEvent<T> e)
        {
            List<T> raised = new List<T>();
            e.EventListeners += raised.Add;
            return raised;
        }
    }
}
