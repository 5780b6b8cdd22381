using System;
using System.Collections.Generic;
using UnityEngine;

#region 数据结构
//迁移数据
[Serializable]
public class MigrateData
{
    //刷新移民的时间(备注:防止倒流中上线刷新数据)
    public long refreshMoveDay = 0;

    //刷新空间站的时间(备注:防止倒流中上线刷新数据)
    public long refreshSpaceDay = 0;

    //有什么移民星球
    public List<MigrateInfo> migrateInfos_Move = new List<MigrateInfo>();

    //有什么空间站
    public List<MigrateInfo> migrateInfos_Space = new List<MigrateInfo>();
}

//迁移信息
[Serializable]
public class MigrateInfo
{
    public MigrateType migrateType;
    public string nameKey;
    public string nameKey2;
    public string name;
    public string livableKey;
    public List<string> effectKey = new List<string>();

    /// <summary>
    /// This constructor leaves name unset. Only the three-argument one builds it.
    /// </summary>
    public MigrateInfo() { }

    public MigrateInfo(MigrateType migrateType,string nameKey,string nameKey2)
    {
        this.migrateType = migrateType;
        this.nameKey = nameKey;
        this.nameKey2 = nameKey2;

        // Planet names join two localized table entries. Station names append nameKey2 as-is. The
        // name is fixed at construction, so a later language change does not update it.
        if (migrateType == MigrateType.Migrate)//星球
        {
            name = LanguageManager.GetContentByKey(DataGenerateManager<MigrateNameDataGenerate>.GetData(nameKey).m_Name);
            name += LanguageManager.GetContentByKey(DataGenerateManager<MigrateNamePostfixDataGenerate>.GetData(nameKey2).m_Name);
        }
        else//空间站
        {
            name = LanguageManager.GetContentByKey(DataGenerateManager<SpaceMigrationNameDataGenerate>.GetData(nameKey).m_Name);
            name += nameKey2;
        }
    }
}
#endregion
