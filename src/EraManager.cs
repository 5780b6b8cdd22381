using System;

/// <summary>
/// The player's current era. It is kept in PlayerInfo.era as the EraData key; ChangeEra moves to
/// another era and raises OnUnlockEra.
/// </summary>
public class EraManager
{
    private static EraManager instance;
    public static EraManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EraManager();
            }
            return instance;
        }
    }

    public static CallBack<Era> OnUnlockEra;

    private string m_NowEra;

    private Era m_NowEraType = Era.None;

    /// <summary>
    /// The EraData key of the current era.
    /// </summary>
    public string NowEra
    {
        get { return m_NowEra; }
    }

    public Era NowEraType
    {
        get { return m_NowEraType; }
    }

    public void Init()
    {
        SetEra(PlayerInfoManager.Instance.GetPlayerInfoEra());
    }

    public void SaveToPlayerInfo()
    {
        PlayerInfoManager.Instance.PlayerInfo.era = m_NowEra;
    }

    /// <summary>
    /// Moves to the given era. Nothing happens when it is already the current one, so callers may
    /// ask for the first era again.
    /// </summary>
    public void ChangeEra(Era era)
    {
        if (era == m_NowEraType && m_NowEra != null)
        {
            return;
        }
        SetEra(era.ToString());
        SaveToPlayerInfo();
        if (OnUnlockEra != null)
        {
            OnUnlockEra(era);
        }
    }

    /// <summary>
    /// Back to the first era of the table (a new planet), without raising OnUnlockEra.
    /// </summary>
    public void ClearEra()
    {
        SetEra(DataGenerateManager<EraDataGenerate>.GetAllDataList()[0].m_key);
        SaveToPlayerInfo();
    }

    /// <summary>
    /// True when the current era is the given one or a later one.
    /// </summary>
    public bool NowEraIsReach(Era era)
    {
        return m_NowEraType >= era;
    }

    /// <summary>
    /// The current era compared with the era of the given EraData key.
    /// </summary>
    public EraComPare NowEraIsReach(string eraKey)
    {
        Era era = (Era)Enum.Parse(typeof(Era), eraKey);
        if (m_NowEraType < era)
        {
            return EraComPare.Less;
        }
        if (m_NowEraType == era)
        {
            return EraComPare.Equal;
        }
        return EraComPare.Greater;
    }

    public int GetNowEraIndex()
    {
        return DataGenerateManager<EraDataGenerate>.GetData(m_NowEra).m_Index;
    }

    private void SetEra(string key)
    {
        m_NowEra = key;
        m_NowEraType = (Era)Enum.Parse(typeof(Era), key);
    }
}
