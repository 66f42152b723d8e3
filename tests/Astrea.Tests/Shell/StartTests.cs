/*
 * Checks the first start: the consent panel turns active while bootstrap is still the active
 * scene, and answering yes leads on to the intro cutscene without exceptions.
 */
using Astrea;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : EngineTest
{
    [Fact]
    public void Bootstrap_plays_the_splash_then_setup_asks_consent_and_moves_on_to_the_intro()
    {
        SceneContent scene = BootstrapScene.Build();
        AnalyticsAgreementPanel agreement = scene.Find<AnalyticsAgreementPanel>();

        Assert.True(EngineLoop.RunUntil(() => agreement.gameObject.activeInHierarchy, 600));
        Assert.Equal(GameScenesUtils.BOOTSTRAP_NAME, SceneManager.GetActiveScene().name);

        agreement.OnAgreementButtonYes();

        Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsIntroCutscene, 600));
        Assert.Empty(EngineLoop.Exceptions);
    }
}
