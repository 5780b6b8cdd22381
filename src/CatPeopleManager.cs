/*
 * Manages the great-person cats: it loads and saves their stored state, unlocks them when
 * development-tree items level up, places them on buildings, and runs their daily request chains.
 * Init loads the record, hooks OnUpdate into the application update and builds the cat list. After
 * that, OnUpdate runs each frame while a BuildingWindow with building items exists. It places
 * queued or random great cats, handles click picking, runs the slow, fast and burst creation
 * timers once the SolicitACat guide is passed, and saves when the shared Player.giantCatLogicInfo
 * is dirty. A request moves from CurrentRequestData to CompleteRequestData, and the next story key
 * is built from the last completed one.
 */
using FrameWork.SDKManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CatPeopleManager
{

    /// <summary>
    /// Record name under which Player.giantCatLogicInfo is loaded and saved, always with the sub
    /// key "0".
    /// </summary>
    public static string FileName = "GiantCatLogicInfo";

    private static CatPeopleManager instance;
    /// <summary>
    /// Lazily created singleton. The setter lets callers replace or clear it, and after clearing,
    /// the next get creates a fresh instance that has not had Init called.
    /// </summary>
    public static CatPeopleManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CatPeopleManager();
            }
            return instance;
        }
        set { instance = value; }
    }

    /// <summary>
    /// Raised by SelectCatAnswer after the new request is stored, with the cat key and the request
    /// record.
    /// </summary>
    public System.Action<string, GiantCatRequestData> OnGiantCatRequest;
    /// <summary>
    /// Raised by CompleteRequst after the request has moved into the completed record.
    /// </summary>
    public System.Action<string, GiantCatRequestData> OnGiantCatCompleteRequest;

    #region 属性

    /// <summary>
    /// Every people configuration row, filled in Init; OnDevelopTree scans it for unlock
    /// conditions.
    /// </summary>
    List<PeopleDataGenerate> peopleDataGenerates = new List<PeopleDataGenerate>();
    /// <summary>
    /// InitCatCreater rebuilds this list and AddNewCat appends to it. UpdateRequestCat treats an
    /// entry with a null buildingItem as not yet placed.
    /// </summary>
    List<GreatnessCat> greatnessCats = new List<GreatnessCat>();//各个CAT的造物类


    #region 猫咪的随机创造
    /// <summary>
    /// Cached by OnUpdate; while it is null, nothing in the update path runs.
    /// </summary>
    BuildingWindow buildingWindow;  //创建角色按钮在哪个建筑界面
    public bool stopCreateGreatCat = false;
    public const float c_SlowCreateTimerSpace = 30f; //低速创造随机猫咪的间隔时间
    /// <summary>
    /// Seconds counted toward the next slow random creation; reset to zero once it passes 30.
    /// </summary>
    private float slowCreatePeopleCatTimer;

    /// <summary>
    /// 请求伟人猫猫队列
    /// 1、剧情显示需求队列
    /// 2、按照顺序依次初始化创建请求界面
    /// 3、请求界面的出现间隔10s
    /// </summary>
    Queue<GreatnessCat> m_requestGreatnessCats = new Queue<GreatnessCat>();

    #endregion

    #region 快速创造时间
    /// <summary>
    /// 快速创造猫猫（分数轮、自动点徽章）
    /// </summary>
    const float c_FastCreateTimerSpace = 5f;  //快速创造随机猫咪的间隔时间
    float m_SingleFastCreateTimer = 0f;  //计数器
    /// <summary>
    /// Goes down by frame time only while positive; AddFastCreateTime adds to it.
    /// </summary>
    float m_FastCreateTimer;            //快速创造总时间
    public float FastCreateTimer { get { return m_FastCreateTimer; } }
    public void AddFastCreateTime(float time)
    {
        Debug.Log(string.Format("获得快速创建时间：{0}", time));
        m_FastCreateTimer += time;
    }
    #endregion

    #region 突发事件暴击猫
    //突发事件产出时会在累计产出的时间间隔内以一定概率获得猫
    const float c_BreakOutreateTimerSpace = 0.5f;
    /// <summary>
    /// Burst creations still owed; decremented only when a creation attempt succeeds.
    /// </summary>
    int m_BreakOutCount;//暴击猫数量
    /// <summary>
    /// Seconds since the last burst attempt.
    /// </summary>
    float m_BreakOutTimer;
    public float BreakOutCount { get { return m_BreakOutCount; } }
    /// <summary>
    /// Overwrites the pending count rather than adding to it.
    /// </summary>
    public void BreakOutCreateCat(int count)
    {
        m_BreakOutCount = count;
    }
    #endregion

    #endregion

    /// <summary>
    /// LoadFile must run before InitCatCreater, which reads the loaded unlocked cats and request
    /// data. The 300 seconds of fast creation are granted once per player, guarded by the stored
    /// hasClaimFastCreateTime flag.
    /// </summary>
    public void Init()
    {
        LoadFile();
        peopleDataGenerates = DataGenerateManager<PeopleDataGenerate>.GetAllDataList();
        DevelopTreeManager2.OnLevelUp += OnDevelopTree;
        ApplicationManager.s_OnApplicationUpdate += OnUpdate;
        InitCatCreater();
        if (!PlayerInfoManager.Instance.PlayerInfo.hasClaimFastCreateTime)
        {
            PlayerInfoManager.Instance.PlayerInfo.hasClaimFastCreateTime = true;
            AddFastCreateTime(300);
        }
    }

    public void LoadFile()
    {
        // Passes a new GiantCatLogicInfo as the default for GetRecord.
        Player.giantCatLogicInfo = Player.recordManager.GetRecord(FileName, "0", new GiantCatLogicInfo());
    }

    public void SaveFile()
    {
        Player.recordManager.SaveRecord(FileName, "0", Player.giantCatLogicInfo, true);
    }

    public void UnlockAllPeopleCat()
    {
        for (int i = 0; i < peopleDataGenerates.Count; i++)
        {
            // Unlocks every configured cat with a count of 999.
            PlayerInfoManager.Instance.UnlockCatpoeple(peopleDataGenerates[i].m_key, 999);
        }
    }

    /// <summary>
    /// 猫猫解锁
    /// </summary>
    /// <param name="era"></param>
    /// <param name="levelUpData"></param>
    private void OnDevelopTree(Era era, DevelopTreeItemLevelUpData2 levelUpData)
    {
        Debug.LogWarning("收到developTree变化" + levelUpData.Key + "level" + levelUpData.Level);

        // A cat unlocks only when all of these hold: it is not already in UnlockedCatPeople, the
        // tree type and item key match its config, and the new level reaches m_UnlockLevel. E.g.
        // with m_UnlockLevel 3, a level-up to 2 logs and leaves it locked, while level 3 unlocks
        // it.
        for (int i = 0; i < peopleDataGenerates.Count; i++)
        {
            if (Player.giantCatLogicInfo.UnlockedCatPeople.ContainsKey(peopleDataGenerates[i].m_key))
            {
                //当前已经解锁猫
                UnityEngine.Debug.LogWarning(peopleDataGenerates[i].m_key + "已经解锁了");
            }
            else
            {
                if (levelUpData.DevelopTreeType == peopleDataGenerates[i].m_UnlockType && levelUpData.Key == peopleDataGenerates[i].m_UnlockCondition)
                {
                    if (levelUpData.Level >= peopleDataGenerates[i].m_UnlockLevel)
                    {
                        // A count of 0 still counts as unlocked, since InitCatCreater keeps
                        // entries whose value is at least 0. AddNewCat makes the cat available to
                        // random placement in this session without rebuilding the list.
                        PlayerInfoManager.Instance.UnlockCatpoeple(peopleDataGenerates[i].m_key, 0);
                        AddNewCat(peopleDataGenerates[i].m_key);
                        UnityEngine.Debug.LogWarning("解锁名喵" + peopleDataGenerates[i].m_key);
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("等级不足");
                    }
                }
            }
        }
    }

    public void AddCat(string catKey, int count)
    {
        PlayerInfoManager.Instance.UnlockCatpoeple(catKey, count);

        Debug.LogWarning("获得伟人" + catKey + "===" + count + "个");

    }

    [Obsolete("具体定位不明、过时的函数，应尽量避免后续逻辑继续使用")]
    public int GetCatNum(string catKey)
    {
        // In the Windows editor in debug mode every cat reports 9999; otherwise -1 means not
        // unlocked.
        if (ApplicationManager.AppMode == AppMode.Debug && Application.platform == RuntimePlatform.WindowsEditor)
        {
            return 9999;
        }

        if (!Player.giantCatLogicInfo.UnlockedCatPeople.ContainsKey(catKey))
        {
            return -1;
        }
        return Player.giantCatLogicInfo.UnlockedCatPeople[catKey];
    }

    public PeopleDataGenerate GetCatInfo(string catKey)
    {
        return DataGenerateManager<PeopleDataGenerate>.GetData(catKey);
    }

    /// <summary>
    /// 依次响应队列内的猫猫和请求，目前接上对应区域的左下角
    /// </summary>
    private void UpdateRequestCat()
    {
        // No great cat is placed, queued or random, until the SolicitACat guide is passed.
        if (!GuideSyetem.Instance.IsPassGuideByStartKey("SolicitACat")) { return; }

        //队列内有猫猫在等待
        if (m_requestGreatnessCats.Count > 0)
        {
            // Only the head of the queue counts down, so queued cats appear one after another.
            var gCat = m_requestGreatnessCats.Peek();
            gCat.creatTimer -= Time.deltaTime;
            if (gCat.creatTimer < 0f)
            {
                if (buildingWindow != null)
                {
                    m_requestGreatnessCats.Dequeue();
                    // If CreateGreatCat finds no active building item, the cat has already left
                    // the queue and is not placed from it.
                    CreateGreatCat(gCat);
                }
                else
                {
                    UnityEngine.Debug.LogError("创建伟人猫时，建筑界面为空");
                }
            }
        }
        else//随机创建
        {
            // Random placement runs only when no great cat is currently shown. It places at most
            // one cat per frame because of the return below.
            if (BuildingItemCatsController.CurrentGreatnessCatList.Count <= 0)
            {
                for (int i = 0; i < greatnessCats.Count; i++)
                {
                    GreatnessCat gCat = greatnessCats[i];
                    if (gCat.buildingItem == null)
                    {
                        if (gCat.peopleDataGenerate.m_Era == EraManager.Instance.NowEraType || gCat.peopleDataGenerate.m_Era == Era.None)
                        {
                            // Once its timer has gone below zero, a cat is skipped here from then
                            // on.
                            if (gCat.creatTimer >= 0f)
                            {
                                gCat.creatTimer -= Time.deltaTime;
                                if (gCat.creatTimer < -0f)
                                {
                                    if (buildingWindow != null)
                                    {
                                        CreateGreatCat(gCat);
                                        return;
                                    }
                                    else
                                    {
                                        UnityEngine.Debug.LogError("创建伟人猫时，建筑界面为空");
                                    }
                                }
                            }
                        }
                    }

                }
            }
        }
    }

    private void OnUpdate()
    {
        // The window is fetched lazily because it may not exist yet when Init runs.
        if (buildingWindow == null)
        {
            buildingWindow = UIManager.GetUI<BuildingWindow>();
        }

        // Returning here also skips the dirty save until a window with building items exists.
        if (buildingWindow == null || buildingWindow.buildingItems == null)
        {
            return;
        }

        UpdateRequestCat();

        UpdateClickCat();

        if (GuideSyetem.Instance.IsPassGuideByStartKey("SolicitACat"))
        {
            CreatePeopleCatLogic();
        }

        // Saves at most once per frame, however many changes marked the info dirty since the last
        // save.
        if (Player.giantCatLogicInfo.IsDirty)
        {
            Player.giantCatLogicInfo.ClearDirty();
            SaveFile();
        }
    }




    /// <summary>
    /// Places gCat on a random active building item together with its current request UI data, and
    /// records that item on gCat. Returns with no change if no item is available.
    /// </summary>
    public void CreateGreatCat(GreatnessCat gCat)
    {
        if (!BuildingWindow.GetActiveRandomBuildingItem(out BuildingItem buildingItem))
        {
            return;
        }
        var data = GetGiantCatRequestUIData(gCat.key);
        buildingItem.CatCtonroller.CreatGreatnessCat(gCat.key, gCat, data);
        gCat.buildingItem = buildingItem;
    }

    public GiantCatRequestUIData GetGiantCatRequestUIData(string catKey)
    {
        var data = new GiantCatRequestUIData { l_greatnessCatKey = catKey, };
        data.catState = CheckGreatnessCatHaveRequest(catKey, out data.data);
        // Reply is returned only when a current request exists for the key, so this lookup cannot
        // miss.
        if (data.catState == CatStatusEnum.Reply)
        {
            data.requestData = Player.giantCatLogicInfo.CurrentRequestData[catKey];
        }
        return data;
    }

    private void UpdateClickCat()
    {
        // Physics.RaycastAll does not sort hits by distance, so the clicked cat is the first in
        // the returned array, not always the nearest. The break limits one click to one cat.
        if (Input.GetMouseButtonUp(0))
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            var hits = Physics.RaycastAll(ray.origin, ray.direction, 10000);

            for (int i = 0; i < hits.Length; i++)
            {
                var hit = hits[i];
                var cat = hit.transform.GetComponentInParent<CatBase>();
                if (cat != null)
                {
                    cat.ClickCat();
                    break;
                }
            }
        }
    }

    private void InitCatCreater()
    {
        greatnessCats.Clear();
        foreach (var item in Player.giantCatLogicInfo.UnlockedCatPeople)
        {
            if (item.Value >= 0)
            {
                GreatnessCat gCat = new GreatnessCat(item.Key);
                greatnessCats.Add(gCat);
            }
        }

        for (int i = 0; i < greatnessCats.Count; i++)
        {
            GreatnessCat gCat = greatnessCats[i];
            if (CheckIsHaveRequestData(gCat.key) || gCat.peopleDataGenerate.m_Era == EraManager.Instance.NowEraType || gCat.peopleDataGenerate.m_Era == Era.None)
            {
                var result = CheckGreatnessCatHaveRequest(gCat.key, out _);
                // Cats with status Normal or Unclick are not queued; the others wait 15 s each,
                // and then the head is set to 10 s. E.g. with two queued cats, the first appears
                // after 10 s and the second 15 s after that, since only the head counts down.
                if (result != CatStatusEnum.Normal && result != CatStatusEnum.Unclick)
                {
                    gCat.creatTimer = 15f;
                    m_requestGreatnessCats.Enqueue(gCat);
                }
            }
        }

        if (m_requestGreatnessCats.Count > 0)
        {
            m_requestGreatnessCats.Peek().creatTimer = 10f;
        }
    }

    /// <summary>
    /// 买断制新增猫猫的情况
    /// 注意请求的寻址
    /// </summary>
    /// <param name="key"></param>
    private void AddNewCat(string key)
    {
        // Not checked for requests here; the new cat only joins random placement.
        GreatnessCat gCat = new GreatnessCat(key);
        greatnessCats.Add(gCat);
    }

    private void CreatePeopleCatLogic()
    {
        // The three timers run on their own each frame; fast and burst creation only act while
        // their budgets are positive.
        SlowCreateCatTimer();
        FastCreateCatTimer();
        BreakOutCreateTimer();
    }

    #region 猫猫随机创建
    private void SlowCreateCatTimer()
    {
        slowCreatePeopleCatTimer += Time.deltaTime;
        // The check is strictly greater than 30 and then resets to zero, so the last frame's
        // overshoot is dropped.
        if (slowCreatePeopleCatTimer > c_SlowCreateTimerSpace)
        {
            slowCreatePeopleCatTimer = 0f;
            if (buildingWindow != null)
            {
                buildingWindow.RandomCreateCat();
            }
        }
    }

    private void FastCreateCatTimer()
    {
        // E.g. the 300 s first-login grant gives roughly 60 random creations, one each time more
        // than 5 s has built up.
        if (m_FastCreateTimer > 0)
        {
            m_FastCreateTimer -= Time.deltaTime;
            m_SingleFastCreateTimer += Time.deltaTime;
            if (m_SingleFastCreateTimer > c_FastCreateTimerSpace)
            {
                buildingWindow.RandomCreateCat();
                m_SingleFastCreateTimer = 0f;
            }
        }
    }

    /// <summary>
    /// 突发事件下，进度条小于100% 手动点击可以创建猫猫（也有概率）
    /// </summary>
    private void BreakOutCreateTimer()
    {
        if (m_BreakOutCount > 0)
        {
            m_BreakOutTimer += Time.deltaTime;
            if (m_BreakOutTimer > c_BreakOutreateTimerSpace)
            {
                m_BreakOutTimer = 0f;
                // A failed attempt keeps the count, so it is retried after the next half second.
                if (buildingWindow.AddClickProgressTryCreateCat())
                {
                    m_BreakOutCount--;
                }
            }
        }
    }
    #endregion

    #region Request相关
    private DateTime GetNowTime()
    {
        // Request times and reply windows use Player.GetNowRealTime outside debug mode and the
        // local clock in debug mode.
        return ApplicationManager.AppMode != AppMode.Debug ? Player.GetNowRealTime() : DateTime.Now;
    }

    private CatStatusEnum CheckGreatnessCatHaveRequest(string catKey, out GiantCatStoryDataGenerate storyData)
    {
        storyData = null;

        DateTime nowTime = GetNowTime();

        var giantCatLogicInfo = Player.giantCatLogicInfo;
        if (giantCatLogicInfo.CurrentRequestData.ContainsKey(catKey))//当前有需求
        {
            var item = giantCatLogicInfo.CurrentRequestData[catKey];

            // A request never becomes answerable on the day it was made.
            if (IsSameDay(item.requestTime, nowTime))
            {
                return CatStatusEnum.Normal;
            }

            storyData = DataGenerateManager<GiantCatStoryDataGenerate>.GetData(item.requestKey);

            //取请求时间下一天的5点之后
            DateTime t_nextRreplyTime = item.requestTime.AddDays(1);
            // E.g. for a request at 14:00 on the 10th, the reply window runs from 05:00 on the
            // 11th to 05:00 on the 12th. So 03:00 on the 11th gives Normal, 10:00 on the 11th
            // gives Reply, and 06:00 on the 12th gives ReplyTimeOut.
            t_nextRreplyTime = new DateTime(t_nextRreplyTime.Year, t_nextRreplyTime.Month, t_nextRreplyTime.Day, 5, 0, 0);

            //取请求时间后第二天的5点之前
            DateTime t_maxRreplyTime = item.requestTime.AddDays(2);
            t_maxRreplyTime = new DateTime(t_maxRreplyTime.Year, t_maxRreplyTime.Month, t_maxRreplyTime.Day, 5, 0, 0);

            if (nowTime.CompareTo(t_nextRreplyTime) >= 0 && nowTime.CompareTo(t_maxRreplyTime) < 0)
            {
                return CatStatusEnum.Reply;
            }
            else if (nowTime.CompareTo(t_nextRreplyTime) < 0)
            {
                // The next day before 05:00 the reply window has not opened yet.
                return CatStatusEnum.Normal;
            }
            else//超出回复时间范围
            {
                return CatStatusEnum.ReplyTimeOut;
            }
        }
        else if (giantCatLogicInfo.CompleteRequestData.ContainsKey(catKey))//当前没有需求 已完成
        {
            // Increments the number after the last underscore of the last completed key and joins
            // the parts back with underscores, e.g. GiantCat_A_2 becomes GiantCat_A_3. Only the
            // last part changes, so underscores inside the cat key stay. int.Parse throws if that
            // part is not a number.
            string[] keyParts = giantCatLogicInfo.CompleteRequestData[catKey].Split('_');

            int step = int.Parse(keyParts[keyParts.Length - 1]);

            keyParts[keyParts.Length - 1] = (step + 1).ToString();

            string nextKey = "";

            for (int i = 0; i < keyParts.Length; i++)
            {
                nextKey += keyParts[i];
                if (i < keyParts.Length - 1)
                {
                    nextKey += "_";
                }
            }

            // When the chain has no next step, the method falls through to Normal.
            if (DataGenerateManager<GiantCatStoryDataGenerate>.GetExistKey(nextKey))
            {
                storyData = DataGenerateManager<GiantCatStoryDataGenerate>.GetData(nextKey);
                return CatStatusEnum.Request;
            }
        }
        else//当前没有需求 未开始
        {
            // A cat with no current or completed request starts its chain at step 1.
            string firstKey = $"GiantCat_{catKey}_1";
            if (DataGenerateManager<GiantCatStoryDataGenerate>.GetExistKey(firstKey))
            {
                storyData = DataGenerateManager<GiantCatStoryDataGenerate>.GetData(firstKey);
                return CatStatusEnum.Request;
            }
        }

        return CatStatusEnum.Normal;
    }

    /// <summary>
    /// 响应需求
    /// 1、记录选择哪个选项
    /// 2、记录当前请求信息
    /// </summary>
    /// <param name="catKey"></param>
    /// <param name="requestKey"></param>
    /// <param name="selectIndex"></param>
    public void SelectCatAnswer(string catKey, string requestKey, int selectIndex)
    {
        var giantCatLogicInfo = Player.giantCatLogicInfo;
        // Only one current request per cat; a second selection is logged and ignored.
        if (giantCatLogicInfo.CurrentRequestData.ContainsKey(catKey))
        {
            UnityEngine.Debug.LogError("已经请求了，不能再请求");
            return;
        }

        var requestData = new GiantCatRequestData();
        requestData.requestKey = requestKey;
        // The reply window in CheckGreatnessCatHaveRequest is measured from this timestamp.
        requestData.requestTime = GetNowTime();
        requestData.selectOption = selectIndex;

        giantCatLogicInfo.CurrentRequestData.Add(catKey, requestData);
        giantCatLogicInfo.SetDirty();

        OnGiantCatRequest?.Invoke(catKey, requestData);

        var args = new Dictionary<string, string>();
        args.Add("RequestID", requestKey);
        args.Add("RequestTime", requestData.requestTime.ToString());
        args.Add("RequestOption", selectIndex.ToString());
        SDKManager.Log("CatRequestStart", args);
    }

    public void ResetCatRequestTimeOut(string catKey, string requestKey)
    {
        var giantCatLogicInfo = Player.giantCatLogicInfo;
        if (!giantCatLogicInfo.CurrentRequestData.ContainsKey(catKey))
        {
            UnityEngine.Debug.LogError("当前没有请求：" + requestKey);
            return;
        }

        // Only the current request is dropped and CompleteRequestData is left as is, so the chain
        // resumes from the last completed step.
        giantCatLogicInfo.CurrentRequestData.Remove(catKey);
        giantCatLogicInfo.SetDirty();

        var args = new Dictionary<string, string>();
        args.Add("RequestID", requestKey);
        args.Add("RequestTime", GetNowTime().ToString());
        SDKManager.Log("CatRequestTimeOut", args);
    }

    public void CompleteRequst(string catKey, EffectEnum effectEnum, string rewardNumber, string rewardParameter)
    {
        // Precondition: catKey has a current request, otherwise the dictionary indexer on the
        // lines below throws.
        EffectAddManager.AddEffect(effectEnum, rewardNumber, rewardParameter);
        PlayerInfoManager.Instance.UnlockCatpoeple(catKey, 1);

        var giantCatLogicInfo = Player.giantCatLogicInfo;
        GiantCatRequestData requestData = giantCatLogicInfo.CurrentRequestData[catKey];
        giantCatLogicInfo.CurrentRequestData.Remove(catKey);
        // Overwriting the completed key moves the chain forward, because the next status check
        // builds the following step from it.
        if (giantCatLogicInfo.CompleteRequestData.ContainsKey(catKey))
        {
            giantCatLogicInfo.CompleteRequestData[catKey] = requestData.requestKey;
        }
        else
        {
            giantCatLogicInfo.CompleteRequestData.Add(catKey, requestData.requestKey);
        }
        giantCatLogicInfo.SetDirty();

        OnGiantCatCompleteRequest?.Invoke(catKey, requestData);

        Dictionary<string, string> args = new Dictionary<string, string>();
        args.Add("RequestID", requestData.requestKey);
        args.Add("RequestTime", GetNowTime().ToString());
        SDKManager.Log("CatRequestComplet", args);
    }

    private bool IsSameDay(DateTime d0, DateTime d1)
    {
        // Compares calendar dates only, ignoring time of day, so 23:59 and 00:01 the next day
        // count as different days.
        if (d0.Year == d1.Year && d0.Day == d1.Day && d0.Month == d1.Month)
        {
            return true;
        }
        return false;
    }

    private bool CheckIsHaveRequestData(string catKey)
    {
        if (Player.giantCatLogicInfo.CurrentRequestData.ContainsKey(catKey))
        {
            return true;
        }
        else { return false; }
    }

    /// <summary>
    /// Returns the number after the last underscore of the last completed key, e.g. 3 for
    /// GiantCat_A_3, or 0 when nothing is completed.
    /// </summary>
    public int GetRequestCompleteNum(string catKey)
    {
        var giantCatLogicInfo = Player.giantCatLogicInfo;
        if (giantCatLogicInfo.CompleteRequestData.ContainsKey(catKey))
        {
            string[] keyParts = giantCatLogicInfo.CompleteRequestData[catKey].Split('_');
            return int.Parse(keyParts[keyParts.Length - 1]);
        }
        return 0;
    }
    #endregion

    /// <summary>
    /// 获取该猫猫参与刷新的总次数
    /// </summary>
    /// <param name="catKey"></param>
    public int GetApearTimes(string catKey)
    {
        var dic = Player.giantCatLogicInfo.ApearedGreatCat;
        // A cat never counted reports 0.
        if (dic.ContainsKey(catKey)) { return dic[catKey]; }
        return 0;
    }
    /// <summary>
    /// 调用该方法时为该猫猫获得的刷新总次数加一
    /// </summary>
    /// <param name="catKey"></param>
    public void AddApearTimes(string catKey)
    {
        // catKey is checked against the config, and a key with no row throws
        // NullReferenceException. A missing counter is created at 0 before the increment.
        List<PeopleDataGenerate> peopleDataGenerates = DataGenerateManager<PeopleDataGenerate>.GetAllDataListByMatch(x => x.m_key == catKey);
        if(peopleDataGenerates == null || peopleDataGenerates.Count == 0)
        { throw new System.NullReferenceException($"尝试添加catKey={catKey}相关用户数据，但是该key值在配置表中不存在"); }

        var giantCatLogicInfo = Player.giantCatLogicInfo;
        if (!giantCatLogicInfo.ApearedGreatCat.ContainsKey(catKey)) { giantCatLogicInfo.ApearedGreatCat.Add(catKey, 0); }
        giantCatLogicInfo.ApearedGreatCat[catKey] += 1;
        giantCatLogicInfo.SetDirty();
    }  
}
