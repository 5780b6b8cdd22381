/*
 * Plain data records for player state, friend lists and analytics event names, with one lookup
 * method. PlayerFriendsData keeps separate lists for current friends, deleted friends, incoming
 * requests, help requests and recommendations. GetDeleteFriendInfo searches only the deleted list,
 * matching the ID inside each entry's userData. UserData records also fill the help and
 * recommendation lists directly. PlayerInfo holds the economy and progress state: many of its
 * instance fields start from its own constants, and its skillInfos list holds SkillInfo records.
 */
using System.Collections.Generic;

public class PlayerFriendsData
{
    //奖钻信息
    public int currentDiamond = 0;
    public int maxCanGetDiamond;
    public int maxAddFriendNum;

    //列表和申请
    public List<FriendInfoData> myFriends = new List<FriendInfoData>();
    public List<FriendInfoData> myDeleteFriends = new List<FriendInfoData>();
    public List<FriendInfoData> askAddFriend = new List<FriendInfoData>();
    /// <summary>
    /// These two lists hold UserData directly, while the three lists above hold FriendInfoData
    /// entries whose userData carries the ID.
    /// </summary>
    public List<UserData> friendAskHelp = new List<UserData>();
    public List<UserData> recommendFriends = new List<UserData>();
    public List<string> recommendFriendsMarkAdd = new List<string>();

    /// <summary>
    /// 获取已删除好友的相关信息
    /// </summary>
    /// <param name="userID"></param>
    /// <returns></returns>
    public FriendInfoData GetDeleteFriendInfo(string userID)
    {
        // Linear scan in list order: the first entry whose ID matches is returned, so a later
        // duplicate is never reached. An empty list or no match gives null. Each entry's userData
        // must be non-null because its ID is read without a check.
        foreach (FriendInfoData info in myDeleteFriends)
        {
            // String == compares ordinally and case-sensitively, so "abc" does not match "ABC"; a
            // null userID matches only an entry whose ID is also null.
            if (info.userData.ID == userID)
            {
                return info;
            }
        }
        return null;
    }
}

/// <summary>
/// Every member is a const string, and C# copies const values into each place that uses them, so a
/// changed value reaches other assemblies only after they are rebuilt. The string text, not the
/// field name, is what any comparison or report sees.
/// </summary>
public class ReportInfo
{
    // 广告数据统计
    public const string c_AD_OutlineReward = "AD_OutlineReward";
    public const string c_AD_Diamond = "AD_Diamond";
    public const string c_AD_DiamondStart = "AD_DiamondStart";
    public const string c_AD_Eureka = "AD_Eureka";
    public const string c_AD_MiaoMiao2 = "AD_MiaoMiaoDouble";
    public const string c_AD_MiaoMiaoPhy = "AD_MiaoMiaoPhyStart";
    public const string c_AD_MiaoMiaoPhyEnd = "AD_MiaoMiaoPhyEnd";
    public const string c_AD_NotEnough = "AD_NotEnough";
    public const string c_AD_SkillLvUpNotEnoughFish = "AD_SkillLvUpNotEnoughFish";
    public const string c_AD_SignIn = "AD_SignIn";
    public const string c_AD_BuildingSpeedUp = "AD_BuildingSpeedUp";
    public const string c_AD_Retroactive = "AD_Retroactive";
    public const string c_AD_NextLoginReward = "AD_NextLoginReward";
    public const string c_AD_SkillCD = "AD_SkillCD";
    public const string c_AD_GreatnessAward = "AD_GreatnessAward ";
    public const string c_AD_BreakCreateCat = "AD_BreakCreateCat ";

    //游戏内统计
    public const string c_Game_ClaimCivilization = "ClaimCivilization ";
    public const string c_Game_Building_Unlock = "Game_Building_Unlock";                       //游戏内建筑解锁行为
    public const string c_Game_StartingBuilding_LevelUp = "Game_StartingBuilding_LevelUp";     //游戏内建筑升级行为
    public const string c_Game_EndBuilding_LevelUp = "Game_EndBuilding_LevelUp";               //游戏内建筑升级行为
    public const string c_Game_BuildingSpeedUp = "BuildingSpeedUp ";

    public const string c_Game_DevelopTree_Unlock = "Game_DevelopTree_Unlock";                 //游戏内研发解锁行为
    public const string c_Game_DevelopTree_LvUp = "Game_DevelopTree_LevelUp";                   //游戏内研发升级行为
    public const string c_Game_MiaoMiao = "Game_MiaoMiao";                                     //游戏内喵喵工作站操作
    public const string c_Game_MiaoMiao_Mul = "Game_MiaoMiaoMul";                                     //游戏内倍率次数统计
    public const string c_Game_FlotageClick = "Game_FlotageClick";                             //游戏内漂浮物点击
    public const string c_Game_Migrate = "Game_Migrate";

    public const string c_Game_SpaceMigrate = "Game_SpaceMigrate";                             //游戏内空间转移

    public const string c_Game_AddFriend = "Game_AddFriend";                                   //游戏内添加好友
    public const string c_Game_AskHelp = "Game_AskHelp";                                       //游戏内请求支援
    public const string c_Game_AgreeHelp = "Game_AgreeHelp";                                   //游戏内响应支援

    public const string c_Game_JumpGuide = "Game_JumpGuide";

    public const string c_Game_BuyGoods = "Game_BuyGoods";
    public const string c_Game_PlayerData = "Game_PlayerData";
    public const string c_Game_WantChangeDiamond = "WantChangeDiamond";

    public const string c_Game_FriendIntimacy = "FriendIntimacy";
    public const string c_Game_FriendIntimacyReward = "FriendIntimacyReward";

    public const string c_Game_ExploreStart = "ExploreStart";
    public const string c_Game_ExploreStop = "ExploreStop";
    public const string c_Game_ExploreEnd = "ExploreEnd";

    public const string c_Game_OpenStore = "OpenStore";
    public const string c_Game_CloseAnnouncementWindow = "CloseAnnouncementWindow";


    //游戏打开和登录
    public const string c_Game_Loading = "Game_Loading";                                       //游戏打开
    public const string c_Game_Login = "Game_Login";                                           //游戏登录

    public const string c_Game_SetFirstName = "Game_SetFirstName";
    public const string c_Game_InEra = "Game_InEra";               //游戏剧情进行等阶段统计
    
    public const string c_Game_InEraByCivilization = "Game_InEraByCivilization";               //游戏剧情进行等阶段统计
    public const string c_Game_UnlockGreatCat = "Game_UnlockGreatCat";      //解锁伟人猫
    public const string c_Game_FirstPurchaseReward = "Game_FirstPurchaseReward";      //首次累计购买奖励
    public const string c_Game_AddFriendByCode = "Game_AddFriendByCode";      //邀请码添加好友
    public const string c_Game_AddFriendByRecommend = "Game_AddFriendByRecommend";      //系统推荐添加好友
    public const string c_Game_TutorialMissionComplete = "Game_TutorialMissionComplete";      //引导任务的完成
    public const string c_Buy_Population = "Buy_Population";      
    public const string c_Buy_Energy = "Buy_Energy";      
    public const string c_Buy_OutLineReward = "Buy_OutLineReward";      
    public const string c_Buy_RareMetal = "Buy_RareMetal";      

    //好友数量
    public const string c_Game_AllFriend5 = "Game_AllFriend5";                                 //全部好友达到5个
    public const string c_Game_AllFriend10 = "Game_AllFriend10";                                 //全部好友达到10个
    public const string c_Game_AllFriend20 = "Game_AllFriend20";                                 //全部好友达到20个



    //技能系统
    public const string c_Game_UseSkill = "Game_UseSkill";                                         // 使用技能
    public const string c_Game_SkillLvUp = "Game_SkillLvUp";                                         // 技能升级


 

    public const string c_Game_CatRequestStart      = "CatRequestStart";
    public const string c_Game_CatRequestComplete    = "CatRequestComplet";
    public const string c_Game_CatRequestTimeOut = "CatRequestTimeOut";

    public const string c_Game_LoginRequest = "Game_LoginRequest";                                     //发起请求
    public const string c_Game_LoginRequestReceived = "Game_LoginRequestReceived";                     //收到请求回应

    public const string c_Game_UserCheatClick = "Game_UserCheatClick";

    //错误统计
    public const string c_Error_HotUpdateError = "Error_HotUpdateErrror";                            //热更新错误统计
    public const string c_Error_ServerError = "Error_ServerError";                                   //服务器错误统计



    public const string c_Guide_FirstButton = "Guide_FirstButton";                                   
    public const string c_Guide_BuildingMenu = "Guide_BuildingMenu";
    public const string c_Guide_BuidCave = "Guide_BuidCave";    
    public const string c_Guide_DevelopMenu = "Guide_DevelopMenu";  
    public const string c_Guide_StonewareLvUp = "Guide_StonewareLvUp";
    public const string c_Guide_BackBuildingMenu = "Guide_BackBuildingMenu";
    public const string c_Guide_MiaoMiaoMenu = "Guide_MiaoMiaoMenu";
    public const string c_Guide_MiaoMiaoWork = "Guide_MiaoMiaoWork";
    public const string c_Guide_EventMenu = "Guide_EventMenu";
    public const string c_Guide_EventReward = "Guide_EventReward";
    public const string c_Guide_BackDevelopMenu = "Guide_BackDevelopMenu";
    public const string c_Guide_ForagingLvUp = "Guide_ForagingLvUp";
    public const string c_Guide_MiaoMiaoMenu2 = "Guide_MiaoMiaoMenu2";
    public const string c_Guide_MiaoMiaoWork2 = "Guide_MiaoMiaoWork2";
    public const string c_Guide_End = "Guide_End";

}






/// <summary>
/// One record per skill in PlayerInfo.skillInfos. The remote debug commands overwrite cdTime on
/// every record and print key, unlock, usefulTime and cdTime.
/// </summary>
public class SkillInfo
{

    public string key;

    /// <summary>
    /// 服务器时间
    /// </summary>
    public float cdTime = 0f;

    /// <summary>
    /// 服务器时间
    /// </summary>
    [NotJsonSerialized]
    public float usefulTime = 0f;

    /// <summary>
    /// 技能是否解锁
    /// </summary>
    public bool unlock = false;
    /// <summary>
    /// 技能已费看广告激活的次数
    /// </summary>
    public int adTimes = 0;


    /// <summary>
    /// Has no initializer: it is 0 after the parameterless constructor and 1 after the
    /// five-argument one, which takes no level parameter.
    /// </summary>
    public int level;


    /// <summary>
    /// Leaves every field at its initializer: key null, cdTime and usefulTime 0, unlock false,
    /// adTimes 0 and level 0.
    /// </summary>
    public SkillInfo()
    {

    }

    /// <summary>
    /// Copies the five arguments as given, with no range checks, and always starts level at 1
    /// whatever the other values are.
    /// </summary>
    public SkillInfo(string key, float cdTime, float usefulTime, bool unlock, int adTimes)
    {
        this.key = key;
        this.cdTime = cdTime;
        this.usefulTime = usefulTime;
        this.unlock = unlock;
        this.adTimes = adTimes;
        this.level = 1;
    }

}
//当前区域的信息
public class UserData
{
    /// <summary>
    /// GetDeleteFriendInfo matches on this field through FriendInfoData.userData.
    /// </summary>
    public string ID;//ID
    public string nickName;//昵称
    public string inviteCode;//邀请码
    public int diamond;//钻石
    public int renameTimes;//改名次数
    public Era era;//当前时代
    public string population;//小鱼干
    /// <summary>
    /// Builds a new BigNumber from the stored string on every read and returns its
    /// scientific-notation text. The field itself keeps the raw string, so display code reads this
    /// property instead.
    /// </summary>
    public string Population => new BigNumber(population).ToScientificString();
    public string popuAddSpeed;//当前小鱼干的增加速度
    public int migrantPlanetsNum;//当前移民的星球数量
    public string headPortrait;//头像
    public bool onlineState;//上线状态

    /// <summary>
    /// Created empty with the object, so it is not null on a fresh instance.
    /// </summary>
    public List<string> greatestWonderData = new List<string>();//喵喵伟人数据
}

public class LoginInfo
{
    public string loginType;
}
/// <summary>
/// Instance fields start from the constants declared at the top. A new record therefore begins with
/// population 600, phy 3 of a maximum 3, roulette multiplier 1 under a cap of 5, and the base fish
/// amounts. The constants stay fixed while the instance copies change.
/// </summary>
public class PlayerInfo
{
    //基础数值
    public const int c_startPopulation = 600;
    /// <summary>
    /// Same 600 as c_startPopulation but a separate value, so editing one does not change the
    /// other.
    /// </summary>
    public readonly static BigNumber afterMigrationPopulation = new BigNumber(600);//星球转移保底小鱼干

    public const int c_maxRouletteMul = 5;
    public const float c_phyStep = 300f;
    public const float c_phyAdd = 1f;
    /// <summary>
    /// Float while c_phyMax is int; both are 3, so phy starts equal to maxPhy.
    /// </summary>
    public const float c_phy = 3f;
    public const int c_phyMax = 3;
    public const int c_rouletteEnergy1Max = 8;
    public const int c_rouletteEnergy2Max = 5;
    public const int c_baseDropFish = 100;//每个喵喵捉鱼迈乌数量
    public const int c_baseFlotageFish = 10;//每个漂浮物获得的迈乌数量
    public const int c_baseClickAddSpeed = 15;//每次点击喵喵获得的迈乌数量
    //基础数值

    public int maxOutLineTime = 1800;//最大离线挂机时间

    public float surplusRewardTime = 60f;//剩余的挂机时长，可以领取离线收益


    public int maxWorkingProject = 2;//最大工作标题
    public float miaoMiaoPupuByMigration;//转移星球对喵喵协作效率的增加系数

    //科技
    public BigNumber population = new BigNumber(c_startPopulation);//当前的小鱼干数量
    public BigNumber popuAddSpeed = new BigNumber(1);//计入工作标题后的总时间
    public BigNumber popuAddSpeed_NoBuild = new BigNumber(0);//手动增加速度
    /// <summary>
    /// Starts from the literal 15, the same number as c_baseClickAddSpeed but not tied to it, so
    /// editing the constant leaves this start unchanged.
    /// </summary>
    public BigNumber miaoMiaoPupu = new BigNumber(15);//一次点击累计增加标题前的增加量  
    public float miaoMiaoPupuByEvent;//由于天气记性的额外增加
    public float miaoMiaoPupuByGreatCat;//动物大厦对协作效率的增加系数
    public float efficiencyByEvent;//由于事件影响的喵喵捉鱼迈乌效率加成系数
    /// <summary>
    /// Seeded from c_baseDropFish (100). flotageReward below is seeded from c_baseFlotageFish (10)
    /// in the same way.
    /// </summary>
    public BigNumber catDropFish = new BigNumber(c_baseDropFish);//一个喵喵掉落的基础鱼干数量
    public int workingProject;//当前在工作的工作标题数目
    public float offlineRevenueAdditionByMigration = 1f;//移民时的离线收益增加比
    public float onlineRevenueAdditionByMigration = 1f;//星球转移时的在线收益比
    /// <summary>
    /// Both dictionaries start empty rather than null, so lookups need only handle a missing key.
    /// </summary>
    public Dictionary<string, float> flotageRewardMul = new Dictionary<string, float>();//漂浮物收益由于天气影响的增加比
    public float flotageRewardByMigration;//移民时的漂浮物收益加成
    public Dictionary<string, float> flotageBuffAdd = new Dictionary<string, float>();//漂浮物收益由于 拦网Buff天赋之类的 增加比
    public float flotageOutputByEvent;//漂浮物增加的暂时时间，直接累加在总时间上
    public float flotageOutputByGreatPeople;//升级特定建筑帮助的漂浮物增加时间，直接累加在总时间上
    public BigNumber flotageReward = new BigNumber(c_baseFlotageFish);//漂浮物需要掉落的数量
    public float friendOutoutAdd;//好友系统带来的建筑生产速度增加，直接叠加到建筑周期减少上


    public List<string> rewardByReadBuildingDescription = new List<string>();//随棋宠物解谜

    public List<BuildingInfo> buildingInfos = new List<BuildingInfo>();//建筑信息数组
    public List<BuildingEffect> buildingEffects = new List<BuildingEffect>();//建筑的额外乘算倍率类型数组

    public string era;//当前所处于的时代
    public int civilizationPoint;//文明值
    public int diamond;//钻石值
    public float diamondAdTime = 0;//广告时间
    public bool lookedOutlineAD = false;//是否看过离线奖励广告
    public float increaseAllProduction;//所有建筑增加的生产效率
    public float buildingOutPutByGreatCat;//长生猫神庙提升建筑生产周期
    public int rareMetals;//稀有金属
    public int rareMetalsUseful;//稀有金属
    public float phyTimer;//体力的计时器
    public float maxWorkerRatio = 1f;//喵喵工作站加速建建筑的最大比例 1 实际的 0.2 表示 20%
    public Dictionary<string, int> weightAdd = new Dictionary<string, int>();//进行百分比添加影响的建筑体重比
    /// <summary>
    /// maxRouletteMul starts at c_maxRouletteMul (5) and rouletteMul at 1, so a new record can rise
    /// from 1 up to 5.
    /// </summary>
    public int maxRouletteMul = c_maxRouletteMul;//抽卡机能量轮盘上能达到的最大最大倍率
    public int rouletteMul = 1;//抽卡机能量轮盘的当前转盘倍率 1起步
    public int rouletteEnergy1;//抽卡机能量轮盘120的数量
    public int rouletteEnergy2;//抽卡机能量轮盘180的数量
    /// <summary>
    /// phyStep, phyAdd, phy and maxPhy each copy their matching constant at construction.
    /// </summary>
    public float phyStep = c_phyStep;//每个体力回复需要的时间
    public float phyAdd = c_phyAdd;//每次回复的体力数量
    public float phy = c_phy;//当前的体力数量
    public int maxPhy = c_phyMax;//最大体力数量
    public int migrantPlanetsNum;//已经移民的星球数量
    public float migrantCost = 1f;//进行星球迁移的体力花费
    public BigNumber migrantSpaceCost = new BigNumber(1);//进行空间穿梭的小鱼干花费
    public float buildEff_migration = 1f;//星球迁移时的工作效率加成值
    /// <summary>
    /// Starts empty. The remote reset command clears it outright, and the CD command writes cdTime
    /// on each entry.
    /// </summary>
    public List<SkillInfo> skillInfos = new List<SkillInfo>();//所有技能的信息数组



    /// <summary>
    /// The remote tutorial commands write these fields directly. Setting an order also clears
    /// tutorialProgress to an empty string, and setting progress stores a number as text.
    /// </summary>
    public string tutorialProgress;
    /// <summary>
    /// Starts at 1, not 0.
    /// </summary>
    public int tutorialOrder = 1;
    public bool hasClaimFastCreateTime;

    public int startTime;////通关时间
    /// <summary>
    /// Starts at -1 rather than 0, so a new record can be told apart from one holding a zero time.
    /// </summary>
    public double offLineTime = -1;//离线时间
    public bool getOutLineReward = false;//是否领取过这次的领取过离线收益
    /// <summary>
    /// These three have no initializer, so unlike the other lists here they are null on a new
    /// instance until assigned.
    /// </summary>
    public List<BuildReportInfo> buildReportInfo;//建筑差值数据
    public PopulationReportInfo populationReportInfo; //差值小鱼干数量统计
    public List<DevelopReportInfo> developReportInfos;//差值研发数据

}
