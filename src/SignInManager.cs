using System;

/// <summary>
/// Holds the sign-in page the server sent last, wrapped for the game (GameSignInData). Created on
/// first use, when it starts listening and asks the server for the page; every later page (a
/// claim, a new day) arrives through SignInController.
/// </summary>
public class SignInManager
{
    private static SignInManager instance;

    public static SignInManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SignInManager();
                instance.Init();
            }
            return instance;
        }
    }

    public static event Action<GameSignInData> OnGameSignInDataUpdate;

    public GameSignInData gameSignInData;
    public GameSignInItemData todayGameSignInItemData;

    private void Init()
    {
        SignInController.Init();
        SignInController.OnReceiveSignInData += OnReceiveSignInData;
        SignInController.GetSignInData();
    }

    public GameSignInItemData GetTodayItemData()
    {
        return todayGameSignInItemData;
    }

    private void OnReceiveSignInData(SignInData data)
    {
        gameSignInData = new GameSignInData(data);
        todayGameSignInItemData = gameSignInData.gameItemDatas.Find(x => x.index == data.todaySignInIndex);
        if (OnGameSignInDataUpdate != null)
        {
            OnGameSignInDataUpdate(gameSignInData);
        }
    }
}
