/*
 * Plays the research side of the game end to end. Each test boots a game against a fresh
 * GameServer, logs in, then drives the develop tree, the era line, the timeline and the wonders by
 * clicking UI paths. It checks the text that game.Show returns against the managers' state
 * alongside it. Every test begins with Sandbox.Isolate, so statics such as the achievement records
 * and the player info start new, and a new player here holds 600 fish, as the first asserts show.
 * The helpers Fish, Civilization and Item read the logged-in player's state directly, so they only
 * mean something after game.Login.
 */
using System.Linq;
using Xunit;

public class ResearchTests
{
    /// <summary>
    /// Path prefix of the science cards' content; ShowScienceItem names a card and a suffix such as
    /// [2] picks a later sibling with the same name.
    /// </summary>
    const string Cards = "DevelopTree2Window/Root/Develop_Panel_Science/Scroll View_Science/Viewport/Content_Science/";
    const string Events = "TimelineWindow/Root/Scroll View/Viewport/ListContent/";
    /// <summary>
    /// Lock image of the next building still to be built; clicking it builds that building, which
    /// the era-line test does three times.
    /// </summary>
    const string LockedBuilding = "BuildingWindow/Root/Scroll View/Content/BuildingItem/InfoBG/BuildInfoItem/lock/Img_LockBG";

    /// <summary>
    /// Current fish count, compared as text through ToScientificString, for example "600" for a new
    /// player.
    /// </summary>
    static BigNumber Fish { get { return PlayerInfoManager.Instance.PlayerInfo.population; } }

    static int Civilization { get { return PlayerInfoManager.Instance.PlayerInfo.civilizationPoint; } }

    /// <summary>
    /// Looks a tree item up by tree type and key through its record key; the era the lookup also
    /// returns is dropped.
    /// </summary>
    static DevelopTreeItemLevelUpData2 Item(DevelopTreeType type, string key)
    {
        Era era;
        return DevelopTreeManager2.GetDevelopTreeItemLevelUpData(DevelopTreeManager2.GetRecordKey(type, key), out era);
    }

    [Fact]
    public void ACardOfEachTreeLevelsUpWithFishAndItsCostAndEffectGrow()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            game.Login();
            game.Wait(2f);
            game.Click("MainWindow/Btn_Develop");
            game.Wait(1f);
            // The first science card starts with the Cave floaters effect and a cost of 100 fish.
            Assert.Contains("ShowScienceItem/Text_FuncDescrip text=\"Cave floaters +10%\"", game.Show());
            Assert.Contains("ShowScienceItem/Button_Levelup/Text_Cost text=\"100\"", game.Show());
            Assert.Equal("600", Fish.ToScientificString());

            // Four level-ups: the first card twice, then the cards at [2] and [4]. Together they
            // take 600 - 70 = 530 fish and bring civilization points to 20.
            game.Click(Cards + "ShowScienceItem/Button_Levelup");
            game.Wait(0.8f);
            game.Click(Cards + "ShowScienceItem/Button_Levelup");
            game.Click(Cards + "ShowScienceItem[2]/Button_Levelup");
            game.Click(Cards + "ShowScienceItem[4]/Button_Levelup");
            string show = game.Show();
            Assert.Contains("ShowScienceItem/Text_Level text=\"Level 3\"", show);
            // The cost shown is for the next level, so the first card at Level 3 reads 256.
            Assert.Contains("ShowScienceItem/Button_Levelup/Text_Cost text=\"256\"", show);
            Assert.Contains("ShowScienceItem/Text_FuncDescrip text=\"Cave floaters +20%\"", show);
            Assert.Contains("ShowScienceItem[2]/Text_Level text=\"Level 2\"", show);
            Assert.Contains("ShowScienceItem[2]/Button_Levelup/Text_Cost text=\"240\"", show);
            Assert.Contains("ShowScienceItem[4]/Text_Level text=\"Level 2\"", show);
            Assert.Equal("70", Fish.ToScientificString());
            Assert.Equal(20, Civilization);
            Assert.True(CatPeopleManager.Instance.GetCatNum("1") >= 0);

            // Wheel costs 500: the card opens the offer of an ad for the missing fish and nothing is paid
            game.Wait(1f);
            // With 70 fish on hand against that cost, 500 - 70 = 430 are missing, and that is the
            // number the hint shows.
            game.Click(Cards + "ShowScienceItem[3]/Button_Levelup");
            Assert.Contains("You need 430 more fish.", game.Show());
            Assert.Equal(0, Item(DevelopTreeType.Science, "Wheel").Level);
            Assert.Equal("70", Fish.ToScientificString());
        }
    }

    [Fact]
    public void DevelopTreeRules_LevelsStopAtMaxCostsFollowTheTableAndLevelsAreReadBackFromTheSave()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            game.Login();
            game.Wait(2f);
            // Totem is levelled here through the manager, not through a card click.
            var totem = Item(DevelopTreeType.Culture, "Totem");
            // cost of a level: Cost * LevelUpCost^level
            Assert.Equal("100", DevelopTreeManager2.GetAllItemCost(totem, 1).ToScientificString());
            Assert.Equal("260", DevelopTreeManager2.GetAllItemCost(totem, 2).ToScientificString());
            // With false as the second argument the level-up leaves fish at 600, as the next
            // assert shows; the calls below run without it after 1E6 fish are granted.
            DevelopTreeManager2.LevelUp(totem, false);
            Assert.Equal("600", Fish.ToScientificString());
            PlayerInfoManager.Instance.ChangePopulation(new BigNumber("1E6"));
            // Twelve more attempts after the first exceed the cap, so the level stops at 10. The
            // item then drops out of the list of unlocked items still below their maximum, and
            // civilization points total 50.
            for (int i = 0; i < 12; i++) DevelopTreeManager2.LevelUp(totem);
            Assert.Equal(10, totem.Level);
            Assert.DoesNotContain(totem, DevelopTreeManager2.GetUnlockAndNoLevelUpMaxItems());
            Assert.Equal(50, Civilization);
            // items of a later era are locked until it is reached
            Assert.True(Item(DevelopTreeType.Culture, "Theater").IsLock);
            Assert.True(DevelopTreeManager2.GetDevelopTreeItemByType(DevelopTreeType.Culture)[Era.Ancient].All(item => !item.IsLock));

            // Re-initialising the save for this user and then the tree reloads levels from the
            // save. Totem's 10 comes back, while Fire, never levelled, has no record at all.
            MirrorSaveManager.Instance.Init(Player.user.userID);
            DevelopTreeManager2.Init();
            Assert.Equal(10, DevelopTreeManager2.GetRecordItems(DevelopTreeType.Culture, "Totem").Level);
            Assert.Null(DevelopTreeManager2.GetRecordItems(DevelopTreeType.Science, "Fire"));
        }
    }

    [Fact]
    public void TheEraLineUnlocksTheNextEraOnceItsCivilizationPointsAreReached()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            game.Login();
            game.Wait(2f);
            // the fish of a longer play (setup): the era line shows after the last building of the era
            PlayerInfoManager.Instance.ChangePopulation(new BigNumber(4000));
            // Three clicks build the rest of the era's buildings, after which the era line appears
            // showing 0 of the 10 points it needs.
            for (int i = 0; i < 3; i++)
            {
                game.Click(LockedBuilding);
                game.Wait(0.5f);
            }
            Assert.Contains("EraLineItem/Image_Lock/Text_ShowCivilizationPoint text=\"<color=#D66568>0</color>/10\"", game.Show());
            // a second InitItem on the row keeps a single era subscription
            EraLineItem line = UIManager.GetUI<BuildingWindow>().transform.Find("Root/Scroll View/Content/EraLineItem").GetComponent<EraLineItem>();
            line.InitItem(line.eraDataGenerate, true);
            Assert.Single(EraManager.OnUnlockEra.GetInvocationList(), d => d.Target == line);
            // With 0 of 10 points the lock only hints at the 10 missing, and the era stays
            // Ancient.
            game.Click("BuildingWindow/Root/Scroll View/Content/EraLineItem/Image_Lock");
            Assert.Contains("Text_Hint text=\"10 more civilization points are needed for the next era.\"", game.Show());
            Assert.Equal(Era.Ancient, EraManager.Instance.NowEraType);

            game.Click("MainWindow/Btn_Develop");
            game.Wait(1f);
            // Two research level-ups earn the 10 points the era line asks for, so the next click
            // on its lock asks to enter the next era instead of hinting.
            game.Click(Cards + "ShowScienceItem/Button_Levelup");
            game.Click(Cards + "ShowScienceItem[2]/Button_Levelup");
            game.Click("MainWindow/Btn_Building");
            game.Wait(1f);
            game.Click("BuildingWindow/Root/Scroll View/Content/EraLineItem/Image_Lock");
            Assert.Contains("txt_describe text=\"Enter the next era?\"", game.Show());
            // Confirming moves the era to Classical in the manager, in the saved player info and
            // in the window. It also shows the era's first locked building, Temple, and unlocks
            // Theater in the culture tree.
            game.Click("DialogWindow/Root/Btn_OK");
            game.Wait(1f);
            Assert.Equal(Era.Classical, EraManager.Instance.NowEraType);
            Assert.Equal("Classical", PlayerInfoManager.Instance.PlayerInfo.era);
            Assert.Contains("txt_Era text=\"Classical Era\"", game.Show());
            Assert.Contains("txt_LockName text=\"Temple\"", game.Show());
            Assert.False(Item(DevelopTreeType.Culture, "Theater").IsLock);
        }
    }

    [Fact]
    public void TheTimelineListsGreatEventsPaysTheirRewardsOnceAndShowsTheResearchAndTheGreatCats()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            game.Login();
            game.Wait(2f);
            game.Click("MainWindow/Btn_Develop");
            game.Wait(1f);
            // Levelling the first card researches Totem, as the timeline shows. The three-second
            // wait lets its delayed table event be recorded as well.
            game.Click(Cards + "ShowScienceItem/Button_Levelup");
            game.Wait(3f);
            // a diplomacy reward (nothing records one yet) described by the Gather_1 row
            AchievementManager.achievementRecords.Add(new AchievementEventData(0, "Gather_1", "") { achiveType = TableEnum.DiplomacyReward, describParameter = new string[0] });
            // Added after the two Totem records, the diplomacy reward is the third entry, shown as
            // TimeLineItem[2].
            game.Click("MainWindow/Btn_TimeLine");
            game.Wait(1f);
            string show = game.Show();
            Assert.Contains("TimeLineItem/HaveState/txt_Describe text=\"The cats discovered Totem.\"", show);
            Assert.Contains("TimeLineItem[1]/HaveState/txt_Describe text=\"The first totem was carved.\"", show);
            Assert.Contains("TimeLineItem[1]/HaveState/RewardBg/txt_Reward text=\"5 civilization points\"", show);

            // Claiming adds the item's 5 points, 5 → 10. A second click on the now Claimed button
            // adds nothing, and the record at index 1 is marked as rewarded.
            game.Click(Events + "TimeLineItem[1]/HaveState/Btn_Get");
            Assert.Equal(10, Civilization);
            Assert.Contains("TimeLineItem[1]/HaveState/Btn_Get/txt_Get text=\"Claimed\"", game.Show());
            game.Click(Events + "TimeLineItem[1]/HaveState/Btn_Get");
            Assert.Equal(10, Civilization);
            Assert.True(AchievementManager.achievementRecords[1].getReward);
            // This show text is the capture made before the claims. Claiming item [2], the added
            // diplomacy reward, gives 10 → 15.
            Assert.Contains("TimeLineItem[2]/HaveState/RewardBg/txt_Reward text=\"5 civilization points\"", show);
            game.Click(Events + "TimeLineItem[2]/HaveState/Btn_Get");
            Assert.Equal(15, Civilization);

            // the research tab and its dialog: reading the description pays one diamond, once
            game.Click("TimelineWindow/Root/Btn_Research");
            game.Wait(0.5f);
            game.Click("TimelineWindow/Root/ShowPanel_Research/Scroll View_Research/Viewport/Content/ShowResearchItem/ButtonClick");
            show = game.Show();
            Assert.Contains("ShowResearchInfoDialog/Text_Name text=\"Totem\"", show);
            Assert.Contains("ShowResearchInfoDialog/Image_LevelBG/Text_Level text=\"1\"", show);
            int diamonds = PlayerInfoManager.Instance.GetDiamond();
            // The diamond may arrive after the click, hence WaitUntil. Afterwards the reward root
            // is gone, and reopening the dialog shows none because the record's
            // IsRewardByReadDescription is set.
            game.Click("ShowResearchInfoDialogWindow/Root/ShowResearchInfoDialog/RewardDiamodRoot/Button_RewardDiamod");
            game.WaitUntil(() => PlayerInfoManager.Instance.GetDiamond() == diamonds + 1);
            Assert.DoesNotContain("RewardDiamodRoot", game.Show());
            game.Click("ShowResearchInfoDialogWindow/Button_Mask");
            game.Wait(1f);
            game.Click("TimelineWindow/Root/ShowPanel_Research/Scroll View_Research/Viewport/Content/ShowResearchItem/ButtonClick");
            Assert.DoesNotContain("RewardDiamodRoot", game.Show());
            Assert.True(DevelopTreeManager2.GetRecordAchievementDatas("Culture_Totem").IsRewardByReadDescription);
            game.Click("ShowResearchInfoDialogWindow/Button_Mask");
            game.Wait(1f);

            // the great cats: Clicker Cat is unlocked by Totem, and shown by name once it has appeared
            game.Click("TimelineWindow/Root/Btn_Popu");
            game.Wait(0.5f);
            // Before Clicker Cat has appeared its name shows as ???, while its unlock condition is
            // already readable.
            Assert.Contains("PopuItem[1]/BtnClick/name text=\"???\"", game.Show());
            game.Click("TimelineWindow/Root/PopuBg/Scroll View_Popu/Viewport/PopuContent/PopuItem[1]/BtnClick");
            Assert.Contains("PopuInfoUnlock text=\"Unlock: Ancient Era Totem  1 level\"", game.Show());
            // AddApearTimes for key 2 marks the cat as having appeared; switching to the events
            // tab and back rebuilds the list, so the name shows.
            CatPeopleManager.Instance.AddApearTimes("2");
            game.Click("TimelineWindow/Root/Btn_Event");
            game.Click("TimelineWindow/Root/Btn_Popu");
            game.Wait(0.5f);
            Assert.Contains("PopuItem[1]/BtnClick/name text=\"Clicker Cat\"", game.Show());
        }
    }

    [Fact]
    public void GreatEventsAreRecordedQueuedAndPoppedUp()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            game.Login();
            game.Wait(2f);
            game.Click("MainWindow/Btn_Develop");
            game.Wait(1f);
            // Levelling the card at [2] researches Fire. Its research record comes at once, the
            // table row Fire_1 about 2.5 seconds later, and the popup is gone after 5 more
            // seconds.
            game.Click(Cards + "ShowScienceItem[2]/Button_Levelup");
            // the research event at once, the table's event after its delay
            Assert.Single(AchievementManager.achievementRecords);
            Assert.Contains("txt_Describe text=\"The cats discovered Fire.\"", game.Show());
            game.Wait(2.5f);
            Assert.Equal(2, AchievementManager.achievementRecords.Count);
            Assert.Equal("Fire_1", AchievementManager.achievementRecords[1].achievementTableKey);
            Assert.Contains("txt_Describe text=\"The cats tamed fire.\"", game.Show());
            game.Wait(5f);
            Assert.DoesNotContain("TimeLineTriggerWindow", game.Show());

            // a second level records nothing new; a friend is recorded by name
            game.Click(Cards + "ShowScienceItem[2]/Button_Levelup");
            game.Wait(3f);
            Assert.Equal(2, AchievementManager.achievementRecords.Count);
            // The server pushes an accepted friend reply from player 200, named Mimi. It adds two
            // records, the friend by name and the friend count, bringing the total to 4.
            game.Server.Do(() =>
            {
                Account me = game.Server.Accounts["player"];
                me.Send(new ReplyAskFriend2Client() { agreeAsk = true, askPlayer = new UserData() { ID = "200", nickName = "Mimi" }, replyPlayer = me.userData, askPlayerFriendInfo = new FriendInfo() });
            });
            game.WaitUntil(() => AchievementManager.achievementRecords.Count == 4);
            Assert.Contains("txt_Describe text=\"Mimi became your friend.\"", game.Show());
            Assert.Contains("txt_Describe text=\"Friends in your tribe: 1\"", game.Show());

            // Re-reading the save and running Init on an emptied list rebuilds the four records in
            // their original order, so they survive a reload.
            MirrorSaveManager.Instance.Init(Player.user.userID);
            AchievementManager.achievementRecords.Clear();
            AchievementManager.Init();
            Assert.Equal(new[] { "DevelopScience", "ScienceData", "AddFriend", "AddFriendNumReward" }, AchievementManager.achievementRecords.Select(r => r.achiveType.ToString()));

            // two rows of one type queued together are both recorded; a tag's rows give one, however often triggered
            AchievementManager.CheckAchievement(0, TableEnum.CultureData, "Totem", 1);
            AchievementManager.CheckAchievement(0, TableEnum.CultureData, "Music", 1);
            for (int level = 5; level < 17; level++)
            {
                AchievementManager.CheckAchievement(0, TableEnum.CultureData, "Music", level);
            }
            // The ten-second wait lets the queued records be written; Skip(4) then leaves out the
            // four records checked above.
            game.Wait(10f);
            Assert.Equal(new[] { "Totem_1", "Music_1", "Music_5" }, AchievementManager.achievementRecords.Skip(4).Select(r => r.tag == "" ? r.achievementTableKey : r.tag));
        }
    }

    [Fact]
    public void AfterAMigrationAWonderIsBuiltWithRareMetalsAndShownInItsInfoWindow()
    {
        if (Sandbox.Isolate()) return;
        using (var game = GameHarness.Boot(new GameServer()))
        {
            game.Login();
            game.Wait(2f);
            game.Click("MainWindow/Btn_Develop");
            game.Wait(1f);
            // Before any migration the wonders are locked, and a click only hints.
            game.Click("DevelopTree2Window/Root/WonderRoot/Wonder_Pyramid");
            Assert.Contains("Text_Hint text=\"Migrate to a new planet to build great wonders.\"", game.Show());
            Assert.Contains("WonderRoot/WonderLock", game.Show());

            // the migration by taps (the climb to the Starship) is tested in SocialTests; here it goes
            // through its manager: rare metals found before it are moved into the pool wonders spend
            PlayerInfoManager.Instance.ChangeRareMetals(12);
            MigrateManager.Instance.RandomSpaceList();
            MigrateManager.Instance.GoSpace(MigrateManager.Instance.GetSpaceList()[0]);
            game.Click("MainWindow/Btn_Building");
            game.Wait(1f);
            game.Click("MainWindow/Btn_Develop");
            game.Wait(1f);
            // After the migration the lock is gone and a guide starts, which is closed through its
            // mask.
            Assert.DoesNotContain("WonderRoot/WonderLock", game.Show());
            Assert.Contains("They unlock the great wonders.", game.Show());
            game.Click("GuideWindow/Mask");
            game.Wait(0.5f);

            game.Click("DevelopTree2Window/Root/WonderRoot/Wonder_Colosseum");
            // Colosseum comes after Pyramid, so it is refused until Pyramid is built.
            Assert.Contains("Text_Hint text=\"Build the wonders before this one first.\"", game.Show());
            game.Click("DevelopTree2Window/Root/WonderRoot/Wonder_Pyramid");
            game.Wait(0.6f);
            string show = game.Show();
            Assert.Contains("Panel_UnlockDialog/BG/Text_Name text=\"Pyramid\"", show);
            Assert.Contains("Panel_UnlockDialog/BG/Text_Cost text=\"x5\"", show);
            // Pyramid costs 5 of the 12 rare metals, leaving 7, and is then listed as the only
            // unlocked wonder.
            game.Click("DevelopTree2Window/Root/Panel_UnlockDialog/BG/Button_Unlock");
            Assert.Equal(7, PlayerInfoManager.Instance.PlayerInfo.rareMetalsUseful);
            Assert.Contains("Text_WonderProgress text=\"25%\"", game.Show());
            Assert.Contains("Wonder_Pyramid/Built", game.Show());
            Assert.Equal(new[] { "Pyramid" }, GreatestWonderManager.Instance.GetUnlockedWonders());

            // Clicking a built wonder opens its info window instead of the unlock dialog.
            game.Click("DevelopTree2Window/Root/WonderRoot/Wonder_Pyramid");
            game.Wait(1f);
            show = game.Show();
            Assert.Contains("WonderInfoWindow", show);
            Assert.Contains("Root/Text_Description text=\"A mountain of stone: all buildings produce more.\"", show);
            Assert.Contains("Root/Text_AddEffect text=\"All output +10%\"", show);
            game.Click("WonderInfoWindow/Button_Mask");
            game.Wait(1f);

            // the Colosseum costs 10 of the 7 left
            game.Click("DevelopTree2Window/Root/WonderRoot/Wonder_Colosseum");
            game.Wait(0.6f);
            // The unlock is refused and the 7 rare metals stay untouched.
            game.Click("DevelopTree2Window/Root/Panel_UnlockDialog/BG/Button_Unlock");
            Assert.Contains("Text_Hint text=\"Not enough rare metals.\"", game.Show());
            Assert.Equal(7, PlayerInfoManager.Instance.PlayerInfo.rareMetalsUseful);
            // A built wonder reports -1 from CheckCanUnlockWonder, and UnlockWonder returns false
            // for it.
            Assert.Equal(-1, GreatestWonderManager.Instance.CheckCanUnlockWonder("Pyramid"));
            Assert.False(GreatestWonderManager.Instance.UnlockWonder("Pyramid"));
        }
    }
}
