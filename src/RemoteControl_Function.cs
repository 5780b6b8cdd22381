/*
 * Static methods tagged with RemoteInvoking, all under the method type "Game", expose debug
 * commands to a remote console. Each takes typed arguments and either forwards them to a game
 * manager or writes PlayerInfo fields directly. TutorialMissionOrder reruns the tutorial
 * controller's Init so a new order takes effect. Commands that spawn things first pick a random
 * active building item and do nothing when none is found. ParamsDescription attributes name
 * default-value providers by string.
 */
using System;
using System.Text;
using UnityEngine;
using UnityRemoteConsole;


public class RemoteControl_Function
{

    /// <summary>
    /// Shared by every command here, so they all appear under the one method type.
    /// </summary>
    const string MethodType = "Game";

    [RemoteInvoking(name = "添加钻石", methodType = MethodType)]
    static void AddDiamond(int num)
    {
        Debug.Log("改变钻石：" + num);
        DiamondChange2Server.ChangeDiamond(num, "xxxx");
    }

    [RemoteInvoking(name = "改变文明值", methodType = MethodType)]
    static void ChangeCivilizationPoint(int num)
    {
        PlayerInfoManager.Instance.ChangeCivilizationPoint(num);
    }

    /// <summary>
    /// Routes the change through the effect system as a string, whereas ChangeCivilizationPoint
    /// above calls the player manager directly with the int.
    /// </summary>
    [RemoteInvoking(name = "改变文明值(Effect)", methodType = MethodType)]
    static void ChangeCivilizationPointEffect(int num)
    {
        EffectAddManager.AddEffect(EffectEnum.CivilizationPoint, num.ToString());
    }

    [RemoteInvoking(name = "添加稀有金属", methodType = MethodType)]
    static void AddRareMetals(int num)
    {
        Debug.Log("添加稀有金属：" + num);
        PlayerInfoManager.Instance.ChangeRareMetalsUseful(num);
    }
    [RemoteInvoking(name = "解锁所有伟人喵成就", methodType = MethodType)]
    static void UnlockAllPeopleCat()
    {
        Debug.Log("解锁所有伟人喵成就");
        CatPeopleManager.Instance.UnlockAllPeopleCat();
    }

    [RemoteInvoking(name = "解锁伟人喵", methodType = MethodType)]
    static void UnlockPeopleCat(string key)
    {
        Debug.Log("解锁伟人喵成就:" + key);
        PlayerInfoManager.Instance.UnlockCatpoeple(key, 1);
    }


    /// <summary>
    /// The default-value provider is named by a string, so renaming GetDefaultValueMethodNum
    /// without updating this text breaks the link with no compile error. Taking a string lets
    /// BigNumber parse values beyond int range, such as the default 1.45E+15.
    /// </summary>
    [RemoteInvoking(name = "改变小鱼干个数", methodType = MethodType)]
    [ParamsDescription(paramName = "num", getDefaultValueMethodName = "GetDefaultValueMethodNum")]
    static void ChangePopulation(string num)
    {
        PlayerInfoManager.Instance.ChangePopulation(new BigNumber(num));
    }

    static string GetDefaultValueMethodNum()
    {
        return "1.45E+15";
    }

    [RemoteInvoking(name = "开启选择服务器", methodType = MethodType)]
    static void OpenSelectServer(bool isOpen)
    {
        PlayerPrefs.SetInt("openDebugServer", isOpen ? 1 : 0);
    }

    [RemoteInvoking(name = "创建1-3只猫咪", methodType = MethodType)]
    static void CreateSomeCats()
    {
        // Integer Random.Range excludes its upper bound, so catNum is 1, 2 or 3. Each pass picks
        // its own building and is skipped when none is active, so fewer cats can appear.
        int catNum = UnityEngine.Random.Range(1, 4);
        for (int i = 0; i < catNum; i++)
        {
            if (BuildingWindow.GetActiveRandomBuildingItem(out BuildingItem buildingItem))
            {
                // Float Random.Range includes both ends, so the forward offset lies between 0 and
                // 1 inclusive.
                buildingItem.CatCtonroller.CreatCat().MoveForward(UnityEngine.Random.Range(0f, 1f));
            }
        }
    }

    [RemoteInvoking(name = "创建小偷", methodType = MethodType)]
    static void CreateTheif()
    {
        CrisisController.Instance.CreateTheif();
    }

    [RemoteInvoking(name = "增加30秒快速创建时间", methodType = MethodType)]
    static void AddFastCreateTime()
    {
        CatPeopleManager.Instance.AddFastCreateTime(30f);
    }

    [RemoteInvoking(name = "创建一只伟人猫", methodType = MethodType)]
    [ParamsDescription(paramName = "num", paramsDescriptionName = "编号")]
    static void CreateGreatnessCats(int num)
    {
        // Out-of-range numbers move to the nearest end, e.g. 0 becomes 1 and 60 becomes 48. The
        // cat is created only when an active building item is found.
        num = Mathf.Clamp(num, 1, 48);
        if (BuildingWindow.GetActiveRandomBuildingItem(out BuildingItem buildingItem))
        {
            CatPeopleManager.Instance.CreateGreatCat(new GreatnessCat(num.ToString()));
        }
    }

    [RemoteInvoking(name = "完成伟人猫委托(仅仅为了临时达成一些前提条件）", methodType = MethodType)]
    [ParamsDescription(paramName = "catKey", paramsDescriptionName = "编号")]
    static void GreatnessCatsCompleteRequest(string catKey, int type = 0)
    {
        GiantCatRequestUIData requestUIData = CatPeopleManager.Instance.GetGiantCatRequestUIData(catKey);
        if (requestUIData == null)
        {
            return;
        }
        string storyKey = "GiantCat_" + catKey + "_1";
        GiantCatStoryDataGenerate storyData = DataGenerateManager<GiantCatStoryDataGenerate>.GetData(storyKey);
        if (storyData == null)
        {
            return;
        }
        switch (type)
        {
            case 0:
                CatPeopleManager.Instance.CompleteRequst(requestUIData.l_greatnessCatKey, storyData.m_Option1_RewardEffect, storyData.m_Option1_RewardNumber, storyData.m_Option1_RewardParameter);
                break;
            case 1:
                Player.giantCatLogicInfo.CompleteRequestData[catKey] = storyKey;
                break;
            case 2:
                Player.giantCatLogicInfo.CurrentRequestData[catKey].requestTime = DateTime.Now.AddDays(-1);
                break;
            case 3:
                Player.giantCatLogicInfo.CurrentRequestData[catKey].requestTime = DateTime.Now.AddDays(-2);
                break;
        }
    }

    [RemoteInvoking(name = "掉落钻石", methodType = MethodType)]
    static void DropDiamond()
    {
        if (BuildingWindow.GetActiveRandomBuildingItem(out BuildingItem buildingItem))
        {
            Vector2 dropPos = buildingItem.DropItemsController.GetBuildingRandomDropPos();
            // Raises the drop point by 50 before dropping 100, and passes the same point as both
            // position arguments.
            dropPos.y += 50f;
            buildingItem.DropItemsController.DropDiamond(100, dropPos, dropPos);
        }
    }

    [RemoteInvoking(name = "技能界面测试", methodType = MethodType)]
    static void SkillLevelUpTest(int keyIndex)
    {
        string[] skillKeys = new string[] { "FlotageProbabilityUp", "AutoClick", "DoubleFlotageOutput", "DoubleIdleOutput", "DoubleMeowthMachineOutput", "RareProbabilityUp", "HalfCost", "DoubleResource" };
        // The clamp keeps the index inside the eight keys, e.g. -2 gives 0 and 10 gives 7.
        keyIndex = Mathf.Clamp(keyIndex, 0, skillKeys.Length - 1);
        SkillManager.Instance.OpenSkillLevelUpView(skillKeys[keyIndex]);
    }

    [RemoteInvoking(name = "技能等级重置", methodType = MethodType)]
    static void SkillLevelUpTest2(int keyIndex)
    {
        // Removes every skill record, including unlock state and ad counts, rather than only
        // lowering levels.
        PlayerInfoManager.Instance.PlayerInfo.skillInfos.Clear();
    }

    int SkillForceCD1 { get { return 1; } }
    [RemoteInvoking(name = "技能CD强制指定", methodType = MethodType)]
    [ParamsDescription(getDefaultValueMethodName = nameof(SkillForceCD1))]
    static void SkillForceCD(int cd)
    {
        // The int cd is stored as a float on every skill record. An empty list changes nothing.
        foreach (SkillInfo skillInfo in PlayerInfoManager.Instance.PlayerInfo.skillInfos)
        {
            skillInfo.cdTime = cd;
        }
    }

    [RemoteInvoking(name = "LogSkillInfo", methodType = MethodType)]
    [ParamsDescription(getDefaultValueMethodName = "getSkillStatus")]
    static void SkillStatus(string text)
    {
        // Nothing is logged without a loaded PlayerInfo. Otherwise one line per skill is gathered
        // and written in a single log call.
        if (PlayerInfoManager.Instance.PlayerInfo == null)
        {
            return;
        }
        StringBuilder stringBuilder = new StringBuilder();

        foreach (SkillInfo skillInfo in PlayerInfoManager.Instance.PlayerInfo.skillInfos)
        {
            stringBuilder.AppendFormat("技能:{0} {1}, 剩余持续时间={2} , CD={3}", skillInfo.key, skillInfo.unlock ? "已解锁" : "未解锁", skillInfo.usefulTime, skillInfo.cdTime);
            stringBuilder.AppendLine();
        }
        Debug.Log(stringBuilder.ToString());
    }

    [RemoteInvoking(name = "其他临时测试", methodType = MethodType)]
    static void OnlyTest()
    {
        UIManager.GetUI<RouletteWindow>().StartRotate();
    }

    [RemoteInvoking(name = "引导任务测试", methodType = MethodType)]
    static void TutorialMissionOrderTest(int to)
    {
        // Schedules orders 0 to to-1, spaced 0.1 seconds apart, e.g. to = 3 runs orders 0, 1 and 2
        // at 0, 0.1 and 0.2 seconds. Zero or a negative count schedules nothing.
        for (int i = 0; i < to; i++)
        {
            // Copied into a local declared inside the loop body, so each callback keeps its own
            // order.
            int order = i;
            Timer.DelayCallBack(0.1f * i, new TimerCallBack((object[] args) =>
            {
                TutorialMissionOrder(order);
            }));
        }
    }

    [RemoteInvoking(name = "引导任务序号", methodType = MethodType)]
    static void TutorialMissionOrder(int key)
    {
        // Progress is cleared before Init so the controller rebuilds from the new order with no
        // leftover progress.
        PlayerInfoManager.Instance.PlayerInfo.tutorialOrder = key;
        PlayerInfoManager.Instance.PlayerInfo.tutorialProgress = "";
        Singleton<AllTutorialMissionController>.Instance.Init();
    }

    [RemoteInvoking(name = "引导任务进度", methodType = MethodType)]
    static void TutorialMissionProgress(int progress)
    {
        PlayerInfoManager.Instance.PlayerInfo.tutorialProgress = progress.ToString();
    }




    [RemoteInvoking(name = "在所有建筑创建漂浮物", methodType = MethodType)]
    static void CreateFlotage(string flotageKey, int layer)
    {
        foreach (BuildingItem buildItem in UIManager.GetUI<BuildingWindow>().buildingItems)
        {
            // Any int can be cast to FlotagePosEnum, even one that has no named member.
            buildItem.CreatFlotage(flotageKey, (FlotagePosEnum)layer);
        }
    }

    [RemoteInvoking(name = "TimeScale", methodType = MethodType)]
    static void TimeScale(float scale)
    {
        // Unity multiplies scaled time by this factor: 0 stops it and 1 is normal speed.
        Time.timeScale = scale;
    }
}
