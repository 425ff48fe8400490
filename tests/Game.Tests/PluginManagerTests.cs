/*
 * Tests PluginManager's static start, config reading and in-app purchases directly, without the
 * program's scenes. The constructor nulls every static delegate field of PluginManager and clears
 * the billing manager and paid flag, so subscribers and flags from one test do not leak into the
 * next; Dispose clears paid again. StartReady starts the manager and waits up to five seconds for
 * it to be ready. StartWithInapps also registers the two inapp keys and waits for success. Config
 * tests point the start config at a file URL before starting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>The plugin manager starts, reads its configs and sells inapps through the billing stand-in.</summary>
public class PluginManagerTests : EngineTest
{
    static readonly string[] Inapps = { "buyEnergyPack1", "noAds" };

    public PluginManagerTests()
    {
        // Static events outlive a test's objects, as they outlive scenes in Unity: start each test clean.
        foreach (var f in typeof(PluginManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
        GoogleIABManager.Clear();
        GoogleIAB.paid = false;
    }

    public override void Dispose()
    {
        GoogleIAB.paid = false;
        base.Dispose();
    }

    static void StartReady()
    {
        PluginManager.StartPluginManager();
        Assert.True(Engine.RunUntil(() => PluginManager.IsPluginManagerReady, 5f));
        Assert.Empty(Engine.Exceptions);
    }

    static void StartWithInapps()
    {
        StartReady();
        bool initialized = false;
        // Subscribes before InitInapps so the success event cannot fire unseen.
        PluginManager.InitInappsSuccessfullEvent += () => initialized = true;
        PluginManager.InitInapps(Inapps);
        Assert.True(Engine.RunUntil(() => initialized, 5f));
    }

    [Fact]
    public void StartsAndBecomesReadyWithTheRemoteConfigForEarlySubscribers()
    {
        int readyEvents = 0;
        // Subscribing before the start checks that an early subscriber gets the ready event
        // exactly once.
        PluginManager.PluginManagerIsReadyEvent += () => readyEvents++;

        StartReady();

        Assert.Equal(1, readyEvents);
        Assert.Equal("3", PluginManager.GetRemoteParameter("_GAME_WAIT_IN_SPLASH_SCENE_IN_SECONDS"));
        // Reading the remote config also writes a value to PlayerPrefs.
        Assert.Equal("TRUE", PlayerPrefs.GetString("PM_PUVER_ON"));
        Assert.Equal("buyEnergyPack1", PluginManager.GetLocalParameterKey("energy_pack_1"));
        Assert.Equal("com.example.game", PluginManager.GetParameter("appId"));
    }

    [Fact]
    public void AConfigThatCannotBeLoadedStillEndsReadyWithoutRemoteValues()
    {
        // The file URL points at a config that does not exist; the manager must still become
        // ready.
        PlatformPluginManager.SetNewStartConfigForTest(true, "file://RemoteConfig/missing.xml");

        StartReady();

        Assert.Equal(string.Empty, PluginManager.GetRemoteParameter("_GAME_WAIT_IN_SPLASH_SCENE_IN_SECONDS"));
        // The override key is not left in PlayerPrefs after the start.
        Assert.False(PlayerPrefs.HasKey("PM_NEW_SINGLE_START_CNF_FOR_TEST"));
    }

    [Fact]
    public void ATierCampaignForTheDeviceCountryLoadsTheConfigThatItNames()
    {
        // The device reports no country here, so the tier lists the empty one.
        string campaign = "tier-" + Guid.NewGuid().ToString("N") + ".xml";
        // A random name keeps this campaign file apart from the others in the shared RemoteConfig
        // folder; finally deletes it.
        string campaignPath = Path.Combine(AppContext.BaseDirectory, "RemoteConfig", campaign);
        File.WriteAllText(campaignPath, "<config><CAMPAIGN_OF>tier one</CAMPAIGN_OF></config>");
        string config = Path.Combine(DataDir, "tiers.xml");
        // The tier t1 lists only the empty country, which matches the device here. ADS_CAMPAIGN_T1
        // names the campaign file whose values the manager then loads.
        File.WriteAllText(config, "<config><PM_TIERS>{\"t1\":[\"\"]}</PM_TIERS><ADS_CAMPAIGN_T1>" + campaign + "</ADS_CAMPAIGN_T1></config>");
        PlatformPluginManager.SetNewStartConfigForTest(true, "file://" + config);
        try
        {
            StartReady();
            Assert.Equal("tier one", PluginManager.GetRemoteParameter("CAMPAIGN_OF"));
        }
        finally { File.Delete(campaignPath); }
    }

    [Fact]
    public void PaidPurchaseStopsAtTheVerificationServerThatRefuses()
    {
        StartWithInapps();
        // With paid set, the purchase gets past billing to verification, which refuses. That gives
        // exactly one fail message, no success, and noAds not bought.
        GoogleIAB.paid = true;
        var failed = new List<string>();
        bool succeeded = false;
        PluginManager.PurchaseInappFailEvent += failed.Add;
        PluginManager.PurchaseInappSucesfullEvent += (key, restored) => succeeded = true;

        PluginManager.BuyInapp("noAds", "dailyBonus_board", "No Ads");
        Engine.RunSeconds(1f);

        Assert.Equal(new[] { "IAP verification failed" }, failed);
        Assert.False(succeeded);
        Assert.False(PluginManager.IsInappBought("noAds"));
    }

    [Fact]
    public void RestoreFailsBeforeTheInappsAreKnownAndSucceedsAfter()
    {
        StartReady();
        int restored = 0, failed = 0;
        PluginManager.RestoreInappsSuccessfullEvent += () => restored++;
        PluginManager.RestoreInappsFailEvent += () => failed++;

        PluginManager.RestoreInapps();
        // Before any inapps are registered, restore fails at once, with no frame run.
        Assert.Equal(1, failed);

        StartWithInapps();
        PluginManager.RestoreInapps();
        // After InitInapps, restore succeeds within half a second and the fail count stays 1.
        Engine.RunSeconds(0.5f);
        Assert.Equal(1, restored);
        Assert.Equal(1, failed);
    }
}
