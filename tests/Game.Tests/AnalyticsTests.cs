/*
 * Checks that the analytics counters stay in step between the two names BELNERENInfocCalls and
 * CMPInfocCalls. It also checks that values from a config XML file replace their defaults only
 * once the plugin manager reports ready.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The analytics helper's counters, shared by its two names, and the config values.</summary>
public class AnalyticsTests : EngineTest
{
    [Fact]
    public void SessionIdBumpedByGameManagerIsTheOneTheOtherNameReads()
    {
        int before = BELNERENInfocCalls.infocSessionID;
        Make<GameManager>("GameManager");
        Assert.Equal(before + 1, BELNERENInfocCalls.infocSessionID);
    }

    [Fact]
    public void DiamondsCreditedThroughOneNameAreCountedForTheRoundOnTheOther()
    {
        CMPInfocCalls.ClearDiamondsGetsInThisRound();
        var diamonds = Make<DiamondsManager>("DiamondsManager", d => d.diamondsTxts = new List<UnityEngine.UI.Text>());

        diamonds.AddDiamondsForVideo();
        diamonds.AddDiamondsForVideo();
        // Two video rewards, counted from a cleared round total, are expected to add up to 20.
        Assert.Equal(20, CMPInfocCalls.GetDiamondsGetsInThisRound());
    }

    [Fact]
    public void ConfigValuesAreTakenOnceThePluginManagerIsReadyAndMissingOrUnreadableOnesKeepTheirDefaults()
    {
        string config = Path.Combine(DataDir, "config.xml");
        File.WriteAllText(config, "<config><GAME_START_ENERGY>12</GAME_START_ENERGY><SHOW_RATE_ME_POPUP>FALSE</SHOW_RATE_ME_POPUP>"
            + "<MAX_REVIVES_PER_ONE_GAME>many</MAX_REVIVES_PER_ONE_GAME></config>");
        PlatformPluginManager.SetNewStartConfigForTest(true, "file://" + config);
        // Before the plugin manager starts, the default of 5 still holds.
        Assert.Equal(5, ParametersFromConfig.GAME_START_ENERGY);

        PluginManager.StartPluginManager();
        Assert.True(Engine.RunUntil(() => PluginManager.IsPluginManagerReady, 5f));

        Assert.Equal(12, ParametersFromConfig.GAME_START_ENERGY);
        Assert.False(ParametersFromConfig.SHOW_RATE_ME_POPUP);
        // The value "many" cannot be read, so the default 3 stays. GAME_SHOW_GAMEOVER_AD_ON_LIVES
        // is absent from the file, so it keeps "3;6;9".
        Assert.Equal(3, ParametersFromConfig.MAX_REVIVES_PER_ONE_GAME);
        Assert.Equal("3;6;9", ParametersFromConfig.GAME_SHOW_GAMEOVER_AD_ON_LIVES);
    }
}
