/*
 * Keeps the local save files in step with a copy on the server. StartCheck reads the local
 * version, or uses zero when the MD5 check fails, and sends it. OnCheckRecord then either keeps
 * the local data or writes each downloaded data type over it, and sets isCheckEnd once it is done.
 * After that, while the player is logged in and canStartSaveSend is true, three timers driven by
 * the application update save player info, report player state and upload every record file under
 * a raised version. On quit the three callbacks run once more, each behind its own login and check
 * guard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Globalization;

public static class LocalRecordController
{
    /// <summary>
    /// The local save version. StartCheck reads it, each SendRecord raises it by one, and a
    /// completed download sets it to the server's value.
    /// </summary>
    public static int localRecordVesion = 0;
    /// <summary>
    /// Gates every save, report and upload. It stays false until OnCheckRecord has settled the
    /// server check.
    /// </summary>
    public static bool isCheckEnd = false;

    public static CallBack OnEndCheck;

    /// <summary>
    /// The timers do nothing until this is true, but OnAppQuit runs the callbacks whatever its
    /// value.
    /// </summary>
    public static bool canStartSaveSend = false;
    /// <summary>
    /// Runs when Unity loads. It subscribes to the check reply, quit and update, then registers
    /// three timers with delays of 20, 20.8 and 21 seconds. Each timer first fires after an eighth
    /// of its delay (2.5, 2.6 and 2.625 s), so the local save comes before the state report, and
    /// the report comes before the upload.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void Init()//玩家数据管理工具类
    {
        GlobalEvent.AddTypeEvent<CheckRecord2Client>(OnCheckRecord);
        ApplicationManager.s_OnDestroy += OnAppQuit;
        ApplicationManager.s_OnApplicationUpdate += OnAppUpdate;

        updateEvents.Add(new TempUpdateEvent(UploadTimeDelay, () =>
        {
            SaveConfigData();
        }));
        updateEvents.Add(new TempUpdateEvent(UploadTimeDelay + 0.8f, () =>
        {
            SendPlayerState();
        }));
        updateEvents.Add(new TempUpdateEvent(UploadTimeDelay + 1.0f, () =>
        {
            SendRecord();
        }));

    }


    static void OnAppUpdate()
    {
        // Ticks every timer once per application update.
        foreach (var updateEvent in updateEvents)
        {
            updateEvent.Update();
        }
    }
    // 保存配置文件到本地mirror数据
    public static void SaveConfigData()
    {
        // Nothing is written before login or before the server check ends, so the local files are
        // not saved while a download may still be replacing them.
        if (!LoginGameController.IsLogin || !isCheckEnd)
        {
            return;
        }
        // Era state is copied into player info first, so the write that follows includes it.
        EraManager.Instance.SaveToPlayerInfo();
        PlayerDataManager.s_PlayerDataManager.WritePlayerInfo();
    }

    /// <summary>
    /// 保存发送超大数
    /// </summary>
    public static void SendPlayerState()
    {
        if (!NetClientManager.IsConnect || !LoginGameController.IsLogin || !isCheckEnd)
        {
            return;
        }
        // The same figures go out twice: first to the game server as PlayerData2Server, then as a
        // report event with extra fields. The large values are turned into text with
        // ToScientificString, passing 10.
        NetClientManager.SendMessage(new PlayerData2Server()
        {
            era = EraManager.Instance.NowEraType,
            population = PlayerInfoManager.Instance.PlayerInfo.population.ToScientificString(10),
            popuAddSpeed = PlayerInfoManager.Instance.PlayerInfo.popuAddSpeed.ToScientificString(10),
            migrantPlanetsNum = PlayerInfoManager.Instance.PlayerInfo.migrantPlanetsNum,
            greatestWonderData = GreatestWonderManager.Instance.GetUnlockedWonders()
        });

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("diamond", PlayerInfoManager.Instance.GetDiamond().ToString());
        parameters.Add("era", EraManager.Instance.NowEraType.ToString());
        parameters.Add("population", PlayerInfoManager.Instance.PlayerInfo.population.ToScientificString(10));
        parameters.Add("popuAddSpeed", PlayerInfoManager.Instance.PlayerInfo.popuAddSpeed.ToScientificString(10));
        parameters.Add("migrantPlanetsNum", PlayerInfoManager.Instance.PlayerInfo.migrantPlanetsNum.ToString());
        parameters.Add("rareMetals", PlayerInfoManager.Instance.PlayerInfo.rareMetalsUseful.ToString());
        // The three player-add values are cast to int before conversion to text, so any fraction
        // is dropped.
        parameters.Add("PlayerInfoType_Building", ((int)PlayerInfoManager.Instance.GetPlayerAdd3(PlayerInfoType.Building)).ToString());
        parameters.Add("PlayerInfoType_MiaoMiao", ((int)PlayerInfoManager.Instance.GetPlayerAdd3(PlayerInfoType.MiaoMiao)).ToString());
        parameters.Add("PlayerInfoType_Floatge", ((int)PlayerInfoManager.Instance.GetPlayerAdd3(PlayerInfoType.Floatge)).ToString());
        ReportController.ReportEvent("Game_PlayerData", parameters);
    }


    /// <summary>
    /// 应用推出保存数据
    /// </summary>
    static void OnAppQuit()
    {
        // Each callback runs once here without the timer countdown or the canStartSaveSend gate.
        // Each callback still checks login and the server check itself.
        foreach (var updateEvent in updateEvents)
        {
            updateEvent.RunCallBack();
        }
        Debug.Log("游戏退出保存");
    }

    private static void OnCheckRecord(CheckRecord2Client e, params object[] args)
    {
        Debug.Log(string.Format("[存档] 服务器存档版本号:{0}", e.localRecordVesion));
        // When the server version is not newer, the local save stands and nothing is downloaded.
        // The check ends here.
        if (e.localRecordVesion <= localRecordVesion)
        {
            isCheckEnd = true;
            if (OnEndCheck != null)
            {
                OnEndCheck();
            }
            return;
        }
        // Each message carries one data type. The check ends only on the message flagged
        // completeUpdateState, which also stores the server's version locally.
        Debug.Log("下载存档：" + e.dataType);
        UpdateLocalRecordData(e.dataType, e.value);
        if (e.completeUpdateState)
        {
            Debug.Log("下载到的存档版本:" + e.localRecordVesion);
            localRecordVesion = e.localRecordVesion;
            // The group and key are the same name; this is the record StartCheck reads back.
            Player.recordManager.SaveRecord(VisonRName, VisonRName, localRecordVesion);
            isCheckEnd = true;
            if (OnEndCheck != null)
            {
                OnEndCheck();
            }
        }
    }

    static void UpdateLocalRecordData(string dataType, string data)
    {
        Debug.Log("Data:" + data);
        byte[] recordData = null;
        // A trailing "$" marks data compressed before Base64 encoding, which is the form
        // GetLocalRecordData writes. "abc$" is cut to "abc", decoded and then decompressed. Text
        // without the mark is decoded only.
        if (data.EndsWith("$"))
        {
            data = data.Remove(data.Length - 1);
            Debug.Log("after remove Data:" + data);
            recordData = Convert.FromBase64String(data);
            recordData = ZipUtils.DecompressBytes(recordData);
        }
        else
        {
            recordData = Convert.FromBase64String(data);
        }
        // The decoded bytes replace the local save stored under that data type.
        MirrorSaveManager.Instance.OverwriteLocalSave(dataType, recordData);
    }
    /// <summary>
    /// Names the per-user folder under PathDir that GetLocalRecordData reads. StartCheck sets it.
    /// </summary>
    private static string UserID = "";
    public static void StartCheck(string userID)
    {
        UserID = userID;
        Dictionary<string, string> unMatchRecord = null;
        // 先进行MD5校验通过，再验证版本好，潜在逻辑，有问题
        if (Player.recordManager.CheckSaveFileMD5(out unMatchRecord))
        {
            localRecordVesion = Player.recordManager.GetRecord(VisonRName, VisonRName, 0);
            Debug.Log("MD5 校验通过 本地存档版本 localRecordVesion :" + localRecordVesion);
            // SendRecord writes the text in the invariant culture; a text written under another
            // culture does not parse and leaves lastTime unset, so the check still goes on.
            DateTime.TryParse(Player.recordManager.GetRecord(VisonRName, LastSendTime, DateTime.Now.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lastTime);
        }
        else
        {
            localRecordVesion = 0;
            Debug.Log("MD5 校验失败");
        }
        // The reply arrives as CheckRecord2Client and is handled by OnCheckRecord.
        NetClientManager.SendMessage(new CheckRecord2Server()
        {
            localRecordVesion = localRecordVesion
        });
    }
    /// <summary>
    /// The record group and key for the save version. LastSendTime is a second key in the same
    /// group, holding the time of the last upload.
    /// </summary>
    private const string VisonRName = "VisonRName";
    private const string LastSendTime = "LastSendTime";

    /// <summary>
    /// The files for one user sit in PathDir, then the user id, then "/".
    /// </summary>
    public static string PathDir = Application.persistentDataPath + "/Record/";
    static List<TempUpdateEvent> updateEvents = new List<TempUpdateEvent>();
    static float UploadTimeDelay = 20;
    /// <summary>
    /// A repeating countdown. It first fires after an eighth of its delay, then after every full
    /// delay. Time is counted only on ticks where login, the server check and canStartSaveSend all
    /// allow it.
    /// </summary>
    public class TempUpdateEvent
    {
        float uploadTimeDelay = 20f;
        System.Action callBack;
        public float tempTime = 0;
        public TempUpdateEvent(float uploadTimeDelay, System.Action callBack)
        {
            this.uploadTimeDelay = uploadTimeDelay;
            this.callBack = callBack;
            // For a 20 s delay, the first firing comes after 2.5 s of counted time.
            tempTime = uploadTimeDelay / 8;
        }
        public void Update()
        {
            if (!LoginGameController.IsLogin || !isCheckEnd || !canStartSaveSend)
            {
                return;
            }
            // The callback fires on the first tick after the time reaches zero, and the overshoot
            // is not carried over. Each period is therefore the delay plus up to one frame.
            if (tempTime <= 0)
            {
                RunCallBack();
                tempTime = uploadTimeDelay;
                return;
            }
            tempTime -= Time.deltaTime;
        }

        /// <summary>
        /// OnAppQuit also calls this directly, skipping the countdown.
        /// </summary>
        public void RunCallBack()
        {
            if (callBack != null)
            {
                callBack();
            }
        }

    }

    /// <summary>
    /// 发送存档
    /// </summary>
    public static void SendRecord()
    {
        if (!NetClientManager.IsConnect || !LoginGameController.IsLogin || !isCheckEnd)
        {
            return;
        }
        // The version is raised and stored before sending, so every file in this batch goes out
        // with the newly stored version.
        localRecordVesion++;
        Player.recordManager.SaveRecord(VisonRName, VisonRName, localRecordVesion);
        Player.recordManager.SaveRecord(VisonRName, LastSendTime, DateTime.Now.ToString(CultureInfo.InvariantCulture));

        var dataList = GetLocalRecordData();
        foreach (var item in dataList)
        {
            // One message per file, all with the same version.
            NetClientManager.SendMessage(new UploadRecord2Server
            {
                localRecordVesion = localRecordVesion,
                dataType = item.Key,
                value = item.Value
            });
        }
    }

    static Dictionary<string, string> GetLocalRecordData()
    {
        Dictionary<string, string> records = new Dictionary<string, string>();
        // Every file in the user's folder is read. Its file name becomes the data type key.
        var localFileList = PathUtils.GetDirectoryFilePath(PathDir + UserID + "/");
        foreach (var filePath in localFileList)
        {
            string keyName = Path.GetFileName(filePath);
            // File bytes are compressed, Base64 encoded, and given a trailing "$", which
            // UpdateLocalRecordData takes as the compressed form.
            string data = Convert.ToBase64String(ZipUtils.CompressBytes(FileUtils.LoadByteFileByPath(filePath)));
            records.Add(keyName, data + "$");
        }
        return records;
    }


}

/// <summary>
/// Upload payload: one record file's text, with its data type and the version it belongs to.
/// </summary>
public class UploadRecord2Server
{
    public int localRecordVesion = 0;
    public string dataType;
    public string value;
}

/// <summary>
/// Purchase reply, raised on GlobalEvent by its type.
/// </summary>
public class BuyProp2Client : MessageClassInterface
{
    public int code;//如果购买速度服务器无法判断出来就显示加速
    public string key;
    public int number;
    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}

public class BuyProp2Server
{
    public string key;
    public int number;

    public BuyProp2Server(string key, int number)
    {
        this.key = key;
        this.number = number;
    }

    /// <summary>
    /// Sends a purchase request for number items of key.
    /// </summary>
    public static void BuyGood(string key, int number)
    {
        NetClientManager.SendMessage(new BuyProp2Server(key, number));
    }
}

/// <summary>
/// Holds two rank lists, one over everyone and one for the group; both start empty.
/// </summary>
public class RankData
{
    public List<RankItemData> allRankList = new List<RankItemData>();
    public List<RankItemData> groupRankList = new List<RankItemData>();
}
public class RankItemData
{
    public UserData userData;
    public int rank;
}

public class RankListData2Client : MessageClassInterface
{
    public List<RankItemData> allRankList = new List<RankItemData>();
    public List<RankItemData> groupRankList = new List<RankItemData>();

    public void DispatchMessage()
    {
        GlobalEvent.DispatchTypeEvent(this);
    }
}


// 请求排行榜信息
public class RankListData2Server
{
    /// <summary>
    /// 请求排行榜
    /// </summary>
    public static void AskRankList()
    {
        //发送自己的排行榜信息之前先发送自己的状态
        LocalRecordController.SendPlayerState();
        // SendPlayerState returns silently when the client is not connected, logged in or checked.
        // The rank request is sent in every case.
        NetClientManager.SendMessage(new RankListData2Server());
    }
}
