/*
 * Checks game helpers one at a time, each test building only the components it needs with Make
 * instead of starting the program. It covers the shop slot meshes per rarity, the rate-me rule
 * against level progress and a remote flag, translated names and number formatting, and how
 * StretchForIphoneX sizes a panel on a tall screen.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Game services and helpers: strings, slot meshes, the rate-me rule, the tall-screen layout.</summary>
public class ServicesTests : EngineTest
{
    [Fact]
    public void ShopSlotMeshesAreBuiltFromQuadsPerRarity()
    {
        // Empty ball and hat arrays let the Shop exist without items while the mesh builder runs.
        Make<Shop>("Shop", s => { s.balls = new CosmeticItem[0]; s.hats = new CosmeticItem[0]; });
        ShopSlotMeshBuilder.RebuildMeshes();

        // No parts: a full disc of four quarter quads over the unit square.
        var full = ShopSlotMeshBuilder.GetUnlockedSlotPart(CosmeticItem.Rarity.Default);
        // Four quads of four vertices give 16 vertices and six indices each give 24, spanning a 1
        // by 1 square.
        Assert.Equal(16, full.vertexCount);
        Assert.Equal(24, full.triangles.Length);
        Assert.Equal(new Vector3(1, 1, 0), full.bounds.size);

        // Three parts: one full quarter and a cut one, in the rarity's colour.
        var third = ShopSlotMeshBuilder.GetUnlockedSlotPart(CosmeticItem.Rarity.Normal);
        Assert.Equal(8, third.vertexCount);
        Assert.All(third.colors, c => Assert.Equal(CosmeticItem.Colors.NormalColor, c));
        // Two quads give eight vertices, so every index stays within 0 to 7.
        Assert.All(third.triangles, t => Assert.InRange(t, 0, 7));

        // One spoke per part, reaching out to radius 1.
        var cover = ShopSlotMeshBuilder.GetSlotCover(CosmeticItem.Rarity.Normal);
        Assert.Equal(12, cover.vertexCount);
        Assert.Equal(1f, cover.bounds.max.y, 3);
    }

    [Fact]
    public void RateMeShowsFromTwoCompletedLevelsUnlessTheConfigTurnsItOff()
    {
        Make<LevelManager>("LevelManager", l => l.levelsInfoList = LevelInfoData.LoadLevelsInfoList());
        var data = Make<GameDataManager>("GameDataManager");
        var rateMe = Make<RateMeController>("RateMe");

        // Full progress on one level is not enough; a second completed level turns CanShow on.
        data.SetIntPerLevelPrefs(GameDataManager.PrefsType.progress, 0, 100);
        Assert.False(rateMe.CanShow());
        data.SetIntPerLevelPrefs(GameDataManager.PrefsType.progress, 1, 100);
        Assert.True(rateMe.CanShow());

        var config = Path.Combine(DataDir, "config.xml");
        // A copy of the shipped config with only SHOW_RATE_ME_POPUP turned to FALSE, loaded
        // through a file URL.
        File.WriteAllText(config, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "RemoteConfig", "config.xml"))
            .Replace("<SHOW_RATE_ME_POPUP>TRUE<", "<SHOW_RATE_ME_POPUP>FALSE<"));
        PlatformPluginManager.SetNewStartConfigForTest(true, "file://" + config);
        PluginManager.StartPluginManager();
        Assert.True(Engine.RunUntil(() => PluginManager.IsPluginManagerReady, 5f));

        // The manager is not in review, so the refusal comes from the flag alone.
        Assert.False(PluginManager.IsInReview());
        Assert.False(rateMe.CanShow());
    }

    [Fact]
    public void TextsComeFromTheLanguageFileAndAMissingOneShowsItsKey()
    {
        Assert.Equal("Epic", CosmeticItem.RarityName(CosmeticItem.Rarity.Rare));
        Assert.Equal("Wild West", new LevelInfo { levelName = "WildWest" }.levelNameTranslated);
        Assert.Equal("Beach Ball", new CosmeticItem { itemName = "Beach Ball" }.ItemName);
        // The translator has no text for this key, yet ItemName returns the key itself.
        Assert.Equal(string.Empty, Translator.GetString("Beach Ball"));
        Assert.Equal("1,234,567", Utils.CommaSeperated(1234567));
    }

    [Fact]
    public void OnATallScreenTheStretchedPanelsReachPastTheEdges()
    {
        // The screen size is set before the components are made, and finally puts back 1080 by
        // 1920 for later tests.
        Screen.width = 1125; Screen.height = 2436;
        try
        {
            Make<SafeAreaController>("SafeArea");
            var panel = Make<StretchForIphoneX>("Panel");
            Engine.Frame();
            // On the tall screen the panel's bottom offset reaches 134 below the edge; on 1080 by
            // 1920 it stays at zero.
            Assert.Equal(new Vector2(0, -134), panel.GetComponent<RectTransform>().offsetMin);

            Screen.width = 1080; Screen.height = 1920;
            var plain = Make<StretchForIphoneX>("PlainPanel");
            Engine.Frame();
            Assert.Equal(Vector2.zero, plain.GetComponent<RectTransform>().offsetMin);
        }
        finally { Screen.width = 1080; Screen.height = 1920; }
    }
}
