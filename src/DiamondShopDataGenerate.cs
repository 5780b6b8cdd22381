/*
 * Maps one "DiamondShopData" row onto fields: name and Icon strings, integer num and price, and
 * the FirstBuyDouble flag read with GetBool. The key-only overload resolves the table and rejects
 * unknown keys before assigning anything; the table overload indexes the given table directly.
 */
using System;
using UnityEngine;

public class DiamondShopDataGenerate : DataGenerateBase
{
    public string m_key;

    public string m_name;

    public int m_num;

    public int m_price;

    public string m_Icon;

    public bool m_FirstBuyDouble;
    public override void LoadData(string key)
    {
        DataTable data = DataManager.GetData("DiamondShopData");
        if (!data.ContainsKey(key))
            throw new Exception("DiamondShopDataGenerate LoadData Exception Not Fond key ->" + key + "<-");
        SingleData single = data[key];
        this.m_key = key;
        this.m_name = single.GetString("name");
        this.m_num = single.GetInt("num");
        this.m_price = single.GetInt("price");
        this.m_Icon = single.GetString("Icon");
        this.m_FirstBuyDouble = single.GetBool("FirstBuyDouble");
    }
    /// <summary>
    /// Same six assignments as the key overload but without the key check.
    /// </summary>
    public override void LoadData(DataTable table, string key)
    {
        SingleData single = table[key];
        this.m_key = key;
        this.m_name = single.GetString("name");
        this.m_num = single.GetInt("num");
        this.m_price = single.GetInt("price");
        this.m_Icon = single.GetString("Icon");
        this.m_FirstBuyDouble = single.GetBool("FirstBuyDouble");
    }
}
