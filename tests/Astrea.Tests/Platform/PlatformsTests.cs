/*
 * Checks that the Platforms component, given a Steam prefab and a none prefab, sets itself as
 * Platforms.Instance within two frames. It must create exactly one SteamManager and no
 * NoneManager, while SteamManager still reports not initialized because Steam is not running.
 */
using UnityEngine;
using Xunit;

namespace Astrea.Tests.Platform
{
    public class PlatformsTests : PlatformTest
    {
        [Fact]
        public void Start_makes_the_steam_manager_and_steam_is_not_running()
        {
            // Prefabs are used so that any manager found afterwards must have been created by
            // Platforms.
            var steam = GameObject.Prefab("SteamManager", typeof(SteamManager)).GetComponent<SteamManager>();
            var none = GameObject.Prefab("NoneManager", typeof(NoneManager)).GetComponent<NoneManager>();
            var platforms = new GameObject("Platforms").AddComponent<Platforms>().Set("steamManager", steam).Set("noneManager", none);

            EngineLoop.Run(2);

            Assert.Same(platforms, Platforms.Instance);
            Assert.Single(Object.FindObjectsOfType<SteamManager>());
            Assert.Empty(Object.FindObjectsOfType<NoneManager>());
            Assert.False(SteamManager.Initialized);
        }
    }
}
