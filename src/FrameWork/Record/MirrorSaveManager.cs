using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using LitJson;
using UnityEngine;

/// <summary>
/// Records: one JSON file per record name, a key/value object inside, under
/// persistentDataPath/Record/&lt;userID&gt;/ (Instance, after Init with the logged-in user) or
/// Record/standard/ (standard, device-wide). The MD5 of every file it writes is kept in
/// Record/&lt;userID&gt;.md5, so a file changed behind its back fails CheckSaveFileMD5. Saves not
/// written at once are written at the end of the frame's update and on quit.
/// </summary>
public class MirrorSaveManager
{
    public static MirrorSaveManager Instance = new MirrorSaveManager();

    static MirrorSaveManager s_standard;

    public static MirrorSaveManager standard
    {
        get
        {
            if (s_standard == null)
            {
                s_standard = new MirrorSaveManager();
                s_standard.Init("standard");
            }
            return s_standard;
        }
    }

    string m_directory;
    string m_md5Path;
    Dictionary<string, JsonData> m_records = new Dictionary<string, JsonData>();
    HashSet<string> m_dirty = new HashSet<string>();

    static MirrorSaveManager()
    {
        ApplicationManager.s_OnApplicationUpdate += WriteAll;
        ApplicationManager.s_OnApplicationQuit += WriteAll;
    }

    static void WriteAll()
    {
        Instance.WriteDirty();
        if (s_standard != null)
        {
            s_standard.WriteDirty();
        }
    }

    public void Init(string userID)
    {
        WriteDirty();
        m_directory = Application.persistentDataPath + "/Record/" + userID + "/";
        m_md5Path = Application.persistentDataPath + "/Record/" + userID + ".md5";
        m_records.Clear();
    }

    public T GetRecord<T>(string recordName, string key, T defaultValue = default(T))
    {
        JsonData record = GetRecordData(recordName);
        if (record == null || !record.ContainsKey(key))
        {
            return defaultValue;
        }
        return (T)JsonUtils.FromJsonData(record[key], typeof(T));
    }

    /// <summary>
    /// The value, or null when there is none.
    /// </summary>
    public object GetRecord(string recordName, string key, Type type)
    {
        JsonData record = GetRecordData(recordName);
        if (record == null || !record.ContainsKey(key))
        {
            return null;
        }
        return JsonUtils.FromJsonData(record[key], type);
    }

    public void SaveRecord(string recordName, string key, object value, bool writeNow = false)
    {
        JsonData record = GetRecordData(recordName);
        if (record == null)
        {
            record = new JsonData();
            record.SetJsonType(JsonType.Object);
            m_records[recordName] = record;
        }
        record[key] = JsonUtils.ToJsonData(value);
        m_dirty.Add(recordName);
        if (writeNow)
        {
            WriteDirty();
        }
    }

    public void DeleteRecord(string recordName, bool writeNow = false)
    {
        m_records[recordName] = null;
        m_dirty.Add(recordName);
        if (writeNow)
        {
            WriteDirty();
        }
    }

    /// <summary>
    /// True when every save file still has the MD5 written with it (also when there is no save);
    /// otherwise the files that differ, with their present MD5.
    /// </summary>
    public bool CheckSaveFileMD5(out Dictionary<string, string> unMatched)
    {
        WriteDirty();
        unMatched = new Dictionary<string, string>();
        Dictionary<string, string> md5s = ReadMD5s();
        foreach (string path in PathUtils.GetDirectoryFilePath(m_directory))
        {
            string name = Path.GetFileName(path);
            string md5 = GetMD5(File.ReadAllBytes(path));
            string saved;
            if (!md5s.TryGetValue(name, out saved) || saved != md5)
            {
                unMatched.Add(name, md5);
            }
        }
        return unMatched.Count == 0;
    }

    /// <summary>
    /// Replaces a save file with the given content (a save from the server).
    /// </summary>
    public void OverwriteLocalSave(string recordName, byte[] fileBytes)
    {
        m_records.Remove(recordName);
        m_dirty.Remove(recordName);
        Directory.CreateDirectory(m_directory);
        File.WriteAllBytes(m_directory + recordName, fileBytes);
        Dictionary<string, string> md5s = ReadMD5s();
        md5s[recordName] = GetMD5(fileBytes);
        File.WriteAllText(m_md5Path, JsonUtils.ToJson(md5s));
    }

    JsonData GetRecordData(string recordName)
    {
        JsonData record;
        if (!m_records.TryGetValue(recordName, out record))
        {
            string path = m_directory + recordName;
            record = File.Exists(path) ? JsonMapper.ToObject(File.ReadAllText(path)) : null;
            m_records.Add(recordName, record);
        }
        return record;
    }

    void WriteDirty()
    {
        if (m_dirty.Count == 0)
        {
            return;
        }
        Directory.CreateDirectory(m_directory);
        Dictionary<string, string> md5s = ReadMD5s();
        foreach (string recordName in m_dirty)
        {
            string path = m_directory + recordName;
            JsonData record = m_records[recordName];
            if (record == null)
            {
                File.Delete(path);
                md5s.Remove(recordName);
                continue;
            }
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(record.ToJson());
            File.WriteAllBytes(path, bytes);
            md5s[recordName] = GetMD5(bytes);
        }
        m_dirty.Clear();
        File.WriteAllText(m_md5Path, JsonUtils.ToJson(md5s));
    }

    Dictionary<string, string> ReadMD5s()
    {
        return File.Exists(m_md5Path) ? JsonUtils.FromJson<Dictionary<string, string>>(File.ReadAllText(m_md5Path)) : new Dictionary<string, string>();
    }

    static string GetMD5(byte[] bytes)
    {
        return BitConverter.ToString(MD5.HashData(bytes)).Replace("-", "");
    }
}
