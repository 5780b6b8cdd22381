using System;
using System.IO;
using UnityEngine;
using Xunit;

public class WorldTests
{
    // paths inside the building window, as show prints them; clicks put the window's name before them
    const string W = "BuildingWindow/";
    const string Content = "Root/Scroll View/Content/";
    const string Lock = W + Content + "BuildingItem/InfoBG/BuildInfoItem/lock/Img_LockBG";
    // the first building, once unlocked, sits under the locked placeholder of the next one
    const string Cave = Content + "BuildingItem[1]";
    const string CaveInfo = Cave + "/InfoBG/BuildInfoItem/InfoBg/";

    static string Fish()
    {
        return PlayerInfoManager.Instance.PlayerInfo.population.ToScientificString();
    }

    static void EnterBuildings(GameHarness game)
    {
        game.Login();
        game.WaitUntil(() => game.Show().Contains("lock/Img_LockBG/txt_LockName"));
    }

    static GameHarness LoginWithCave(Action<string> overlay = null)
    {
        var game = GameHarness.Boot(new GameServer(), overlay);
        EnterBuildings(game);
        game.Click(Lock);
        game.Wait(0.5f);
        return game;
    }


    // the tutorial's step that lets cats come by themselves: started as the first guide's last step does, passed by the tap it asks for
    static void PassSolicitACatGuide(GameHarness game)
    {
        GuideSyetem.Instance.AddTriggerGuideByStartKey("SolicitACat");
        game.WaitUntil(() => game.Show().Contains("GuideWindow"));
        game.Click(W + "Root/Button_CreateCat");
        game.WaitUntil(() => GuideSyetem.Instance.IsPassGuideByStartKey("SolicitACat"));
    }

    static int Count(string show, string part)
    {
        return show.Split(part).Length - 1;
    }

    [Fact]
    public void C1_BuildingsUnlockAndUpgradeWithTimedConstruction()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            EnterBuildings(game);
            Assert.Contains("lock/Img_LockBG/txt_LockName text=\"Cave\"", game.Show());
            Assert.Contains("lock/Img_LockBG/txt_LockCost text=\"150\"", game.Show());
            game.Click(Lock);
            game.Wait(0.5f);
            Assert.Equal("450", Fish());
            Assert.Contains(CaveInfo + "txt_Num text=\"Lv.1\"", game.Show());
            Assert.Contains(CaveInfo + "txt_Speed text=\"+5\"", game.Show());
            Assert.Contains(CaveInfo + "Btn_Build/txt_Cost text=\"225\"", game.Show());
            Assert.Contains("lock/Img_LockBG/txt_LockName text=\"Campfire\"", game.Show());

            game.Click(W + CaveInfo + "Btn_Build");
            Assert.Equal("225", Fish());
            game.Wait(1.5f);
            Assert.Contains("Image_Plate/buildingState/Text_BuildingTime text=\"00:00:", game.Show());
            game.Click(W + Cave + "/InfoBG/BuildInfoItem/Building/Image_Plate");
            Assert.Contains("Root/Txt_Level text=\"Lv.2\"", game.Show());
            game.Click("CreateBuildingTimeWindow/Root/Btn_SpeedUpAD");
            game.WaitUntil(() => !game.Show().Contains("CreateBuildingTimeWindow"));
            Assert.Contains("Image_Plate/buildingFinishedState", game.Show());
            Assert.Contains(CaveInfo + "txt_Num text=\"Lv.1\"", game.Show());

            game.Click(W + Cave + "/InfoBG/BuildInfoItem/Building/Image_Plate");
            Assert.Contains(CaveInfo + "txt_Num text=\"Lv.2\"", game.Show());
            Assert.Contains(CaveInfo + "txt_Speed text=\"+10\"", game.Show());
            Assert.Contains("BuildingGraph_Cave/Level2", game.Show());
            Assert.Equal(2, PlayerInfoManager.Instance.PlayerInfo.civilizationPoint);
            Assert.Null(PlayerInfoManager.Instance.PlayerInfo.buildingInfos[0].BuildingProgress);
        }
    }

    [Fact]
    public void C1_DescriptionDiamondInfoPanelAndBuildTimeMultiplier()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave())
        {
            game.Click(W + CaveInfo + "Btn_Info");
            Assert.Contains(CaveInfo + "Img_Dec/Txt_Dec text=\"　　A dry cave keeps the first cats safe from the rain.\"", game.Show());
            game.Click(W + CaveInfo + "Button_RewardDiamod");
            Assert.DoesNotContain(CaveInfo + "Button_RewardDiamod", game.Show());
            Assert.DoesNotContain(CaveInfo + "Img_Dec", game.Show());
            Assert.Contains("Cave", PlayerInfoManager.Instance.PlayerInfo.rewardByReadBuildingDescription);

            game.Click(W + CaveInfo + "Btn_Hide");
            game.Wait(0.5f);
            Assert.Equal(-138.47f, UIManager.GetUI<BuildingWindow>().buildingItems[0].transform.Find("InfoBG/BuildInfoItem/InfoBg").GetComponent<RectTransform>().anchoredPosition.x, 1);

            game.Click(W + "Root/Btn_BuildTime");
            Assert.Contains("txt_buildTime text=\"X10\"", game.Show());
            game.Click(W + "Root/Btn_BuildTime");
            Assert.Contains("txt_buildTime text=\"X50\"", game.Show());
            Assert.Equal(50, SettingInfoManager.Instance.SettingInfo.BuildTime);
        }
    }

    [Fact]
    public void C2_EighthTapCreatesACatAndTheAdCalls15()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave())
        {
            for (int i = 0; i < 7; i++)
            {
                game.Click(W + "Root/Button_CreateCat");
                game.Wait(0.3f);
            }
            Assert.Contains("CreateCat_Slider slider=0.875", game.Show());
            Assert.DoesNotContain("/Cats/Cat_", game.Show());
            game.Click(W + "Root/Button_CreateCat");
            game.Wait(0.3f);
            Assert.Contains("CreateCat_Slider slider=0\n", game.Show());
            Assert.Contains(Cave + "/Cats/Cat_", game.Show());

            // a tapped cat looks up and mews
            var cat = UIManager.GetUI<BuildingWindow>().buildingItems[0].CatCtonroller.GetCatsControllerListCopy()[0].View;
            game.Wait(1f);
            game.Click(W + Cave + "/Cats/" + cat.name);
            Assert.Equal("interact_0", cat.unityArmatureComponent.animation.lastAnimationName);

            PassSolicitACatGuide(game);
            game.Click(W + "Root/Button_CreateCatAD");
            Assert.Contains("Root/Txt_Content text=\"Watch an ad to call 15 cats at once?\"", game.Show());
            game.Click("CommonDialogWindow/Root/Btn_1");
            game.WaitUntil(() => CatPeopleManager.Instance.BreakOutCount == 15);
            game.Wait(1f);
            Assert.Contains("Button_CreateCat/Effect_Acceleration_button ", game.Show());
            game.Wait(60f);
            Assert.Equal(0, CatPeopleManager.Instance.BreakOutCount);
            Assert.DoesNotContain("Effect_Acceleration_button", game.Show());
        }
    }

    [Fact]
    public void C3_GreatCatUnlockedByResearchComesAndGivesItsAwardOncePerWalk()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave())
        {
            PassSolicitACatGuide(game);
            PlayerInfoManager.Instance.ChangePopulation(new BigNumber(5000));
            // research: the wheel at level 2 brings the sage cat, whose taps give civilization points
            var wheel = DevelopTreeManager2.GetDevelopTreeItemLevelUpData(DevelopTreeManager2.GetRecordKey(DevelopTreeType.Science, "Wheel"), out _);
            DevelopTreeManager2.LevelUp(wheel);
            DevelopTreeManager2.LevelUp(wheel);
            Assert.True(Player.giantCatLogicInfo.UnlockedCatPeople.ContainsKey("4"));
            game.WaitUntil(() => game.Show().Contains("/Cats/GreatnessCats_4(Clone)/GreatCatShowInfo/Image_Tip/Node_IconMutex/Image_EffectCivillzation"), 60);
            Assert.Equal(1, CatPeopleManager.Instance.GetApearTimes("4"));

            int points = PlayerInfoManager.Instance.PlayerInfo.civilizationPoint;
            game.Click(W + Cave + "/Cats/GreatnessCats_4(Clone)");
            Assert.Equal(points + 3, PlayerInfoManager.Instance.PlayerInfo.civilizationPoint);
            Assert.Contains("GreatnessCats_4(Clone)/GreatCatShowInfo/Image_Tip/Image_EffectChecked", game.Show());
            game.Click(W + Cave + "/Cats/GreatnessCats_4(Clone)");
            Assert.Equal(points + 3, PlayerInfoManager.Instance.PlayerInfo.civilizationPoint);
        }
    }

    [Fact]
    public void C3_DailyStoryRequestsAreAnsweredAndRewardedTheNextDayInTheMissionWindow()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        Account account = server.AddAccount("cat", "pw");
        // a save in which cat 1 answered its first request earlier and cat 2 has none yet
        var cats = new GiantCatLogicInfo();
        cats.UnlockedCatPeople["1"] = 0;
        cats.UnlockedCatPeople["2"] = 0;
        cats.CurrentRequestData["1"] = new GiantCatRequestData() { requestKey = "GiantCat_1_1", requestTime = DateTime.Now.AddDays(-1), selectOption = 1 };
        string file = JsonUtils.ToJson(new System.Collections.Generic.Dictionary<string, GiantCatLogicInfo>() { { "0", cats } });
        account.saves["GiantCatLogicInfo"] = Convert.ToBase64String(ZipUtils.CompressBytes(System.Text.Encoding.UTF8.GetBytes(file))) + "$";
        account.saveVersion = 5;
        using (var game = GameHarness.Boot(server))
        {
            game.Login("cat", "pw");
            game.WaitUntil(() => game.Show().Contains("lock/Img_LockBG/txt_LockName"));
            game.Click(Lock);
            // the answer came yesterday: today, after 05:00, it can be rewarded
            Player.giantCatLogicInfo.CurrentRequestData["1"].requestTime = Player.GetNowRealTime().AddHours(-29);
            PassSolicitACatGuide(game);

            game.WaitUntil(() => game.Show().Contains("/Cats/GreatnessCats_1(Clone)"), 60);
            Assert.Contains("GreatnessCats_1(Clone)/GreatCatShowInfo/Image_Tip/Node_IconMutex/Image_Reply", game.Show());
            game.Click(W + Cave + "/Cats/GreatnessCats_1(Clone)");
            game.WaitUntil(() => game.Show().Contains("Image_TalkBG"));
            Assert.Contains("Text_content text=\"Thank you for the fish! Here is a gift in return.\"", game.Show());
            Assert.Contains("Text_RewardValue text=\"+500\"", game.Show());
            // the tutorial explains requests the first time the window opens
            game.WaitUntil(() => game.Show().Contains("Great cats ask for help."));
            game.Click("GuideWindow/Mask");
            string fish = Fish();
            game.Click("MissionWindow/Root/Image_BG/OK_State/Reward_State/Button_GetReward");
            Assert.Equal((new BigNumber(fish) + 500).ToScientificString(), Fish());
            Assert.Equal("GiantCat_1_1", Player.giantCatLogicInfo.CompleteRequestData["1"]);
            Assert.Equal(1, Player.giantCatLogicInfo.UnlockedCatPeople["1"]);

            // cat 2 comes next with its first request: the chosen answer is kept for tomorrow
            game.WaitUntil(() => game.Show().Contains("/Cats/GreatnessCats_2(Clone)"), 60);
            game.Click(W + Cave + "/Cats/GreatnessCats_2(Clone)");
            game.WaitUntil(() => game.Show().Contains("Image_TalkBG"));
            Assert.Contains("Text_content text=\"I need help with something. Will you help me?\"", game.Show());
            game.Click("MissionWindow/Root/Image_BG/OK_State/Request_State/Button_Option2");
            Assert.Equal("GiantCat_2_1", Player.giantCatLogicInfo.CurrentRequestData["2"].requestKey);
            Assert.Equal(2, Player.giantCatLogicInfo.CurrentRequestData["2"].selectOption);
            Assert.Contains("GreatnessCats_2(Clone)/GreatCatShowInfo/Image_Tip/Node_IconMutex/Image_Request-NeedReply", game.Show());
        }
    }
}
