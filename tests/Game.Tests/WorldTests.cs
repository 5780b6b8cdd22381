using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of the building screen, driven by taps on paths as show prints them.
/// </summary>
public class WorldTests
{
    // paths inside the building window, as show prints them; clicks put the window's name before them
    const string W = "BuildingWindow/";
    const string Content = "Root/Scroll View/Content/";
    /// <summary>
    /// Lock already has W in front and is used for clicks as it stands; Content and Cave are show
    /// paths and get W only when clicked.
    /// </summary>
    const string Lock = W + Content + "BuildingItem/InfoBG/BuildInfoItem/lock/Img_LockBG";
    // the first building, once unlocked, sits under the locked placeholder of the next one
    const string Cave = Content + "BuildingItem[1]";
    const string CaveInfo = Cave + "/InfoBG/BuildInfoItem/InfoBg/";

    static string Fish()
    {
        // Population as scientific text, so it can be compared with literals such as "450".
        return PlayerInfoManager.Instance.PlayerInfo.population.ToScientificString();
    }

    static void EnterBuildings(GameHarness game)
    {
        game.Login();
        // The lock's name text is the sign that the building list is ready for taps.
        game.WaitUntil(() => game.Show().Contains("lock/Img_LockBG/txt_LockName"));
        SkipGuides(game);
    }

    static GameHarness LoginWithCave(Action<string> overlay = null)
    {
        var game = GameHarness.Boot(new GameServer(), overlay);
        EnterBuildings(game);
        // Unlocking the cave costs 150: the fish go from 600 to 450.
        game.Click(Lock);
        game.Wait(0.5f);
        return game;
    }

    // a floater, thief or great cat in sight starts its guide, which holds other taps: the guides are
    // skipped first (which also passes "SolicitACat", after which cats come by themselves)
    static void SkipGuides(GameHarness game)
    {
        GuideSyetem.Instance.AddTriggerGuideByStartKey("SolicitACat");
        game.WaitUntil(() => game.Show().Contains("GuideWindow"));
        game.Click("GuideWindow/Btn_Skip");
        // Waiting for the pass makes sure no guide window is left holding taps.
        game.WaitUntil(() => GuideSyetem.Instance.IsPassGuideByStartKey("SolicitACat"));
    }

    // the tutorial step after which cats come by themselves: started as the first guide's
    // last step starts it, passed by the tap it asks for
    static void PassSolicitACatGuide(GameHarness game)
    {
        GuideSyetem.Instance.AddTriggerGuideByStartKey("SolicitACat");
        game.WaitUntil(() => game.Show().Contains("GuideWindow"));
        game.Click(W + "Root/Button_CreateCat");
        game.WaitUntil(() => GuideSyetem.Instance.IsPassGuideByStartKey("SolicitACat"));
    }

    // no floaters and no thieves, whose guides would come at random moments
    static void QuietWorld(string dir)
    {
        string[] rows = GameData("FlotageData.txt").Split('\n');
        // Row 0 is the header. Rows with fewer than seven cells, such as a trailing empty line,
        // are kept as they are.
        for (int i = 1; i < rows.Length; i++)
        {
            string[] cells = rows[i].Split('\t');
            if (cells.Length < 7) continue;
            // both frequencies at 0 keep a floater out of the lists
            cells[5] = cells[6] = "0";
            rows[i] = string.Join("\t", cells);
        }
        // The edited table goes into the overlay; the source file under Assets is only read.
        File.WriteAllText(Path.Combine(dir, "Data", "FlotageData.txt"), string.Join("\n", rows));
        // The table keeps one thief row whose earliest and latest times are both 100000, so no
        // thief comes during a test.
        File.WriteAllText(Path.Combine(dir, "Data", "CrisisData.txt"), "key\tPerfabName\tMinTime\tMaxTime\tMinEra\tMaxEra\nThiefRat\tThiefRat\t100000\t100000\tAncient\tSpace\n");
    }

    static string GameData(string table)
    {
        var dir = new DirectoryInfo(Directory.GetCurrentDirectory());
        while (!Directory.Exists(Path.Combine(dir.FullName, "Assets", "Resources"))) dir = dir.Parent;
        return File.ReadAllText(Path.Combine(dir.FullName, "Assets", "Resources", "Data", table));
    }

    // the path of a building's item in the list (show and click count same-named active siblings)
    static string ItemOf(string key)
    {
        Transform item = UIManager.GetUI<BuildingWindow>().buildingItems.Find(b => b.buildingInfo.Key == key).transform;
        int n = 0;
        foreach (Transform other in item.parent)
        {
            if (other == item) break;
            if (other.name == item.name && other.gameObject.activeSelf) n++;
        }
        // For example, the third active "BuildingItem" sibling gives "BuildingItem[2]", while the
        // first gives the bare name. Inactive siblings are not counted.
        return Content + item.name + (n > 0 ? "[" + n + "]" : "") + "/InfoBG/BuildInfoItem/";
    }

    [Fact]
    public void BuildingsUnlockAndUpgradeWithTimedConstruction()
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
            // At level 1 the cave gives +5 and its next level costs 225; after paying, 450 − 225
            // leaves 225.
            Assert.Contains(CaveInfo + "Btn_Build/txt_Cost text=\"225\"", game.Show());
            Assert.Contains("lock/Img_LockBG/txt_LockName text=\"Campfire\"", game.Show());

            game.Click(W + CaveInfo + "Btn_Build");
            Assert.Equal("225", Fish());
            game.Wait(1.5f);
            // The construction timer starts with "00:00:", so this level takes under a minute.
            Assert.Contains("Image_Plate/buildingState/Text_BuildingTime text=\"00:00:", game.Show());
            // Tapping the plate while it is under construction opens the time window, which shows
            // the level being built.
            game.Click(W + Cave + "/InfoBG/BuildInfoItem/Building/Image_Plate");
            Assert.Contains("Root/Txt_Level text=\"Lv.2\"", game.Show());
            game.Click("CreateBuildingTimeWindow/Root/Btn_SpeedUpAD");
            // The ad button finishes the construction, and the window closes by itself.
            game.WaitUntil(() => !game.Show().Contains("CreateBuildingTimeWindow"));
            Assert.Contains("Image_Plate/buildingFinishedState", game.Show());
            // The level does not change until the finished plate is tapped.
            Assert.Contains(CaveInfo + "txt_Num text=\"Lv.1\"", game.Show());

            game.Click(W + Cave + "/InfoBG/BuildInfoItem/Building/Image_Plate");
            Assert.Contains(CaveInfo + "txt_Num text=\"Lv.2\"", game.Show());
            Assert.Contains(CaveInfo + "txt_Speed text=\"+10\"", game.Show());
            Assert.Contains("BuildingGraph_Cave/Level2", game.Show());
            Assert.Equal(2, PlayerInfoManager.Instance.PlayerInfo.civilizationPoint);
            // Once it is collected, the building keeps no construction progress.
            Assert.Null(PlayerInfoManager.Instance.PlayerInfo.buildingInfos[0].BuildingProgress);
        }
    }

    [Fact]
    public void DescriptionDiamondInfoPanelAndBuildTimeMultiplier()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave())
        {
            game.Click(W + CaveInfo + "Btn_Info");
            // The full-width spaces at the start belong to the description text.
            Assert.Contains(CaveInfo + "Img_Dec/Txt_Dec text=\"　　A dry cave keeps the first cats safe from the rain.\"", game.Show());
            game.Click(W + CaveInfo + "Button_RewardDiamod");
            Assert.DoesNotContain(CaveInfo + "Button_RewardDiamod", game.Show());
            Assert.DoesNotContain(CaveInfo + "Img_Dec", game.Show());
            // The claimed key is stored, so the same description cannot be rewarded twice.
            Assert.Contains("Cave", PlayerInfoManager.Instance.PlayerInfo.rewardByReadBuildingDescription);
            game.WaitUntil(() => game.Show().Contains("Btn_Diamond/txt_Diamond text=\"1\""));

            game.Click(W + CaveInfo + "Btn_Hide");
            game.Wait(0.5f);
            Assert.Equal(-138.47f, UIManager.GetUI<BuildingWindow>().buildingItems[0].transform.Find("InfoBG/BuildInfoItem/InfoBg").GetComponent<RectTransform>().anchoredPosition.x, 1);

            game.Click(W + "Root/Btn_BuildTime");
            // Each tap moves the multiplier one step, first to X10 and then to X50, and the value
            // is stored in SettingInfo.BuildTime.
            Assert.Contains("txt_buildTime text=\"X10\"", game.Show());
            game.Click(W + "Root/Btn_BuildTime");
            Assert.Contains("txt_buildTime text=\"X50\"", game.Show());
            Assert.Equal(50, SettingInfoManager.Instance.SettingInfo.BuildTime);
        }
    }

    [Fact]
    public void EighthTapCreatesACatAndTheAdCalls15()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave())
        {
            for (int i = 0; i < 7; i++)
            {
                game.Click(W + "Root/Button_CreateCat");
                game.Wait(0.3f);
            }
            // Seven of the eight taps a cat needs fill 7/8 = 0.875 of the slider.
            Assert.Contains("CreateCat_Slider slider=0.875", game.Show());
            Assert.DoesNotContain("/Cats/Cat_", game.Show());
            game.Click(W + "Root/Button_CreateCat");
            game.Wait(0.3f);
            // The "\n" makes the match exact: the slider is back at 0, not at a value that merely
            // starts with 0.
            Assert.Contains("CreateCat_Slider slider=0\n", game.Show());
            Assert.Contains(Cave + "/Cats/Cat_", game.Show());

            // a tapped cat looks up and mews
            var cat = UIManager.GetUI<BuildingWindow>().buildingItems[0].CatCtonroller.GetCatsControllerListCopy()[0].View;
            game.Wait(1f);
            game.Click(W + Cave + "/Cats/" + cat.name);
            Assert.Equal("interact_0", cat.unityArmatureComponent.animation.lastAnimationName);

            game.Click(W + "Root/Button_CreateCatAD");
            Assert.Contains("Root/Txt_Content text=\"Watch an ad to call 15 cats at once?\"", game.Show());
            game.Click("CommonDialogWindow/Root/Btn_1");
            // Watching the ad sets BreakOutCount to 15, and it is back to 0 within the 60 seconds
            // waited below.
            game.WaitUntil(() => CatPeopleManager.Instance.BreakOutCount == 15);
            game.Wait(1f);
            // The trailing space matches this node name exactly and not a longer one.
            Assert.Contains("Button_CreateCat/Effect_Acceleration_button ", game.Show());
            game.Wait(60f);
            Assert.Equal(0, CatPeopleManager.Instance.BreakOutCount);
            Assert.DoesNotContain("Effect_Acceleration_button", game.Show());
        }
    }

    [Fact]
    public void GreatCatUnlockedByResearchComesAndGivesItsAwardOncePerWalk()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave())
        {
            // 5000 fish pay for the two research levels below.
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
            // A tap on this cat gives 3 points; the second tap in the same walk gives nothing
            // more.
            Assert.Equal(points + 3, PlayerInfoManager.Instance.PlayerInfo.civilizationPoint);
            Assert.Contains("GreatnessCats_4(Clone)/GreatCatShowInfo/Image_Tip/Image_EffectChecked", game.Show());
            game.Click(W + Cave + "/Cats/GreatnessCats_4(Clone)");
            Assert.Equal(points + 3, PlayerInfoManager.Instance.PlayerInfo.civilizationPoint);
        }
    }

    [Fact]
    public void DailyStoryRequestsAreAnsweredAndRewardedTheNextDayInTheMissionWindow()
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
        // A save entry is the JSON map keyed "0", as UTF-8, compressed, in base64, with "$"
        // appended.
        account.saves["GiantCatLogicInfo"] = Convert.ToBase64String(ZipUtils.CompressBytes(System.Text.Encoding.UTF8.GetBytes(file))) + "$";
        account.saveVersion = 5;
        using (var game = GameHarness.Boot(server, QuietWorld))
        {
            game.Login("cat", "pw");
            game.WaitUntil(() => game.Show().Contains("lock/Img_LockBG/txt_LockName"));
            game.Click(Lock);
            // the answer came yesterday: today, after 05:00, it can be rewarded
            Player.giantCatLogicInfo.CurrentRequestData["1"].requestTime = Player.GetNowRealTime().AddHours(-29);
            PassSolicitACatGuide(game);

            // in sight, the cat with the answer is shown by its guide, which takes the tap on it
            game.WaitUntil(() => game.Show().Contains("The great cat is back with an answer. Tap it."), 60);
            Assert.Contains("GreatnessCats_1(Clone)/GreatCatShowInfo/Image_Tip/Node_IconMutex/Image_Reply", game.Show());
            game.Click(W + Cave + "/Cats/GreatnessCats_1(Clone)");
            game.WaitUntil(() => game.Show().Contains("Image_TalkBG"));
            Assert.Contains("Text_content text=\"Thank you for the fish! Here is a gift in return.\"", game.Show());
            Assert.Contains("Text_RewardValue text=\"+500\"", game.Show());
            // the tutorial explains requests the first time the window opens; the rest are skipped
            // here, so that no guide of the great cats walking by holds the taps below
            game.WaitUntil(() => game.Show().Contains("Great cats ask for help."));
            game.Click("GuideWindow/Btn_Skip");
            Assert.True(GuideSyetem.Instance.IsPassGuideByStartKey("HistoricalFigures_Request"));
            string fish = Fish();
            game.Click("MissionWindow/Root/Image_BG/OK_State/Reward_State/Button_GetReward");
            // The reward adds exactly the +500 shown.
            Assert.Equal((new BigNumber(fish) + 500).ToScientificString(), Fish());
            Assert.Equal("GiantCat_1_1", Player.giantCatLogicInfo.CompleteRequestData["1"]);
            // Completing the request raises this cat's value in UnlockedCatPeople from 0 to 1.
            Assert.Equal(1, Player.giantCatLogicInfo.UnlockedCatPeople["1"]);

            // cat 2 comes next with its first request: the chosen answer is kept for tomorrow
            game.WaitUntil(() => game.Show().Contains("/Cats/GreatnessCats_2(Clone)"), 60);
            game.Click(W + Cave + "/Cats/GreatnessCats_2(Clone)");
            game.WaitUntil(() => game.Show().Contains("Image_TalkBG"));
            Assert.Contains("Text_content text=\"I need help with something. Will you help me?\"", game.Show());
            game.Click("MissionWindow/Root/Image_BG/OK_State/Request_State/Button_Option2");
            Assert.Equal("GiantCat_2_1", Player.giantCatLogicInfo.CurrentRequestData["2"].requestKey);
            // The option tapped is stored as selectOption 2.
            Assert.Equal(2, Player.giantCatLogicInfo.CurrentRequestData["2"].selectOption);
            Assert.Contains("GreatnessCats_2(Clone)/GreatCatShowInfo/Image_Tip/Node_IconMutex/Image_Request-NeedReply", game.Show());
        }
    }

    [Fact]
    public void FloatersComeByTheirDataAndATapGivesTheirOutput()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave())
        {
            const string Bird = Cave + "/SkyItem/FlotageRoot_Sky/FlotageItem_pterosaur/Btn_Click";
            game.WaitUntil(() => game.Show().Contains(Bird), 60);
            BigNumber fish = PlayerInfoManager.Instance.PlayerInfo.population;
            game.Click(W + Bird);
            Assert.True(PlayerInfoManager.Instance.PlayerInfo.population > fish);
            game.Wait(1f);
            Assert.DoesNotContain(Bird, game.Show());

            // the near layer brings the rainbow by day (cheaper building) and meteors by night (more output), for their duration
            bool day = BuildingItem.CanShowFlortageByTime(ShowTimeEnum.OnlyDay);
            string near = Cave + "/FlotageRoot_Close/FlotageItem_" + (day ? "rainbow" : "meteorShower");
            game.WaitUntil(() => game.Show().Contains(near), 60);
            Assert.DoesNotContain(Cave + "/FlotageRoot_Close/FlotageItem_" + (day ? "meteorShower" : "rainbow"), game.Show());
            if (day)
            {
                Assert.Equal(0.8f, BuildingInfoManager.Instance.GetFlotageEffect_Cost("Cave"), 3);
                // The rainbow's factor of 0.8 turns the cost of 225 into 180.
                Assert.Contains(CaveInfo + "Btn_Build/txt_Cost text=\"180\"", game.Show());
            }
            else
            {
                Assert.True(BuildingInfoManager.Instance.GetFlotageEffect_OutPut("Cave") >= 1.2f);
            }
            game.Wait(21f);
            // After 21 seconds the floater is gone and the cost factor is back to 1.
            Assert.DoesNotContain(near, game.Show());
            Assert.Equal(1f, BuildingInfoManager.Instance.GetFlotageEffect_Cost("Cave"), 3);
        }
    }

    [Fact]
    public void FishDroppedByCatsAndOtherDropsArePickedUpByATap()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave())
        {
            // Eight taps make one cat, which will later drop fish.
            for (int i = 0; i < 8; i++)
            {
                game.Click(W + "Root/Button_CreateCat");
                game.Wait(0.3f);
            }
            game.WaitUntil(() => game.Show().Contains(Cave + "/InfoBG/BuildingFishItem "), 60);
            BigNumber fish = PlayerInfoManager.Instance.PlayerInfo.population;
            game.Click(W + Cave + "/InfoBG/BuildingFishItem");
            // Picking up the fish adds exactly catDropFish.
            Assert.Equal(fish + PlayerInfoManager.Instance.PlayerInfo.catDropFish, PlayerInfoManager.Instance.PlayerInfo.population);
            Assert.DoesNotContain(Cave + "/InfoBG/BuildingFishItem", game.Show());

            int points = PlayerInfoManager.Instance.PlayerInfo.civilizationPoint;
            // Four points are dropped directly, so the pickup below must add exactly 4.
            UIManager.GetUI<BuildingWindow>().buildingItems[0].DropItemsController.DropCivillzation(4, Vector3.zero, new Vector3(100, 0));
            game.Wait(1f);
            game.Click(W + Cave + "/InfoBG/BuildingCivillzationPointItem/Image");
            Assert.Equal(points + 4, PlayerInfoManager.Instance.PlayerInfo.civilizationPoint);
            Assert.DoesNotContain("BuildingCivillzationPointItem", game.Show());
        }
    }

    // thieves come every 5 to 6 seconds here
    static void QuickThieves(string dir)
    {
        // A single thief row with an earliest time of 5 and a latest time of 6.
        File.WriteAllText(Path.Combine(dir, "Data", "CrisisData.txt"), "key\tPerfabName\tMinTime\tMaxTime\tMinEra\tMaxEra\nThiefRat\tThiefRat\t5\t6\tAncient\tSpace\n");
    }

    [Fact]
    public void AThiefIsExpelledByEightTaps()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave(QuickThieves))
        {
            int dead = 0;
            GlobalEvent.AddTypeEvent<ThiefDeadEvent>((e, args) => dead++);
            const string Rat = Cave + "/Cats/ThiefRat(Clone)";
            game.WaitUntil(() => game.Show().Contains(Rat + "/Body"), 60);
            game.Click(W + Rat);
            // Each tap takes 1/8 of the thief's health: 0.875 after one tap, 0.125 after seven,
            // and the eighth expels it.
            Assert.Contains(Rat + "/HP slider=0.875", game.Show());
            for (int i = 0; i < 6; i++)
            {
                game.Click(W + Rat);
            }
            Assert.Contains(Rat + "/HP slider=0.125", game.Show());
            Assert.Equal(0, dead);
            game.Click(W + Rat);
            Assert.Equal(1, dead);
        }
    }

    [Fact]
    public void SkillsAreUnlockedAndLevelledAndWorkInIntervals()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave())
        {
            const string Panel = W + "Root/SkillPanelRoot/BuldingWindowSkillPanel/";
            game.Click(Panel + "Btn_SkillPanel");
            Assert.Contains("SkillPanelGrids/BuldingWindowSkillItem[1]/Txt_Name text=\"Fish rain\"", game.Show());
            Assert.Contains("SkillPanelGrids/BuldingWindowSkillItem[1]/Txt_Level text=\"Locked\"", game.Show());
            game.Click(Panel + "SkillPanelList/SkillPanelGrids/BuldingWindowSkillItem[1]/Btn_Skill");
            Assert.Contains("Root/Txt_SkillState text=\"Locked\"", game.Show());
            // Unlocking the skill costs 500, more than the fish held at this point.
            Assert.Contains("Btn_LvUp/Txt_BtnPrice text=\"500\"", game.Show());

            // short of fish, the button offers the ad for five minutes of output
            game.Click("SkillLevelUpWindow/Root/Node_BtnNormalState/Btn_LvUp");
            Assert.Contains("NotEnoughADWindow", game.Show());
            game.Click("NotEnoughADWindow/Content/Btn_Cancel");
            PlayerInfoManager.Instance.ChangePopulation(new BigNumber(3000));
            BigNumber fish = PlayerInfoManager.Instance.PlayerInfo.population;
            game.Click("SkillLevelUpWindow/Root/Node_BtnNormalState/Btn_LvUp");
            Assert.Equal(fish - 500, PlayerInfoManager.Instance.PlayerInfo.population);
            // a skill off cooldown starts by itself: fish rain drops a fish every 5 seconds
            game.Wait(1f);
            Assert.Contains("RewardWindow\n  Bg image=none\n  Bg/txt_Content text=\"A fish drops every 5 seconds\"", game.Show());
            game.Click("RewardWindow/Bg/Btn_OK");
            Assert.Contains("Root/Txt_SkillState text=\"Active: 00:5", game.Show());
            // Level 2 needs 5 civilization points. The 20 given below cover that, and the wait
            // lets the panel refresh.
            Assert.Contains("Txt_LvupCondition text=\"<Color=#FF6480>Needs 5 civilization points</Color>\"", game.Show());
            game.Wait(5f);
            Assert.Contains(Cave + "/InfoBG/BuildingFishItem", game.Show());

            PlayerInfoManager.Instance.ChangeCivilizationPoint(20);
            game.Wait(0.6f);
            fish = PlayerInfoManager.Instance.PlayerInfo.population;
            game.Click("SkillLevelUpWindow/Root/Node_BtnNormalState/Btn_LvUp");
            // Level 2 costs 2000 fish. The 10000 added below pays for level 3, which is the last
            // level.
            Assert.Equal(fish - 2000, PlayerInfoManager.Instance.PlayerInfo.population);
            Assert.Contains("Root/Node_CurLv/Txt_CurLv text=\"Lv.2\"", game.Show());
            PlayerInfoManager.Instance.ChangePopulation(new BigNumber(10000));
            game.Wait(0.6f);
            game.Click("SkillLevelUpWindow/Root/Node_BtnNormalState/Btn_LvUp");
            Assert.Contains("Root/Node_CurLv/Txt_CurLv text=\"Lv.3\"", game.Show());
            Assert.Contains("Node_BtnMaxLevelState/Text text=\"Max level\"", game.Show());
            Assert.DoesNotContain("Btn_LvUp", game.Show());
            game.Click("SkillLevelUpWindow/Root/Btn_Close");
            // the panel refreshes twice a second
            game.Wait(0.6f);
            Assert.DoesNotContain("SkillLevelUpWindow", game.Show());
            Assert.Contains("SkillPanelGrids/BuldingWindowSkillItem[1]/Txt_Level text=\"Lv.3\"", game.Show());
        }
    }

    [Fact]
    public void BuildingRules_PriceTwoBuildsAtOnceOfflineFinishAndMaxLevel()
    {
        if (Sandbox.Isolate()) return;
        // each level of the cave takes a second of construction
        using (var game = LoginWithCave(dir => File.WriteAllText(Path.Combine(dir, "Data", "BuildData.txt"),
            GameData("BuildData.txt")
            .Replace("0|10|60|120|240", "0|1|1|1|1"))))
        {
            game.Click(Lock);
            // Short by 150 with 450 fish means the next unlock costs 600.
            Assert.Contains("Content/Num text=\"You need 150 more fish.", game.Show());
            Assert.Equal("450", Fish());
            game.Click("NotEnoughADWindow/Content/Btn_Cancel");

            PlayerInfoManager.Instance.ChangePopulation(new BigNumber(10000));
            game.Click(Lock);
            game.Wait(0.5f);
            game.Click(W + ItemOf("Cave") + "InfoBg/Btn_Build");
            game.Click(W + ItemOf("Campfire") + "InfoBg/Btn_Build");
            BigNumber fish = PlayerInfoManager.Instance.PlayerInfo.population;
            game.Click(Lock);
            // Two constructions are the limit; the refused unlock leaves the fish and the number
            // of buildings unchanged.
            Assert.Contains("Text_Hint text=\"Two buildings are already under construction\"", game.Show());
            Assert.Equal(fish, PlayerInfoManager.Instance.PlayerInfo.population);
            Assert.Equal(2, PlayerInfoManager.Instance.PlayerInfo.buildingInfos.Count);

            // the player leaves while the cave is built; back later, it is finished and waits for a tap
            game.Click(W + ItemOf("Cave") + "InfoBg/Btn_Build");
            Assert.True(BuildingInfoManager.Instance.IsBuilding("Cave"));
            Engine.Focus(false);
            // The real 1.2-second sleep outlasts the one-second level while the game is unfocused,
            // so the construction must finish on real time.
            System.Threading.Thread.Sleep(1200);
            game.Wait(1f);
            Engine.Focus(true);
            game.Wait(1.1f);
            Assert.Contains(ItemOf("Cave") + "Building/Image_Plate/buildingFinishedState", game.Show());
            // Three more upgrades after the first take the cave from level 2 to level 5, its
            // maximum.
            for (int level = 2; level < 5; level++)
            {
                game.Click(W + ItemOf("Cave") + "Building/Image_Plate");
                game.Click(W + ItemOf("Cave") + "InfoBg/Btn_Build");
                System.Threading.Thread.Sleep(1100);
                game.WaitUntil(() => game.Show().Contains(ItemOf("Cave") + "Building/Image_Plate/buildingFinishedState"));
            }
            game.Click(W + ItemOf("Cave") + "Building/Image_Plate");
            Assert.Contains(ItemOf("Cave") + "InfoBg/txt_Num text=\"Lv.5 (max)\"", game.Show());
            Assert.DoesNotContain(ItemOf("Cave") + "InfoBg/Btn_Build", game.Show());
            Assert.True(BuildingInfoManager.Instance.IsBuildingMaxLevel("Cave"));
        }
    }

    [Fact]
    public void CatRules_AnAutoClickerIsNoticedAndSlowedDown()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave())
        {
            game.Wait(20f);
            game.Click(W + "Root/Button_CreateCat");
            for (int i = 0; i < 170; i++)
            {
                game.Click(W + "Root/Button_CreateCat");
            }
            Assert.DoesNotContain("DialogWindow", game.Show());
            game.Wait(20f);
            // the first tap after the 20-second window counts it: 171 taps are too many for a hand
            game.Click(W + "Root/Button_CreateCat");
            Assert.Contains("DialogWindow", game.Show());
            game.Click("DialogWindow/Root/Btn_OK");
            var slider = UIManager.GetUI<BuildingWindow>().GetSlider("CreateCat_Slider");
            game.Wait(1f);
            float progress = slider.value;
            game.Click(W + "Root/Button_CreateCat");
            game.Click(W + "Root/Button_CreateCat");
            game.Wait(1f);
            // After the slowdown, two taps move the slider one step of 0.125 instead of the 0.25
            // they would otherwise give.
            Assert.Equal(progress + 0.125f, slider.value, 3);
        }
    }

    [Fact]
    public void ThiefRules_AThiefLeftAloneEscapesWithoutCountingAsExpelled()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave(QuickThieves))
        {
            int dead = 0;
            GlobalEvent.AddTypeEvent<ThiefDeadEvent>((e, args) => dead++);
            game.WaitUntil(() => game.Show().Contains("/Cats/ThiefRat(Clone)/Body"), 60);
            CrisisThiefRat rat = UIManager.GetUI<BuildingWindow>().buildingItems[0].GetComponentInChildren<CrisisThiefRat>();
            // A destroyed Unity object compares equal to null, and the wait allows up to 120
            // seconds for the escape.
            game.WaitUntil(() => rat == null, 120);
            Assert.Equal(0, dead);
        }
    }

    [Fact]
    public void SkillRules_AnAdCutsTheCooldownOnceThenTheSkillComesBackByItself()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave())
        {
            PlayerInfoManager.Instance.ChangePopulation(new BigNumber(1000));
            SkillManager.Instance.OpenSkillLevelUpView("AutoFish");
            game.Click("SkillLevelUpWindow/Root/Node_BtnNormalState/Btn_LvUp");
            game.Click("SkillLevelUpWindow/Root/Btn_Close");
            SkillInfo skill;
            SkillManager.Instance.GetSkillInfo("AutoFish", out skill);
            game.Wait(61f);
            Assert.Equal(0f, skill.usefulTime);
            // After 61 seconds the effect is over and the cooldown is near 180 seconds, shown as
            // "02:5…".
            Assert.InRange(skill.cdTime, 178f, 180f);
            Assert.Contains("SkillGrids/SkillItem/BG/CDTxtbg/CDTxt text=\"02:5", game.Show());

            const string Button = W + "Root/SkillShowRoot/SkillGrids/SkillItem/BG/Button";
            game.Click(Button);
            Assert.Contains("txt_describe text=\"Watch an ad to cut 01:00 off the cooldown?\"", game.Show());
            float cd = skill.cdTime;
            game.Click("DialogWindow/Root/Btn_OK");
            game.WaitUntil(() => skill.adTimes == 0);
            // The ad takes 60 seconds off, within one second either way.
            Assert.InRange(skill.cdTime, cd - 61f, cd - 59f);
            game.Wait(0.5f);
            game.Click(Button);
            Assert.Contains("Text_Hint text=\"No more ads for this skill now\"", game.Show());

            game.Wait(skill.cdTime + 0.5f);
            Assert.True(skill.usefulTime > 0);
            Assert.Equal(1, skill.adTimes);
        }
    }

    [Fact]
    public void BuildingRules_ACostEffectReachesAPriceAlreadyShownAndAnItemDestroyedStopsItsUpdates()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave(QuietWorld))
        {
            Assert.Contains(CaveInfo + "Btn_Build/txt_Cost text=\"225\"", game.Show());
            // a timed effect of 150 percent makes the next level dearer by half while it lasts
            BuildingInfoManager.Instance.AddFlotageEffect_Cost("Cave", "rainbow", 150, 5);
            game.Wait(1f);
            // 150 percent of 225 is 337.5, shown as 337.
            Assert.Contains(CaveInfo + "Btn_Build/txt_Cost text=\"337\"", game.Show());
            game.Wait(5f);
            Assert.Contains(CaveInfo + "Btn_Build/txt_Cost text=\"225\"", game.Show());

            // the same account logs in elsewhere: this session ends and the building screen goes with its items
            BuildingItem cave = UIManager.GetUI<BuildingWindow>().buildingItems[0];
            var elsewhere = new Connection(new TcpClient("127.0.0.1", game.Server.TcpPort));
            // The second connection logs in as the account the session already uses.
            elsewhere.Send(new UserLogin2Server() { account = "player", password = "secret" });
            game.WaitUntil(() => ApplicationStatusManager.s_currentAppStatus is LoginStatus);
            game.Wait(1f);
            // The item has been destroyed, so Unity's equality makes it compare equal to null.
            Assert.True(cave == null);
            // No update delegate may still point at the destroyed item.
            Assert.DoesNotContain(ApplicationManager.s_OnApplicationUpdate.GetInvocationList(), d => ReferenceEquals(d.Target, cave));
            elsewhere.Close();
        }
    }

    [Fact]
    public void CatRules_AHighRewardCatDropsItsBaseOrItsBonusAndStaysWhenAnotherBuildingIsUpgraded()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave(QuietWorld))
        {
            PlayerInfoManager.Instance.ChangePopulation(new BigNumber(5000));
            game.Click(Lock);
            game.Wait(0.5f);
            // research: music at level 2 brings the great cat whose walks drop more fish
            var music = DevelopTreeManager2.GetDevelopTreeItemLevelUpData(DevelopTreeManager2.GetRecordKey(DevelopTreeType.Culture, "Music"), out _);
            DevelopTreeManager2.LevelUp(music);
            DevelopTreeManager2.LevelUp(music);
            game.WaitUntil(() => BuildingItemCatsController.CurrentGreatnessCatList.Count == 1, 60);
            SingleCatBaseController cat = BuildingItemCatsController.CurrentGreatnessCatList[0];
            Assert.StartsWith("GreatnessCats_5", cat.View.name);
            // a drop is 2 fish, or 2 and its bonus of 3
            for (int i = 0; i < 20; i++)
            {
                int count = cat.DropFishOnCatPos().Count;
                // Over 20 drops, each one must be the base of 2 or the base plus its bonus, 5.
                Assert.True(count == 2 || count == 5, count + " fish dropped");
            }

            // the other building is upgraded, which clears its own cats only
            BuildingItem other = UIManager.GetUI<BuildingWindow>().buildingItems.Find(b => !b.CatCtonroller.GetCatsControllerListCopy().Contains(cat));
            game.Click(W + ItemOf(other.buildingInfo.Key) + "InfoBg/Btn_Build");
            Assert.True(BuildingInfoManager.Instance.IsBuilding(other.buildingInfo.Key));
            Assert.Contains(cat, BuildingItemCatsController.CurrentGreatnessCatList);
        }
    }

    // the real-time check as the game makes it, with an answer the test chose
    class ChosenClock : RealTimeParseBase
    {
        readonly DateTime m_Utc;
        public ChosenClock(string url, DateTime utc) : base(url) { m_Utc = utc; }
        public override HttpRequestMethod RequestMethod { get { return HttpRequestMethod.Head; } }
        public override bool Pase2UTCTime(UnityEngine.Networking.UnityWebRequest request, out DateTime realTime)
        {
            // The request is made, but its response is ignored in favour of the chosen time.
            realTime = m_Utc;
            return true;
        }
    }

    static void SetClock(GameHarness game, DateTime utc)
    {
        Player.timeManager = RealTimeManager.Create(5, new RealTimeParseBase[] { new ChosenClock("http://127.0.0.1:" + game.Server.HttpPort + "/", utc) });
        // This waits until the first check has stored its time.
        game.WaitUntil(() => Player.timeManager.TryGetRealUTCTime(out _));
    }

    [Fact]
    public void AnAnswerGivenYesterdayWaitsForFiveInTheMorning()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave(QuietWorld))
        {
            // cat 1 got its answer at 14:00 yesterday; the game's clock is the server's time plus eight hours
            Player.giantCatLogicInfo.CurrentRequestData["1"] = new GiantCatRequestData() { requestKey = "GiantCat_1_1", requestTime = new DateTime(2026, 3, 3, 14, 0, 0), selectOption = 1 };
            SetClock(game, new DateTime(2026, 3, 3, 19, 0, 0));
            // 19:00 UTC plus eight hours is 03:00 the next day, which is before 05:00, so the cat
            // is still Normal.
            Assert.Equal(3, Player.GetNowRealTime().Hour);
            Assert.Equal(CatStatusEnum.Normal, CatPeopleManager.Instance.GetGiantCatRequestUIData("1").catState);
            SetClock(game, new DateTime(2026, 3, 3, 22, 0, 0));
            // 22:00 UTC is 06:00 game time, past 05:00, so the reply is due.
            Assert.Equal(CatStatusEnum.Reply, CatPeopleManager.Instance.GetGiantCatRequestUIData("1").catState);
            SetClock(game, new DateTime(2026, 3, 4, 22, 0, 0));
            // A day later at 06:00 game time the reply has gone unclaimed past its day, so it has
            // timed out.
            Assert.Equal(CatStatusEnum.ReplyTimeOut, CatPeopleManager.Instance.GetGiantCatRequestUIData("1").catState);
        }
    }

    [Fact]
    public void RainbowPetalsAndMeteorsGoWhenTheirTimeIsUp()
    {
        if (Sandbox.Isolate()) return;
        using (var game = LoginWithCave(QuietWorld))
        {
            BuildingItem cave = UIManager.GetUI<BuildingWindow>().buildingItems[0];
            cave.CreatFlotage("rainbow", FlotagePosEnum.Close);
            cave.CreatFlotage("meteorShower", FlotagePosEnum.Close);
            game.Wait(15f);
            // petals live a second, four a second; meteors two seconds, three a second (beside each template)
            Assert.InRange(cave.GetComponentInChildren<Flotage_Petal>().transform.childCount, 2, 8);
            Assert.InRange(cave.GetComponentInChildren<Flotage_MeteorShower>().transform.childCount, 2, 9);
        }
    }

    [Fact]
    public void ThiefRules_AThiefWalksAcrossItsLastBuildingBeforeItGoes()
    {
        if (Sandbox.Isolate()) return;
        var rat = new CrisisThiefModel();
        // the first building and five moves to the next
        for (int i = 0; i < 6; i++) rat.InitMove(0.5f);
        rat.UpdateMove(1f);
        Assert.False(rat.DestroyFlag);
        Assert.False(rat.IfReadyToMoveNext());
        // Crossing the last building takes 1400 units at the rat's speed. Abs is used because the
        // sign of Speed gives the direction.
        rat.UpdateMove(1400f / Math.Abs(rat.Speed));
        Assert.True(rat.DestroyFlag);
    }

    [Fact]
    public void SkillRules_AnEffectEndsAsItBeganWhateverTheLevelOrTheDevicesDecimalComma()
    {
        if (Sandbox.Isolate()) return;
        CultureInfo culture = CultureInfo.CurrentCulture;
        // With de-DE the decimal mark is a comma, which effect values have to survive.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            using (var game = LoginWithCave(QuietWorld))
            {
                PlayerInfoManager.Instance.ChangePopulation(new BigNumber(20000));
                SkillManager.Instance.OpenSkillLevelUpView("FlotageProbabilityUp");
                game.Click("SkillLevelUpWindow/Root/Node_BtnNormalState/Btn_LvUp");
                game.Wait(1f);
                // floaters come a fifth sooner while it lasts
                Assert.Equal(0.2f, SkillManager.Instance.flotageComeEasy, 3);
                // levelled up while it lasts, it ends by taking off what it added
                PlayerInfoManager.Instance.ChangeCivilizationPoint(5);
                game.Wait(0.6f);
                game.Click("SkillLevelUpWindow/Root/Node_BtnNormalState/Btn_LvUp");
                Assert.Contains("Root/Node_CurLv/Txt_CurLv text=\"Lv.2\"", game.Show());
                // 121 seconds covers the whole effect even after the level-up.
                game.Wait(121f);
                Assert.Equal(0f, SkillManager.Instance.flotageComeEasy, 3);

                // a migration clears the skills; one unlocked again is kept
                SkillManager.Instance.ClearAllSkill();
                game.Wait(0.6f);
                game.Click("SkillLevelUpWindow/Root/Node_BtnNormalState/Btn_LvUp");
                Assert.Contains(PlayerInfoManager.Instance.PlayerInfo.skillInfos, skill => skill.key == "FlotageProbabilityUp" && skill.unlock);
                Assert.Contains("Root/Node_CurLv/Txt_CurLv text=\"Lv.1\"", game.Show());

                // the end of a doubling keeps the fish
                BigNumber fish = PlayerInfoManager.Instance.PlayerInfo.population;
                // Passing false ends the doubling effect.
                SkillManager.Instance.ChangeSkillEffect(EffectEnum.PopulationDouble, "", "", false);
                Assert.Equal(fish, PlayerInfoManager.Instance.PlayerInfo.population);
            }
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
