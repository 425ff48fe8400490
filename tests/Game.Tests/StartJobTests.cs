/*
 * Checks the launch: the splash exists as soon as PlayerTest starts the program. Reaching the
 * level list leaves the plugin manager ready, Main loaded, Loading unloaded and Desert shown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartJobTests : PlayerTest
{
    [Fact]
    public void LaunchGoesFromTheSplashToTheLevelListWithTheRemoteConfigAndUnloadsTheSplash()
    {
        Assert.NotNull(Object.FindObjectOfType<SplashScene>());
        ToLevelList();
        Assert.True(PluginManager.IsPluginManagerReady);
        Assert.Equal("3", PluginManager.GetRemoteParameter("_GAME_WAIT_IN_SPLASH_SCENE_IN_SECONDS"));
        Assert.True(SceneManager.GetSceneByName("Main").isLoaded);
        Assert.False(SceneManager.GetSceneByName("Loading").isLoaded);
        Assert.Contains("levelNameTxt: Desert", Player.Screen());
        Assert.Empty(Engine.Exceptions);
    }
}
