/*
 * Drives the game's economy end to end through a GameHarness that talks to an in-process
 * GameServer. Most tests start from Enter, which leaves a named player with 600 fish, no diamonds
 * and 3/3 energy. They then click and type UI elements by path, move game time on with Wait and
 * WaitUntil, and check the text dump from Show, manager singletons and the server's account
 * records. Engine.Focus(false) and Engine.Focus(true) around a Wait stand for time away from the
 * game, which is what the offline-reward tests rely on. Fish keep growing while time runs, so
 * expected strings are built from BigNumber.ToScientificString of values read at the moment of the
 * check.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EconomyTests
{
    /// <summary>
    /// The lock of the building item shown at the top of the building list. A first click builds
    /// for 150 of the 600 starting fish (600 becomes 450). A later click, with fewer than 600 fish,
    /// opens the shortfall window for a building that costs 600.
    /// </summary>
    const string c_cave = "BuildingWindow/Root/Scroll View/Content/BuildingItem/InfoBG/BuildInfoItem/lock/Img_LockBG";

    // a new player: logged in, named (the first guides wait for the name), guides skipped
    static GameHarness Enter(string account = "cat", GameServer server = null)
    {
        // A server passed in lets a test put accounts on it before logging in. Otherwise each call
        // gets a fresh server with no other players.
        var game = GameHarness.Boot(server ?? new GameServer());
        game.Login(account, "pw");
        game.WaitUntil(() => game.Show().Contains("ChangeNameWindow"));
        game.Wait(1f);
        // One second after the name window opens, no guide may be showing yet.
        Assert.DoesNotContain("GuideWindow", game.Show());
        game.Type("ChangeNameWindow/Bg/InputField_Name", "Whiskers");
        game.Click("ChangeNameWindow/Bg/Btn_OK");
        // Skip is clicked only once the welcome text shows, so the GuideWindow that holds Btn_Skip
        // is already open.
        game.WaitUntil(() => game.Show().Contains("Text_Tips text=\"Welcome"));
        game.Click("GuideWindow/Btn_Skip");
        // Gives the skip a second to close the guide before the caller reads the screen.
        game.Wait(1f);
        return game;
    }

    static void WaitFor(GameHarness game, string text)
    {
        // Polls the whole dump for a substring, so the text must be specific enough not to match
        // an earlier window.
        game.WaitUntil(() => game.Show().Contains(text));
    }

    [Fact]
    public void MainScreenCountersAndEveryTabOpensItsWindow()
    {
        if (Sandbox.Isolate()) return;
        using (var game = Enter())
        {
            // The starting counters every test after Enter can count on: Ancient Era, 600 fish, 0
            // diamonds, energy 3 of 3.
            string show = game.Show();
            Assert.Contains("txt_Era text=\"Ancient Era\"", show);
            Assert.Contains("txt_Population text=\"600\"", show);
            Assert.Contains("txt_Diamond text=\"0\"", show);
            Assert.Contains("txt_Phy text=\"3/3\"", show);
            Assert.Contains("TutorialEntranceRoot/TutorialEntranceButton", show);
            // Each entry is button suffix, a colon, then the window name. Splitting on ':' gives
            // Btn_<suffix> to click and the name that must begin the dump, that is, the window now
            // on top.
            foreach (var tab in new[] { "Develop:DevelopTree2Window", "Friend:FriendWindow", "TimeLine:TimelineWindow", "Building:BuildingWindow" })
            {
                game.Click("MainWindow/Btn_" + tab.Split(':')[0]);
                game.Wait(0.5f);
                Assert.StartsWith(tab.Split(':')[1], game.Show());
            }
            // Below 10 civilization points the roulette button only shows a hint. After adding 10,
            // the same click opens the window.
            game.Click("MainWindow/Btn_Roulette");
            WaitFor(game, "Text_Hint text=\"The roulette opens at 10 civilization points.\"");
            PlayerInfoManager.Instance.ChangeCivilizationPoint(10);
            game.Click("MainWindow/Btn_Roulette");
            game.Wait(0.5f);
            Assert.True(ApplicationStatusManager.s_currentAppStatus.IsUIOpen<RouletteWindow>());
            // Opening the rank list from the info window closes the roulette window. With one
            // player the list is the single line "1. Whiskers  600".
            game.Click("PopuInfoWindow/Btn_Rank");
            WaitFor(game, "txt_Rank text=\"1. Whiskers  600\\n\"");
            Assert.False(ApplicationStatusManager.s_currentAppStatus.IsUIOpen<RouletteWindow>());
        }
    }

    [Fact]
    public void FishGrowEachIntervalByTheOutputSpeed()
    {
        if (Sandbox.Isolate()) return;
        using (var game = Enter())
        {
            game.Click(c_cave);
            // 600 fish minus the 150-fish building leaves 450, which the counter must show before
            // growth is measured.
            WaitFor(game, "txt_Population text=\"450\"");
            // the speed counts the floaters passing over the buildings, so it is read as the tick comes
            BigNumber speed = null;
            // Each poll before the first gain stores the current speed. The loop ends on the poll
            // that sees more than 450 fish, so speed holds the value read just before that gain,
            // with up to 60 s to wait.
            game.WaitUntil(() =>
            {
                if (PlayerInfoManager.Instance.PlayerInfo.population > 450) return true;
                speed = PlayerInfoManager.Instance.GetPopuAddSpeedPerSecond();
                return false;
            }, 60f);
            Assert.True(speed >= 5);
            // One gain adds exactly one interval's speed. With a speed of 5 the counter reads
            // "455".
            Assert.Contains("txt_Population text=\"" + (speed + 450).ToScientificString() + "\"", game.Show());
        }
    }

    static BigNumber Away(GameHarness game, float seconds)
    {
        // Losing focus, letting game time pass and regaining focus counts as that many seconds
        // offline.
        Engine.Focus(false);
        game.Wait(seconds);
        Engine.Focus(true);
        // Returns only once the offline reward window is up, so the caller must have been away
        // long enough for it to appear. A short absence never opens it, as the under-two-minutes
        // test shows.
        WaitFor(game, "OutlineRewardWindow");
        return PlayerInfoManager.Instance.GetOutLineRewardNumber();
    }

    [Fact]
    public void OfflineRewardIsOfferedAfterTwoMinutesAndDoubledByAnAd()
    {
        if (Sandbox.Isolate()) return;
        using (var game = Enter())
        {
            game.Click(c_cave);
            game.Wait(1f);
            // Ten minutes away with the building's output must be worth at least 50 fish.
            BigNumber reward = Away(game, 600f);
            Assert.True(reward >= 50);
            Assert.Contains("Root/Plane/txt_time text=\"" + reward.ToScientificString() + "\"", game.Show());
            BigNumber fish = PlayerInfoManager.Instance.PlayerInfo.population;
            float fastCreate = CatPeopleManager.Instance.FastCreateTimer;
            game.Click("OutlineRewardWindow/Root/Btn_AD");
            WaitFor(game, "txt_Content text=\"" + (reward * 2).ToScientificString() + " fish\"");
            // Exact BigNumber equality: the ad claim credits twice the offered reward and nothing
            // else has changed the count yet.
            Assert.True(PlayerInfoManager.Instance.PlayerInfo.population == fish + reward * 2);
            // the ad claim also adds fast creation: 30 s a minute away, at most 120 s
            Assert.True(CatPeopleManager.Instance.FastCreateTimer > fastCreate + 100);

            // the next-login offer: a finished ad doubles the next offline reward
            WaitFor(game, "OutLineADWindow");
            game.Click("OutLineADWindow/Root/Btn_OK");
            // Waits for the server-side flag, since the doubling of the next reward depends on it,
            // not on the button click.
            game.WaitUntil(() => PlayerInfoManager.Instance.PlayerInfo.lookedOutlineAD);
            game.Click("RewardWindow/Bg/Btn_OK");
            game.Wait(1f);
            reward = Away(game, 300f);
            // The flagged offer shows the reward followed by the colored x2 marker.
            Assert.Contains("txt_time text=\"" + reward.ToScientificString() + "<color=#F1A900>x2</color>\"", game.Show());
            game.Click("OutlineRewardWindow/Root/Btn_Close");
            // Closing without watching an ad still pays double, because the finished ad at the
            // next-login offer already doubled this reward.
            WaitFor(game, "txt_Content text=\"" + (reward * 2).ToScientificString() + " fish\"");
        }
    }

    [Fact]
    public void EurekaOfferGivesItsRewardForAnAd()
    {
        if (Sandbox.Isolate()) return;
        using (var game = Enter())
        {
            // Advances in 10-second steps, up to 120 s of polling. The trailing space matches the
            // button's own line rather than a child path such as Btn_TimeReward/...
            game.WaitUntil(() => { game.Wait(10f); return game.Show().Contains("Btn_TimeReward "); }, 120f);
            game.Click("PopuInfoWindow/Btn_TimeReward");
            WaitFor(game, "Btn_Diamond/txt_Diamond text=\"20 diamonds\"");
            Assert.Contains("Eureka!", game.Show());
            game.Click("TimeReawradWindow/Root/Btn_AD");
            WaitFor(game, "RewardWindow");
            Assert.False(ApplicationStatusManager.s_currentAppStatus.IsUIOpen<TimeReawradWindow>());
            // Once the offer is claimed, its button is gone from the screen.
            Assert.DoesNotContain("Btn_TimeReward ", game.Show());
        }
    }

    [Fact]
    public void EnergyIsSpentByTheRouletteAndComesBackOverTime()
    {
        if (Sandbox.Isolate()) return;
        using (var game = Enter())
        {
            PlayerInfoManager.Instance.ChangeCivilizationPoint(10);
            game.Click("MainWindow/Btn_Roulette");
            game.Wait(1f);
            game.Click("RouletteWindow/Root/Btn_Ro");
            // One spin takes one of the 3 energy.
            WaitFor(game, "txt_Phy text=\"2/3\"");
            // 301 seconds are enough for one energy point to come back.
            game.Wait(301f);
            Assert.Contains("txt_Phy text=\"3/3\"", game.Show());
        }
    }

    [Fact]
    public void EffectsChangeThePlayerAndShowTheirReward()
    {
        if (Sandbox.Isolate()) return;
        using (var game = Enter())
        {
            PlayerInfo info = PlayerInfoManager.Instance.PlayerInfo;
            EffectAddManager.AddEffect(EffectEnum.IncreasePopulation, "400");
            // 600 starting fish + 400 = 1000.
            WaitFor(game, "txt_Content text=\"400 fish\"");
            Assert.Contains("txt_Population text=\"1000\"", game.Show());
            EffectAddManager.AddEffect(EffectEnum.RareMetals, "2");
            EffectAddManager.AddEffect(EffectEnum.Enargy, "1");
            EffectAddManager.AddEffect(EffectEnum.IncreaseOfflineRevenueTime, "60");
            EffectAddManager.AddEffect(EffectEnum.HeadPortrait, "", "Roulette_1");
            EffectAddManager.AddEffect(EffectEnum.GiveDiamond, "7", "test");
            WaitFor(game, "txt_Diamond text=\"7\"");
            // The diamond gift is recorded on the server account as well as shown.
            Assert.Equal(7, game.Server.Accounts["cat"].userData.diamond);
            Assert.Contains("txt_RareMetal text=\"2\"", game.Show());
            // An energy effect can lift energy above its cap: 3 + 1 shows as 4/3.
            Assert.Contains("txt_Phy text=\"4/3\"", game.Show());
            // The argument 60 adds 60 × 60 = 3600 seconds to the base 1800-second offline limit.
            Assert.Equal(1800 + 3600, info.maxOutLineTime);
            Assert.True(HeadManager.Instance.IsUnlock("Roulette_1"));
        }
    }

    [Fact]
    public void PlayerInfoWindowListsTheBonusSources()
    {
        if (Sandbox.Isolate()) return;
        using (var game = Enter())
        {
            EffectAddManager.AddEffect(EffectEnum.RareMetalsNow, "3");
            // Moves the player on to the Renaissance era before opening the migrate window and its
            // player info tab.
            SocialTests.Climb(game, SocialTests.Renaissance);
            game.Click("MainWindow/Btn_Space");
            WaitFor(game, "MigrateWindow");
            game.Click("MigrateWindow/Root/Img_InfoTagMove");
            WaitFor(game, "Center/Content/PlayerInfoItem/Bg/txt text=\"Building output");
            // Expands the second item so its bonus sources are listed under it.
            game.Click("PlayerInfoWindow/Center/Content/PlayerInfoItem2/Btn_down");
            WaitFor(game, "PlayerInfoItem2/Content/PlayerTxtItem/txt text=\"Rare metals +30%\"");
            game.Click("PlayerInfoWindow/Center/Btn_Close");
            game.Wait(1f);
            Assert.False(ApplicationStatusManager.s_currentAppStatus.IsUIOpen<PlayerInfoWindow>());
        }
    }

    [Fact]
    public void FreeDiamondsBuyAGoodAndTheStoreAnswersUnpaid()
    {
        if (Sandbox.Isolate()) return;
        using (var game = Enter())
        {
            game.Click(c_cave);
            game.Click("PopuInfoWindow/Btn_Diamond");
            // A new player has all 5 free-diamond ads left.
            WaitFor(game, "DiamondShopItem/Btn_AD/txt_ADNum text=\"5/5\"");
            game.Click("DiamondShopWindow/Content/DiamondShopItem/Btn_AD");
            WaitFor(game, "txt_Diamond text=\"5\"");
            // Waits past the cool-down that refuses a claim made right after another one (see the
            // ad budget test).
            game.Wait(151f);
            game.Click("DiamondShopWindow/Content/DiamondShopItem/Btn_AD");
            WaitFor(game, "txt_Diamond text=\"10\"");
            // Two claims used, 3 of 5 left.
            Assert.Contains("DiamondShopItem/Btn_AD/txt_ADNum text=\"3/5\"", game.Show());

            // a store purchase: asked, waited for, answered unpaid, no diamonds
            game.Click("DiamondShopWindow/Content/DiamondShopItem[2]/Btn_Buy");
            WaitFor(game, "txt_describe text=\"Pay ¥6 for Handful of diamonds?\"");
            game.Click("DialogWindow/Root/Btn_OK");
            WaitFor(game, "txt_describe text=\"Could not buy Handful of diamonds: The payment did not go through.\"");
            // After the unpaid answer the waiting window is closed as well as the failure dialog
            // shown.
            Assert.False(ApplicationStatusManager.s_currentAppStatus.IsUIOpen<WaitingWindow>());
            game.Click("DialogWindow/Root/Btn_OK");
            game.Click("DiamondShopWindow/Btn_Close");
            game.Wait(1f);
            // the closed shop's items no longer take pay results
            Assert.DoesNotContain(StorePayController.OnPayCallBack.GetInvocationList(), d => d.Target is DiamondShopItem);

            // the goods shop, from the offline reward window
            Away(game, 600f);
            game.Click("OutlineRewardWindow/Root/Btn_Store");
            WaitFor(game, "ShopItem/txt_Name text=\"Fish pack\"");
            BigNumber fish = PlayerInfoManager.Instance.PlayerInfo.population;
            // 30 minutes at the speed of the moment the server's answer comes in
            string pack = null;
            // The pack's size is read in the handler for the server's answer, because output
            // speed, and with it 30 minutes' worth of fish, can change before then.
            GlobalEvent.AddTypeEvent<BuyProp2Client>((e, args) => pack = PlayerInfoManager.Instance.GetPopuByTime(1800).ToScientificString());
            game.Click("ShopWindow/Content/ShopItem/Btn_Buy");
            // Waits for both the answer and the reward text with that amount.
            game.WaitUntil(() => pack != null && game.Show().Contains("txt_Content text=\"" + pack + " fish\""));
            Assert.True(PlayerInfoManager.Instance.PlayerInfo.population > fish);
            // The 10 diamonds from the two ads pay for the pack, leaving 0 on screen and on the
            // server.
            Assert.Contains("txt_Diamond text=\"0\"", game.Show());
            Assert.Equal(0, game.Server.Accounts["cat"].userData.diamond);
        }
    }

    [Fact]
    public void RewardedAdLoadsAgainAfterItIsShown()
    {
        if (Sandbox.Isolate()) return;
        // Boots without logging in: the ad manager is tested on its own.
        using (var game = GameHarness.Boot())
        {
            AdMobManager ads = AdMobManager.Instance;
            ads.Init();
            ads.LoadRewardAd();
            game.WaitUntil(() => ads.rewardedAd.IsLoaded(), 5f);
            // Two rounds check that the automatic reload repeats after each showing.
            for (int i = 0; i < 2; i++)
            {
                ads.PlayRewardAd();
                // Showing the ad uses it up at once, before any reload.
                Assert.False(ads.rewardedAd.IsLoaded());
                // closed, the next ad loads without another call
                game.WaitUntil(() => ads.rewardedAd.IsLoaded(), 5f);
            }
        }
    }

    [Fact]
    public void RenameHeadAndRedeemCodeAreAnsweredByTheServerAndSettingsKept()
    {
        if (Sandbox.Isolate()) return;
        using (var game = Enter())
        {
            Account cat = game.Server.Accounts["cat"];
            Assert.Equal("Whiskers", cat.userData.nickName);
            game.Click("PopuInfoWindow/Btn_Setting");
            WaitFor(game, "Bg/txt_Name text=\"Whiskers\"");
            game.Click("SettingWindow/Bg/Btn_Rename");
            game.Wait(0.5f);
            game.Type("ChangeNameWindow/Bg/InputField_Name", "Tom");
            game.Click("ChangeNameWindow/Bg/Btn_OK");
            WaitFor(game, "Bg/txt_Name text=\"Tom\"");
            // Choosing the first name in Enter counts as the first rename, so this one makes 2.
            Assert.Equal(2, cat.userData.renameTimes);

            // The second head item sets Default_2 both locally and on the server account.
            game.Click("SettingWindow/Bg/Content_Head/HeadItem[1]/Btn");
            WaitFor(game, "Text_Hint text=\"Changed.\"");
            Assert.Equal("Default_2", Player.userData.headPortrait);
            Assert.Equal("Default_2", cat.userData.headPortrait);

            // The WELCOME code gives 20 diamonds and 1 rare metal.
            game.Type("SettingWindow/Bg/InputField_Code", "WELCOME");
            game.Click("SettingWindow/Bg/Btn_Redeem");
            WaitFor(game, "txt_Diamond text=\"20\"");
            WaitFor(game, "txt_RareMetal text=\"1\"");

            game.Click("SettingWindow/Bg/Btn_Close");
            game.Click("BuildingWindow/Root/Btn_BuildTime");
            WaitFor(game, "txt_buildTime text=\"X10\"");
            game.Wait(1f);
            Engine.Focus(false);
            // A fresh settings object is put in while the game is unfocused. Reading BuildTime 10
            // after focus returns shows the X10 choice was kept across the focus change, not only
            // held in that object.
            SettingInfoManager.Instance.SettingInfo = new SettingInfo();
            Engine.Focus(true);
            Assert.Equal(10, SettingInfoManager.Instance.SettingInfo.BuildTime);
        }
    }

    [Fact]
    public void DialogHintWaitingAndTipsWindows()
    {
        if (Sandbox.Isolate()) return;
        using (var game = Enter())
        {
            var calls = new List<string>();
            // The first callback runs for OK, the second for Close.
            DialogWindow.OpenDialog("Sure?", () => calls.Add("ok"), () => calls.Add("close"));
            WaitFor(game, "txt_describe text=\"Sure?\"");
            game.Click("DialogWindow/Root/Btn_OK");
            DialogWindow.OpenDialog("Again?", () => calls.Add("ok"), () => calls.Add("close"));
            game.Wait(1f);
            game.Click("DialogWindow/Root/Btn_Close");
            game.Wait(1f);
            // Each dialog ran only the callback of the button pressed, in order.
            Assert.Equal(new[] { "ok", "close" }, calls);
            Assert.DoesNotContain("DialogWindow", game.Show());

            HintWindow.ShowHint("Hello");
            // The hint shows at once, with no Wait, and is gone within 3 s.
            Assert.Contains("Text_Hint text=\"Hello\"", game.Show());
            game.Wait(3f);
            Assert.DoesNotContain("HintWindow", game.Show());

            WaitingWindow.OpenWindow("Paying...");
            WaitFor(game, "WaitingWindow");
            // The waiting window opens and closes by static calls, not by any button.
            WaitingWindow.CloseWindow();
            game.Wait(1f);
            Assert.DoesNotContain("WaitingWindow", game.Show());

            TipsWindow.OpenWindow("A tip");
            WaitFor(game, "Text_Content text=\"A tip\"");
            // Clicking the panel dismisses the tips window.
            game.Click("TipsWindow/Panel");
            game.Wait(2f);
            Assert.DoesNotContain("TipsWindow", game.Show());
        }
    }

    [Fact]
    public void RankListOrdersThePlayersByFish()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        // A second account is set on the server before login, with its fish given as a
        // scientific-notation string.
        server.AddAccount("rich", "pw").userData.population = "1E+6";
        using (var game = Enter("cat", server))
        {
            game.Click("PopuInfoWindow/Btn_Rank");
            // Players are listed from most fish to least, each with a rank and their count.
            WaitFor(game, "txt_Rank text=\"1. rich  1E+6\\n2. Whiskers  600\\n\"");
            // The rank field matches the list position: the second entry has rank 2.
            Assert.Equal(2, Player.rankData.allRankList[1].rank);
        }
    }

    [Fact]
    public void OfflineUnderTwoMinutesIsCreditedWithoutAWindow()
    {
        if (Sandbox.Isolate()) return;
        using (var game = Enter())
        {
            game.Click(c_cave);
            game.Wait(1f);
            BigNumber fish = PlayerInfoManager.Instance.PlayerInfo.population;
            Engine.Focus(false);
            // 100 seconds is under two minutes, so no window opens.
            game.Wait(100f);
            Engine.Focus(true);
            game.Wait(2f);
            Assert.DoesNotContain("OutlineRewardWindow", game.Show());
            // The short absence is still credited: the flag is set and the fish count rose.
            Assert.True(PlayerInfoManager.Instance.PlayerInfo.getOutLineReward);
            Assert.True(PlayerInfoManager.Instance.PlayerInfo.population > fish);
        }
    }

    [Fact]
    public void AdBudgetRunsOutAndShortFishOfferAnAd()
    {
        if (Sandbox.Isolate()) return;
        using (var game = Enter())
        {
            game.Click("PopuInfoWindow/Btn_Diamond");
            WaitFor(game, "DiamondShopItem/Btn_AD/txt_ADNum text=\"5/5\"");
            game.Click("DiamondShopWindow/Content/DiamondShopItem/Btn_AD");
            WaitFor(game, "txt_Diamond text=\"5\"");
            // A claim right after the first is refused with a hint rather than counted.
            game.Click("DiamondShopWindow/Content/DiamondShopItem/Btn_AD");
            WaitFor(game, "Text_Hint text=\"The next free diamonds come a little later.\"");
            // Four more claims 151 s apart: 1 + 4 = 5 claims of 5 diamonds each give 25.
            for (int i = 0; i < 4; i++)
            {
                game.Wait(151f);
                game.Click("DiamondShopWindow/Content/DiamondShopItem/Btn_AD");
            }
            WaitFor(game, "txt_Diamond text=\"25\"");
            game.Wait(151f);
            game.Click("DiamondShopWindow/Content/DiamondShopItem/Btn_AD");
            // A sixth claim, after the cool-down, is refused because the daily 5 are spent, and
            // the count stays 25.
            WaitFor(game, "Text_Hint text=\"No more ads today.\"");
            Assert.Contains("txt_Diamond text=\"25\"", game.Show());
            // Music is back at full volume after the ads have played.
            Assert.Equal(1f, AudioPlayManager.MusicVolume);
            game.Click("DiamondShopWindow/Btn_Close");
            game.Wait(1f);

            // a building the fish do not reach: the shortfall, and five minutes of output for an ad
            game.Click(c_cave);
            game.Wait(1f);
            BigNumber fish = PlayerInfoManager.Instance.PlayerInfo.population;
            game.Click(c_cave);
            // The shortfall shown is the 600-fish price minus the fish held after the first
            // building.
            WaitFor(game, "Num text=\"You need " + (new BigNumber(600) - fish).ToScientificString() + " more fish.");
            game.Click("NotEnoughADWindow/Content/Btn_OK");
            // The ad gives 300 s of the current output.
            WaitFor(game, "txt_Content text=\"" + PlayerInfoManager.Instance.GetPopuByTime(300).ToScientificString() + " fish\"");
            game.Wait(1f);
            Assert.DoesNotContain("NotEnoughADWindow", game.Show());
        }
    }

    [Fact]
    public void ShortDiamondsAreRefusedByTheServerAndTheShop()
    {
        if (Sandbox.Isolate()) return;
        using (var game = Enter())
        {
            // With 0 diamonds the server refuses a 20-diamond spend, and the count stays 0.
            DiamondChange2Server.ChangeDiamond(-20, "TimeReward");
            WaitFor(game, "Text_Hint text=\"Not enough diamonds.\"");
            Assert.Contains("txt_Diamond text=\"0\"", game.Show());
            // a roulette spin without energy opens the goods shop
            PlayerInfoManager.Instance.ChangeCivilizationPoint(10);
            // Takes all 3 energy, so the next spin cannot be paid for with energy.
            PhyManager.Instance.ChangePhy(-3);
            game.Click("MainWindow/Btn_Roulette");
            game.Wait(1f);
            game.Click("RouletteWindow/Root/Btn_Ro");
            // A spin without energy opens the goods shop.
            WaitFor(game, "Fish pack");
            game.Click("ShopWindow/Content/ShopItem/Btn_Buy");
            // With no diamonds, the pack purchase is refused with the item and quantity named.
            WaitFor(game, "Text_Hint text=\"Not enough diamonds for Fish pack x1.\"");
            ApplicationStatusManager.s_currentAppStatus.OpenUI<TimeReawradWindow>();
            game.Wait(1f);
            // With no diamonds, the diamond button of this window opens the diamond shop.
            game.Click("TimeReawradWindow/Root/Btn_Diamond");
            WaitFor(game, "DiamondShopWindow");
        }
    }

    [Fact]
    public void FirstPurchaseAwardIsClaimedOnceWhenTheServerAllowsIt()
    {
        if (Sandbox.Isolate()) return;
        using (var game = Enter())
        {
            Account cat = game.Server.Accounts["cat"];
            game.Click("PopuInfoWindow/Btn_Diamond");
            WaitFor(game, "DiamondShopItem[1]/Btn_Buy/txt_buy text=\"Buy first\"");
            // Runs on the server side: marks the award as claimable and pushes first-buy info to
            // the player's connection.
            game.Server.Do(() =>
            {
                cat.firstChargeAwardStatus = FirstChargeAwardType.CanGet;
                game.Server.SendFirstBuyInfo(cat.connection);
            });
            game.WaitUntil(() => Player.firstChargeAwardStatus == FirstChargeAwardType.CanGet);
            // The pushed info includes diamond_6 among the items that count double on the first
            // purchase.
            Assert.Contains("diamond_6", Player.firstBuyDouble);
            game.Click("DiamondShopWindow/Content/DiamondShopItem[1]/Btn_Buy");
            WaitFor(game, "Text_Hint text=\"First purchase reward claimed!\"");
            WaitFor(game, "txt_Diamond text=\"100\"");
            Assert.Contains("DiamondShopItem[1]/Btn_Buy/txt_buy text=\"Claimed\"", game.Show());
            // After the claim the server records the award as taken, so it can be claimed only
            // once.
            Assert.Equal(FirstChargeAwardType.Geted, cat.firstChargeAwardStatus);
        }
    }

    [Fact]
    public void ServerPushSetsTheFriendOutputBonus()
    {
        if (Sandbox.Isolate()) return;
        var server = new GameServer();
        Account cat = server.AddAccount("cat", "pw");
        using (var game = Enter("cat", server))
        {
            server.Do(() => cat.Send(new ChangeResourceYieldEfficiency2Client() { addEffic = 25 }));
            // The server sends 25 and the client stores 0.25, a percentage turned into a fraction.
            game.WaitUntil(() => PlayerInfoManager.Instance.PlayerInfo.friendOutoutAdd == 0.25f);
        }
    }

    [Fact]
    public void UnknownAndUsedRedeemCodesAreRefused()
    {
        if (Sandbox.Isolate()) return;
        using (var game = Enter())
        {
            game.Click("PopuInfoWindow/Btn_Setting");
            WaitFor(game, "SettingWindow");
            game.Type("SettingWindow/Bg/InputField_Code", "NOPE");
            game.Click("SettingWindow/Bg/Btn_Redeem");
            WaitFor(game, "Text_Hint text=\"This code is not valid.\"");
            game.Type("SettingWindow/Bg/InputField_Code", "WELCOME");
            game.Click("SettingWindow/Bg/Btn_Redeem");
            WaitFor(game, "txt_Diamond text=\"20\"");
            // Clicked without typing again: the field still holds WELCOME, so this is a second use
            // of the same code.
            game.Click("SettingWindow/Bg/Btn_Redeem");
            WaitFor(game, "Text_Hint text=\"This code has already been used.\"");
            // The refused second use leaves the 20 diamonds from the first.
            Assert.Contains("txt_Diamond text=\"20\"", game.Show());
        }
    }

    [Fact]
    public void BigNumberGoesFarPastDoubleAndKeepsOperandsUnchanged()
    {
        if (Sandbox.Isolate()) return;
        BigNumber universe = new BigNumber("7.09E+51");
        Assert.Equal("1", universe.Power(0).ToScientificString());
        // 7.09³ ≈ 356.4, so the cube is 3.564 × 10^155, shown as 3.56E+155.
        Assert.Equal("3.56E+155", universe.Power(3).ToScientificString());
        // log10(7.09) ≈ 0.8506, and ten times that gives 8.506 + 510. The result is about
        // 3.21E+518, far past the largest double, near 1.8E+308.
        Assert.Equal("3.21E+518", universe.Power(10).ToScientificString());
        Assert.True(universe.Power(10) > universe.Power(9));

        BigNumber fish = new BigNumber(600);
        BigNumber more = fish;
        // more *= 2 means more = more * 2. Fish staying 600 shows operator * builds a new value
        // instead of changing its operand.
        more *= 2;
        Assert.Equal("600", fish.ToScientificString());
        Assert.Equal("1200", more.ToScientificString());
        Assert.Equal("601", (fish + 1).ToScientificString());
        // Subtraction can go below zero: 600 - 601 compares as less than 0.
        Assert.True(fish - 601 < 0);
        // IntegerNumber drops the fraction: 2.7 becomes 2.
        Assert.Equal("2", new BigNumber(2.7).IntegerNumber.ToScientificString());
        // A value parsed from scientific notation equals the same value built from an integer.
        Assert.True(new BigNumber("1.5E6") == new BigNumber(1500000));
    }
}
