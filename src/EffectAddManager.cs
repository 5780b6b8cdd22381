/*
 * Applies configured reward and buff effects to the game's managers and produces the text and
 * icons used to show them. AddEffect parses the effect's number string according to the effect
 * type, often dividing whole percentages by 100. It hands the result to the player, building,
 * skill, energy or diamond managers, then opens a reward window and raises OnEffectAddEvent, so
 * listeners run after the state has changed. GetEffectDescription turns the same number and
 * parameter into display text, scaling some values by a development-tree level or by base output,
 * and fills a localized template. GetEffectIcon resolves a sprite name either directly from a data
 * table or through a virtual-item key.
 */
using UnityEngine;

public class EffectAddManager
{
    /// <summary>
    /// Raised at the end of every AddEffect call, after the state change and the reward window,
    /// with the raw number and parameter strings. It is null when nothing subscribes, hence the
    /// conditional invoke.
    /// </summary>
    public static System.Action<EffectEnum, string, string> OnEffectAddEvent;

    /// <summary>
    /// Applies one effect and returns a log tag made of the effect name, an underscore and, in most
    /// cases, the value the case appends. Depending on the case, effectNumber is parsed as a
    /// BigNumber, int or float, so an empty or non-numeric string makes int.Parse or float.Parse
    /// throw in those cases. An effect that matches no case changes nothing but still opens the
    /// reward window and raises the event.
    /// </summary>
    public static string AddEffect(EffectEnum effect, string effectNumber = "", string effectParameter = "")
    {
        // The underscore separates the name from the value a case appends: for example,
        // IncreaseOfflineRevenueTime with "30" returns "IncreaseOfflineRevenueTime_1800".
        string logTag = effect.ToString() + "_";
        switch (effect)
        {
            case EffectEnum.IncreaseDropFishOutPut:
                {
                    var addBigNum = new BigNumber(effectNumber);
                    PlayerInfoManager.Instance.PlayerInfo.catDropFish += addBigNum;
                    break;
                }
            case EffectEnum.IncreaseConstructionPopulationByArchitecture:
                {
                    // The config gives a whole percentage, so "20" becomes 0.2 before it is
                    // applied to the named building. float.Parse uses the current culture, so any
                    // decimal separator in the string must match that culture.
                    var addNum = float.Parse(effectNumber);
                    BuildingInfoManager.Instance.ChangeBuildingEffect_efficiency(effectParameter, addNum / 100);
                    logTag += effectParameter + "_" + addNum.ToString();
                    break;
                }
            case EffectEnum.IncreaseClickPopulationOutput:
                {
                    var studyBigNumber = new BigNumber(effectNumber);
                    PlayerInfoManager.Instance.AddClickAddSpeed(studyBigNumber);
                    logTag += studyBigNumber.ToScientificString();
                    break;
                }
            case EffectEnum.IncreaseOfflineRevenueTime:
                {
                    // The config value is in minutes and is converted to seconds before it is
                    // passed on, so "30" becomes 1800.
                    var studyMinute = int.Parse(effectNumber);
                    studyMinute *= 60;
                    PlayerInfoManager.Instance.ChangeOutLineMaxTime(studyMinute);
                    logTag += studyMinute;
                    break;
                }
            case EffectEnum.IncreasePopulationClickCat:
                {
                    // Grants the population for the given number of seconds and shows the amount
                    // in a floating window 100 pixels above the current mouse position.
                    var seconds = int.Parse(effectNumber);
                    var addPopulation = PlayerInfoManager.Instance.AddPopuBySecond(seconds);
                    EffectNumWindow.OpenWindow(effect, addPopulation.ToScientificString(), null, Input.mousePosition + Vector3.up * 100);
                    logTag += seconds;
                    break;
                }
            case EffectEnum.IncreaseFlotageOutPut:
                {
                    var addBigNum = new BigNumber(effectNumber);
                    PlayerInfoManager.Instance.PlayerInfo.flotageReward += addBigNum;
                    break;
                }
            case EffectEnum.IncreasePopulation:
                {
                    var addBigNum = new BigNumber(effectNumber);
                    PlayerInfoManager.Instance.ChangePopulation(addBigNum);
                    logTag += addBigNum.ToScientificString();
                    break;
                }
            case EffectEnum.GiveDiamond:
                var addDiamond = int.Parse(effectNumber);
                var reson = effectParameter;
                // An empty reason falls back to the effect name, so the diamond change always
                // receives a reason; an error with the amount is logged as well.
                if (string.IsNullOrEmpty(reson))
                {
                    reson = EffectEnum.GiveDiamond.ToString();
                    Debug.LogError(" 给钻石的原因为空：" + addDiamond);
                }

                // Diamonds are changed through DiamondChange2Server rather than through
                // PlayerInfoManager, and this effect skips the reward window below.
                DiamondChange2Server.ChangeDiamond(addDiamond, reson);
                logTag += reson + "_" + addDiamond;
                break;
            case EffectEnum.IncreasePopulationByMinute:
                {
                    // Works like IncreasePopulationClickCat, but the value is in minutes and no
                    // floating number is shown: "5" grants 300 seconds' worth of population.
                    var minutes = int.Parse(effectNumber);
                    var addPopulation = PlayerInfoManager.Instance.AddPopuBySecond(minutes * 60);
                    logTag += addPopulation.ToScientificString();
                    break;
                }
            case EffectEnum.IncreasePopulationRoulette:
                {
                    // The order of steps matters here. The base output is multiplied by the config
                    // multiplier first, the skill adjustment is applied to that product, and only
                    // the final amount is added and logged. The warning prints the skill's current
                    // output multiplier.
                    var addPopulation = MiaoMiaoOutPutManager.GetMiaoMiaoOutPut();
                    addPopulation *= int.Parse(effectNumber);
                    addPopulation = SkillManager.Instance.GetFishBySkill(addPopulation);
                    PlayerInfoManager.Instance.ChangePopulation(addPopulation);
                    logTag += addPopulation.ToScientificString();
                    Debug.LogWarning("喵喵机产出加倍" + SkillManager.Instance.miaoMiaoOutPutMul);
                    break;
                }
            case EffectEnum.Enargy:
                {
                    var addPhy = int.Parse(effectNumber);
                    PhyManager.Instance.ChangePhy(addPhy, true);
                    logTag += effectNumber;
                    break;
                }
            case EffectEnum.IncreaseMaxEnargy:
                {
                    var addMaxPhy = int.Parse(effectNumber);
                    PhyManager.Instance.ChangeMaxPhy(addMaxPhy);
                    logTag += effectNumber;
                    break;
                }
            case EffectEnum.HeadPortrait:
                {
                    HeadManager.Instance.UnlockHead(effectParameter);
                    logTag += effectParameter;
                    break;
                }
            case EffectEnum.RareMetals:
                {
                    // RareMetals and RareMetalsNow parse the number the same way but call
                    // different PlayerInfoManager methods. GetEffectIcon also gives RareMetalsNow
                    // the RareMetals icon.
                    int rareMetals = int.Parse(effectNumber);
                    PlayerInfoManager.Instance.ChangeRareMetals(rareMetals);
                    logTag += rareMetals;
                    break;
                }
            case EffectEnum.RareMetalsNow:
                {
                    int rareMetals = int.Parse(effectNumber);
                    PlayerInfoManager.Instance.ChangeRareMetalsUseful(rareMetals);
                    logTag += effectNumber;
                    break;
                }
            case EffectEnum.IncreaseOfflineRevenueAdditionByMigration:
                {
                    // Migration bonuses accumulate: each grant of "10" adds 0.1 to the stored
                    // fraction instead of replacing it.
                    PlayerInfoManager.Instance.PlayerInfo.offlineRevenueAdditionByMigration += float.Parse(effectNumber) / 100;
                    logTag += effectNumber;
                    break;
                }
            case EffectEnum.IncreaseOnlineRevenueAdditionByMigration:
                {
                    PlayerInfoManager.Instance.PlayerInfo.onlineRevenueAdditionByMigration += float.Parse(effectNumber) / 100;
                    logTag += effectNumber;
                    break;
                }
            case EffectEnum.IncreaseConstructionPopulationByGreatPeople:
                {
                    PlayerInfoManager.Instance.ChangeBuildingOutPutByGreatCat(float.Parse(effectNumber) / 100);
                    logTag += effectNumber;
                    break;
                }
            case EffectEnum.FlyTextAndRewardPopulatio:
                {
                    // Works like IncreasePopulation, but the floating number appears at the static
                    // FlotageItem.clickPosition instead of the mouse position.
                    var addBigNum = new BigNumber(effectNumber);
                    PlayerInfoManager.Instance.ChangePopulation(addBigNum);
                    EffectNumWindow.OpenWindow(effect, addBigNum.ToScientificString(), null, FlotageItem.clickPosition);
                    logTag += addBigNum.ToScientificString();
                    break;
                }
            case EffectEnum.IncreaseFlotageOutputByArchitecture:
                {
                    // IncreaseFlotageOutputByArchitecture and FlotageOutputByArchitecture both
                    // turn "50" into 0.5 for the named building but call different methods. The
                    // log tag holds the converted fraction, not the raw string.
                    var addNum = float.Parse(effectNumber) / 100;
                    PlayerInfoManager.Instance.ChangeFlotageBuffAdd(effectParameter, addNum);
                    logTag += addNum.ToString();
                    break;
                }
            case EffectEnum.FlotageOutputByArchitecture:
                {
                    var addNum = float.Parse(effectNumber) / 100;
                    PlayerInfoManager.Instance.ChangeFlotageRewardSum(effectParameter, addNum);
                    logTag += addNum.ToString();
                    break;
                }
            case EffectEnum.Encounter:
                {
                    // Acts only while a BuildingWindow is available; otherwise nothing is created
                    // and the tag keeps only the effect name, but the reward window and the event
                    // below still fire. Which flotage is created depends on whether day-only
                    // flotage can be shown right now.
                    var buildingWindow = UIManager.GetUI<BuildingWindow>();
                    if (buildingWindow != null)
                    {
                        var stringName = BuildingItem.CanShowFlortageByTime(ShowTimeEnum.OnlyDay) ? "rainbow" : "meteorShower";
                        buildingWindow.CreateFlotageInAllBuilding(stringName);
                        logTag += stringName;
                    }

                    break;
                }
            case EffectEnum.GreatnessCat:
                {
                    // The number is parsed as the count for the given cat id, and the same raw
                    // number and id go to the floating window at the mouse position.
                    CatPeopleManager.Instance.AddCat(effectParameter, int.Parse(effectNumber));
                    EffectNumWindow.OpenWindow(effect, effectNumber, effectParameter, Input.mousePosition);
                    logTag += effectParameter + "_" + effectNumber;
                    break;
                }
            case EffectEnum.IncreaseClickPopulationOutputByEvent:
                {
                    // This event bonus and the migration and great-people bonuses that follow each
                    // turn a whole percentage into a fraction ("10" becomes 0.1) and log the raw
                    // string.
                    PlayerInfoManager.Instance.ChangeMiaoMiaoPupuByEvent(float.Parse(effectNumber) / 100);
                    logTag += effectNumber;
                    break;
                }
            case EffectEnum.IncreaseFlotageOutputByEvent:
                {
                    PlayerInfoManager.Instance.ChangeFlotageOutputByEvent(float.Parse(effectNumber) / 100);
                    logTag += effectNumber;
                    break;
                }
            case EffectEnum.IncreaseConstructionPopulationByEvent:
                {
                    PlayerInfoManager.Instance.ChangeEfficiencyByEvent(float.Parse(effectNumber) / 100);
                    logTag += effectNumber;
                    break;
                }
            case EffectEnum.IncreaseConstructionPopulationByMigration:
                {
                    PlayerInfoManager.Instance.ChangeMigrationAdd(float.Parse(effectNumber) / 100);
                    logTag += effectNumber;
                    break;
                }
            case EffectEnum.IncreaseClickPopulationOutputByMigration:
                {
                    PlayerInfoManager.Instance.ChangeMiaoMiaoPupuByMigration(float.Parse(effectNumber) / 100);
                    logTag += effectNumber;
                    break;
                }
            case EffectEnum.IncreaseClickPopulationOutputByGreatPeople:
                {
                    PlayerInfoManager.Instance.ChangMiaoMiaoPupuByGreatCat(float.Parse(effectNumber) / 100);
                    logTag += effectNumber;
                    break;
                }
            case EffectEnum.IncreaseFlotageOutputByMigration:
                {
                    PlayerInfoManager.Instance.ChangeFlotageRewardByMigration(float.Parse(effectNumber) / 100);
                    logTag += effectNumber;
                    break;
                }
            case EffectEnum.IncreaseFlotageOutputByGreatPeople:
                {
                    PlayerInfoManager.Instance.ChangeFlotageByGreatCat(float.Parse(effectNumber) / 100);
                    logTag += effectNumber;
                    break;
                }
            // Skill unlocks and the grouped skill effects below are handed to SkillManager. The
            // grouped effects pass the raw strings on unparsed, with the true flag, and add
            // nothing to the log tag.
            case EffectEnum.UnLockSkill:
                SkillManager.Instance.UnLockSkill(effectParameter);
                logTag += effectParameter;
                break;
            case EffectEnum.IncreaseAllProduction:
                PlayerInfoManager.Instance.ChangeIncreaseAllProduction(float.Parse(effectNumber) / 100);
                logTag += effectNumber;
                break;
            case EffectEnum.IntervalsOutPutFish:
            case EffectEnum.AutoCollectFish:
            case EffectEnum.AutoRecruitCat:
            case EffectEnum.FlotageComeEasy:
            case EffectEnum.AutoClickFlotage:
            case EffectEnum.FlotageOutputMul:
            case EffectEnum.OutPutMul:
            case EffectEnum.MiaoMiaoOutPutMul:
            case EffectEnum.MiaoMiaoRareEvent:
            case EffectEnum.BuildPriceCut:
            case EffectEnum.PopulationDouble:
                SkillManager.Instance.ChangeSkillEffect(effect, effectNumber, effectParameter, true);
                break;
            case EffectEnum.FriendAddResourceYieldEfficiency:
                {
                    // "15" becomes 0.15, and the log tag records this fraction rather than the raw
                    // string.
                    var activeFriendOutputAddPer = float.Parse(effectNumber) / 100f;
                    PlayerInfoManager.Instance.SetFriendOutputAdd(activeFriendOutputAddPer);
                    logTag += activeFriendOutputAddPer;
                    break;
                }
            case EffectEnum.CivilizationPoint:
                {
                    // Besides updating the points, this plays a pickup sound and reports the
                    // reason and amount to the SDK log under "claimCivilization". It adds nothing
                    // to the log tag and gets no reward window below.
                    var civilizationPoint = int.Parse(effectNumber);
                    PlayerInfoManager.Instance.ChangeCivilizationPoint(civilizationPoint);
                    AudioPlayManager.PlaySFX2D("SFX_GetSomeThing", 1f, 0f, 1f, "", false);
                    FrameWork.SDKManager.SDKManager.Log("claimCivilization", new System.Collections.Generic.Dictionary<string, string> { { "reason", effectParameter }, { "amount", effectNumber } });
                    break;
                }
        }
        // 钻石和文明点以外的都需要特效
        if (effect != EffectEnum.GiveDiamond && effect != EffectEnum.CivilizationPoint)
        {
            // Runs for every effect except diamonds and civilization points, including effects
            // that matched no case above.
            RewardWindow.OpenWindow(effect, effectNumber, effectParameter);
        }

        // Invoked last, so subscribers see the state already updated by the case above.
        OnEffectAddEvent?.Invoke(effect, effectNumber, effectParameter);

        return logTag;
    }

    /// <summary>
    /// 获取描述说明
    /// </summary>
    public static string GetEffectDescription(EffectEnum effect, string effectNumber, string effectParameter, string key = null)
    {
        // number and parameter start as the raw inputs and are rewritten by each case into display
        // text. key names the development-tree record whose level scales some values.
        var number = effectNumber;
        var parameter = effectParameter;
        switch (effect)
        {
            case EffectEnum.None:
                // None has no template and returns an empty string straight away.
                return "";
            case EffectEnum.IncreaseConstructionPopulationByArchitecture:
                // An empty number leaves the percentage as it is, but the building name is still
                // localized. Otherwise the percentage is multiplied by the Science record's level
                // when the record exists and its level is positive: "5" at level 3 shows "15",
                // while a missing record or level 0 shows "5".
                if (!string.IsNullOrEmpty(number))
                {
                    //建筑效率提升，是根据科技来确定的
                    var percent = int.Parse(number);
                    var data = DevelopTreeManager2.GetRecordItems(DevelopTreeType.Science, key);
                    if (data != null)
                    {
                        var level = data.Level;
                        if (level > 0)
                        {
                            percent *= level;
                        }
                    }

                    number = percent.ToString();
                }

                // Replaces the building id in parameter with its localized display name.
                parameter = LanguageManager.GetContentByKey(DataGenerateManager<BuildDataGenerate>.GetData(parameter).m_Name);
                break;
            case EffectEnum.IncreaseFlotageOutPut:
                // Scales the configured amount by the current base output, so the shown value
                // rises with the base output.
                number = (new BigNumber(number) * MigrateManager.Instance.GetBaseOutput()).ToScientificString();
                break;
            case EffectEnum.IncreaseFlotageOutputByArchitecture:
                // Same as the Science case above, but scaled by the Culture record's level.
                if (!string.IsNullOrEmpty(number))
                {
                    //建筑效率提升，是根据科技来确定的
                    var percent = int.Parse(number);
                    var data = DevelopTreeManager2.GetRecordItems(DevelopTreeType.Culture, key);
                    if (data != null)
                    {
                        var level = data.Level;
                        if (level > 0)
                        {
                            percent *= level;
                        }
                    }

                    number = percent.ToString();
                }

                parameter = LanguageManager.GetContentByKey(DataGenerateManager<BuildDataGenerate>.GetData(parameter).m_Name);
                break;
            case EffectEnum.IncreaseClickPopulationOutput:
                {
                    // The multiplier stays 1 unless the Economy record has a positive level: "2"
                    // with base output B at level 4 shows 8 × B.
                    var multiple = 1;
                    var data = DevelopTreeManager2.GetRecordItems(DevelopTreeType.Economy, key);
                    if (data != null)
                    {
                        var level = data.Level;
                        if (level > 0)
                        {
                            multiple *= level;
                        }
                    }

                    number = (new BigNumber(number) * MigrateManager.Instance.GetBaseOutput() * multiple).ToScientificString();
                    break;
                }
            case EffectEnum.IncreasePopulationByMinute:
                // Converts minutes to seconds and shows the population GetPopuByTime returns for
                // that span, so "5" previews 300 seconds of output.
                var minutes = int.Parse(number);
                var seconds = minutes * 60;
                number = PlayerInfoManager.Instance.GetPopuByTime(seconds).ToScientificString();
                break;
            case EffectEnum.IncreasePopulationRoulette:
                // Multiplies the roulette output by the raw number; unlike AddEffect, this case
                // applies no skill adjustment.
                number = (MiaoMiaoOutPutManager.GetMiaoMiaoOutPut() * new BigNumber(effectNumber)).ToScientificString();
                break;
            case EffectEnum.UnLockSkill:
                parameter = LanguageManager.GetContentByKey(DataGenerateManager<SkillDataGenerate>.GetData(parameter).m_Name);
                break;
            case EffectEnum.UnlockMiaoMiaoItem:
                {
                    var data = DataGenerateManager<RouletteDataGenerate>.GetData(parameter);
                    // Shows the roulette item's localized name followed by its multiplying power,
                    // as in "Name x3".
                    parameter = LanguageManager.GetContentByKey(data.m_Name) + " x" + data.m_MultiplyingPower;
                    break;
                }
        }

        // The template key is the effect's enum name under Game/EffectDescription/, with number
        // and parameter as its arguments. Effects without a case above pass their raw strings.
        return LanguageManager.GetContentByKey("Game/EffectDescription/" + effect, number, parameter);
    }

    /// <summary>
    /// Returns a sprite name for the effect, or null when no case matches. Some effects set a key
    /// that is looked up in the virtual-item table; others read the icon straight from their own
    /// table entry or use a fixed sprite name. effectNumber is never read.
    /// </summary>
    public static string GetEffectIcon(EffectEnum effect, string effectNumber = null, string effectParameter = null)
    {
        string icon = null;
        string key = null;
        switch (effect)
        {
            case EffectEnum.IncreaseOfflineRevenueTime:
            case EffectEnum.Enargy:
            case EffectEnum.RareMetals:
            case EffectEnum.IncreasePopulationByMinute:
            case EffectEnum.GiveDiamond:
            case EffectEnum.CivilizationPoint:
                // These effects use their own enum name as the virtual-item key, while
                // RareMetalsNow and the two population effects map to the shared keys below.
                key = effect.ToString();
                break;
            case EffectEnum.RareMetalsNow:
                key = "RareMetals";
                break;
            case EffectEnum.IncreasePopulationRoulette:
            case EffectEnum.IncreasePopulation:
                key = "Fish";
                break;
            case EffectEnum.HeadPortrait:
                icon = DataGenerateManager<HeadPortraitDataGenerate>.GetData(effectParameter).m_Image;
                break;
            case EffectEnum.GreatnessCat:
                icon = CatPeopleManager.Instance.GetCatInfo(effectParameter).m_Texture;
                break;
            case EffectEnum.UnLockSkill:
                icon = DataGenerateManager<SkillDataGenerate>.GetData(effectParameter).m_Icon;
                break;
            case EffectEnum.UnlockMiaoMiaoItem:
                icon = DataGenerateManager<RouletteDataGenerate>.GetData(effectParameter).m_Icon;
                break;
            case EffectEnum.Encounter:
                icon = "CLT_Roulette_Encounter";
                break;
            case EffectEnum.IncreaseConstructionPopulationByMigration:
            case EffectEnum.IncreaseConstructionPopulationByEvent:
            case EffectEnum.IncreaseClickPopulationOutputByMigration:
            case EffectEnum.IncreaseClickPopulationOutputByEvent:
            case EffectEnum.IncreaseFlotageOutputByEvent:
            case EffectEnum.IncreaseFlotageOutputByMigration:
                // All six event and migration bonuses share one development icon.
                icon = "Icon_DevelopIcon";
                break;
        }

        // No case sets both a key and an icon, so a set key always decides the result through the
        // virtual-item table.
        if (!string.IsNullOrEmpty(key))
        {
            icon = DataGenerateManager<VirtualItemsPropertyDataGenerate>.GetData(key).m_Icon;
        }

        return icon;
    }
}
