// Redeem codes as a person enters them on RedeemCodePanel: PMRewardForCode asks the redeem-code server
// stand-in (stubs/RedeemCodeServer/codes.json) at the config's PM_REDEEM_CODE_URL.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RedeemCodeTests : EngineTest
{
    static RedeemCodePanel OpenPanel()
    {
        RedeemCodeServer.Start();
        Player.Start();
        Assert.True(Engine.RunUntil(() => BoardManager.Instance != null && BoardManager.Instance.currentBoard == BoardManager.Board.levelSelect
            && PluginManager.IsPluginManagerReady, 60));
        var panel = (RedeemCodePanel)SceneKit.Placed[typeof(RedeemCodePanel)];
        panel.Show();
        Engine.RunFrames(1);
        return panel;
    }

    static T Field<T>(RedeemCodePanel panel, string name) =>
        (T)typeof(RedeemCodePanel).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);

    static string Redeem(RedeemCodePanel panel, string code)
    {
        Field<InputField>(panel, "inputField").text = code;
        panel.OkButtonClicked();
        Engine.RunFrames(2);
        return Field<Text>(panel, "infoMessage").text;
    }

    [Fact]
    public void ACodeGivesItsProfileOnceAndIsRefusedTheSecondTime()
    {
        var panel = OpenPanel();
        int diamonds = DiamondsManager.Instance.Diamonds;

        Assert.Equal(Translator.GetString("redeemSuccess"), Redeem(panel, "TRANSFER-1001"));
        Assert.Equal(diamonds + 250, DiamondsManager.Instance.Diamonds);
        Assert.Equal(84, GameDataManager.Instance.GetLevelProgress(2));

        Assert.Equal(Translator.GetString("redeemAlreadyRead"), Redeem(panel, "TRANSFER-1001"));
        Assert.Equal(diamonds + 250, DiamondsManager.Instance.Diamonds);
    }

    [Fact]
    public void AnUnknownCodeIsRefused()
    {
        Assert.Equal(Translator.GetString("redeemInvalidCode"), Redeem(OpenPanel(), "NO-SUCH-CODE"));
    }
}
