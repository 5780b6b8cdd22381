/*
 * Builds a game-side sign-in record from a plain SignInData: the constructor copies the base
 * counters and itemDatas, then wraps each entry of itemDatas in a GameSignInItemData and adds it
 * to gameItemDatas in the same order.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSignInData:SignInData
{
    public List<GameSignInItemData> gameItemDatas = new List<GameSignInItemData> ();


    public GameSignInData ()
    {
    }

    public GameSignInData (SignInData data)
    {
        batchSignInTimes = data.batchSignInTimes;
        todaySignInIndex = data.todaySignInIndex;
        batchTotalRetroactiveTimes = data.batchTotalRetroactiveTimes;
        batchNowRetroactiveTimes = data.batchNowRetroactiveTimes;
        itemDatas = data.itemDatas;
        leftTimeNextSign = data.leftTimeNextSign;
        for (int i = 0; i < itemDatas.Count; i++)
        {
            gameItemDatas.Add (new GameSignInItemData (itemDatas [i]));
        }
    }

}
