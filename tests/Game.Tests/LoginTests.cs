using UnityEngine;
using Xunit;

public class LoginTests
{
    [Fact]
    public void A4A5_AccountLoginMakesTheAccountPassesTheSaveCheckAndEntersTheGame()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            game.Login("cat", "pw");
            Assert.Equal("pw", game.Server.Accounts["cat"].password);
            Assert.Equal(game.Server.Accounts["cat"].userData.ID, Player.user.userID);
            Assert.True(LocalRecordController.isCheckEnd);
        }
    }

    [Fact]
    public void TableTypesConvertTableTextToValuesAndBack()
    {
        if (Sandbox.Isolate()) return;
        TableTypeSupportController types = TableTypeSupportController.Instance;
        Assert.Equal(typeof(int), types.GetTableType(new TableTypeData("int", "Base", "")));
        Assert.Equal(true, types.TableStringData2Value(typeof(bool), "true"));
        Assert.Equal(1.5f, types.TableStringData2Value(typeof(float), "1.5"));
        Assert.Equal("cat", types.TableStringData2Value(typeof(string), "cat"));
        Assert.Equal(new Vector3(1f, 2.5f, 0f), types.TableStringData2Value(typeof(Vector3), "(1,2.5,0)"));
        Assert.Equal(0, types.TableStringData2Value(typeof(int), ""));

        Assert.Equal(typeof(int[]), types.GetTableType(types.GetTypeData(typeof(int[]), "")));
        Assert.Equal(new[] { 1, 2, 3 }, (int[])types.TableStringData2Value(typeof(int[]), "1|2|3"));
        Assert.Equal("1|2|3", types.ObjectValue2TableString(new[] { 1, 2, 3 }));

        Assert.Equal(typeof(LoginPlatform), types.GetTableType(types.GetTypeData(typeof(LoginPlatform), "")));
        Assert.Equal(LoginPlatform.WeChat, types.TableStringData2Value(typeof(LoginPlatform), "WeChat"));
        Assert.Equal("WeChat", types.ObjectValue2TableString(LoginPlatform.WeChat));

        Assert.Null(types.GetTableType(new TableTypeData("decimal", "base", "")));
    }
}
