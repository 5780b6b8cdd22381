/*
 * One row of the era line. InitItem binds the era data and lock flag, wires the lock image's
 * click, and subscribes to EraManager's unlock event, which unlocks the row when the event names
 * this era. While the row is locked, a click opens a confirm dialog that changes era and logs the
 * switch, or it shows how many civilization points are missing. Update redraws the point count
 * every frame.
 */
using UnityEngine;

public class EraLineItem : UIBase
{
    public EraDataGenerate eraDataGenerate;
    private bool isLock;

    public void InitItem(EraDataGenerate eraDataGenerate, bool isLock)
    {
        Init(null, this.gameObject.GetInstanceID());

        Debug.Log("初始化时代Item:" + eraDataGenerate.m_key);

        this.isLock = isLock;
        this.eraDataGenerate = eraDataGenerate;
        // Listeners are cleared first, so calling InitItem again does not stack a second click
        // handler.
        RemoveAllListener();
        AddOnClickListener("Image_Lock", OnButtonClickEvent);
        // The subscription is removed in OnDisable, so re-enabling the row without calling
        // InitItem again leaves it unsubscribed. Removed first so a second InitItem adds none.
        EraManager.OnUnlockEra -= OnUnlockEraEvent;
        EraManager.OnUnlockEra += OnUnlockEraEvent;

        UpdateShow();
    }

    private void OnDisable()
    {
        EraManager.OnUnlockEra -= OnUnlockEraEvent;

    }
    private void OnUnlockEraEvent(Era era)
    {
        Debug.Log("解锁时代事件：" + era);

        // The match is by enum name, so m_key must equal the Era member's name.
        if (era.ToString() == eraDataGenerate.m_key)
        {
            SetLock(false);
        }
    }
    private System.DateTime GetNowTime()
    {
        // Outside Debug mode the player's clock is used instead of the device time.
        if (ApplicationManager.AppMode != AppMode.Debug)
        {
            return Player.GetNowRealTime();
        }
        else
        {
            return System.DateTime.Now;
        }
    }
    private void OnButtonClickEvent(InputUIOnClickEvent inputEvent)
    {
        if (isLock)
        {
            PlayerInfo playerInfo = PlayerInfoManager.Instance.PlayerInfo;
            // Having exactly the required points is enough. The era change and the analytics log
            // happen only when the dialog is confirmed.
            if (playerInfo.civilizationPoint >= eraDataGenerate.m_CivilizationPoint)
            {
                DialogWindow.OpenDialog(LanguageManager.GetContentByKey("UI/DialogWindow/UnlockEra"), () =>
                        {
                            // Enum.Parse throws if m_key is not the name of an Era member.
                            Era era = (Era)System.Enum.Parse(typeof(Era), eraDataGenerate.m_key);
                            EraManager.Instance.ChangeEra(era);
                            var data = new System.Collections.Generic.Dictionary<string, string>();
                            data.Add("EraID", era.ToString());
                            data.Add("Time", this.GetNowTime().ToString());
                            data.Add("Civilization", eraDataGenerate.m_CivilizationPoint.ToString());
                            FrameWork.SDKManager.SDKManager.Log("Game_InEraByCivilization",data);
                        }
                    );
            }
            else
            {
                // The hint is given the shortfall. For example, 500 required with 320 owned passes
                // 180.
                HintWindow.ShowHint(LanguageManager.TryGetContent("UI/HintWindow/CivilizationPointUnlockEra", eraDataGenerate.m_CivilizationPoint - playerInfo.civilizationPoint));
            }
        }
    }

    public void SetLock(bool isLock)
    {
        this.isLock = isLock;
        UpdateShow();
    }

    public void UpdateShow()
    {
        SetActive("Image_Lock", isLock);
        string spriteName = "SPR_EraLine_" + eraDataGenerate.m_key;
        // The line sprite is swapped only when a resource exists for this era. The name sprite is
        // built from the current language and the era key.
        if (ResourceManager.GetResourceIsExist(spriteName))
            UGUITool.SetImageSprite(GetImage("img_line"), spriteName);

        string language = LanguageManager.CurrentLanguage.ToString();
        string nameSpriteName = "SPR_EraText_" + language + "_" + eraDataGenerate.m_key;
        UGUITool.SetImageSprite(GetImage("img_Name"), nameSpriteName, false);
    }

    void Update()
    {
        if (isLock)
        {
            int ownNumber = PlayerInfoManager.Instance.PlayerInfo.civilizationPoint;
            string content = null;
            // The owned count gets the first colour while short and the second once reached. For
            // example, 320/500 uses the first.
            if (ownNumber < eraDataGenerate.m_CivilizationPoint)
            {
                content = "<color=#D66568>" + ownNumber + "</color>" + "/" + eraDataGenerate.m_CivilizationPoint;
            }
            else
            {
                content = "<color=#FFC22E>" + ownNumber + "</color>" + "/" + eraDataGenerate.m_CivilizationPoint;
            }
            SetText("Text_ShowCivilizationPoint", content);
        }
    }
}
