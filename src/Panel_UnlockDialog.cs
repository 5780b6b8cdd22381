/*
 * Shows the unlock dialog for one wonder, chosen by config key. Init plays a drop-in animation and
 * fills name, description, effect and rare-metal cost from the wonder config. It grays the unlock
 * button when the player holds too few rare metals, and hides the button unless
 * CheckCanUnlockWonder returns 0. Tapping the mask animates the panel out and then deactivates it.
 * Unlocking goes through GreatestWonderManager, plays each configured effect on DevelopTree2Window
 * and deactivates the panel at once.
 */
using FrameWork;
using FrameWork.SDKManager;
using System;
using UnityEngine;
using UnityEngine.UI;

public class Panel_UnlockDialog : UIBase
{
    GreatestWonderDataGenerate data;
    Image Button_Unlock;
    Material grayMaterial;

    public void Init(string key)
    {
        AnimSystem.UguiAlpha(GetGameObject("BG"), 0, 1, 0.3f, 0, InterpType.Default, true, false, RepeatType.Once, -1);

        //移动
        AnimSystem.UguiMove(GetGameObject("BG"), new Vector3(0, 1080, 0), new Vector3(0, 30, 0), 0.5f, 0, InterpType.OutBack, false, RepeatType.Once, -1);

        //缩放
        AnimSystem.Scale(GetGameObject("BG"), new Vector3(0.2f, 0.2f, 0.2f), Vector3.one, 0.4f, InterpType.OutBack, false, RepeatType.Once, -1);

        // Init can run again on the same panel; clearing first keeps one handler per button.
        RemoveAllListener();

        data = DataGenerateManager<GreatestWonderDataGenerate>.GetData(key);
        //设置UI
        SetText("Text_Name", LanguageManager.GetContentByKey(data.m_Name));
        SetTextByLanguagePath("Text_Description", data.m_Description);
        SetText("Text_AddEffect", EffectAddManager.GetEffectDescription(data.m_Effect, data.m_EffectNumber, data.m_EffectParameter));
        string pre = "";
        // The x prefix is added only when IsExamine, lowercased, reads "false", which is also the
        // default when the property is unset.
        if (SDKManager.GetProperties("IsExamine", "false").ToLower() == "false")
        {
            pre = "x";
        }
        SetText("Text_Cost", pre + data.m_UnlockUseRareMetals.ToString());

        Button_Unlock = GetImage("Button_Unlock");
        // Loaded once per panel, though Init can run many times; OnUIDestroy releases that one
        // count.
        if (grayMaterial == null) grayMaterial = ResourceManager.Load<Material>("Mat_UIGray");
        Debug.Log("data.m_UnlockUseRareMetals :" + data.m_UnlockUseRareMetals + " player:" + PlayerInfoManager.Instance.PlayerInfo.rareMetalsUseful);
        // Graying only changes the look: the button still takes clicks, and OnButton_Unlock
        // repeats this comparison.
        if (data.m_UnlockUseRareMetals > PlayerInfoManager.Instance.PlayerInfo.rareMetalsUseful) Button_Unlock.material = grayMaterial;
        else Button_Unlock.material = null;
        SetActive("Button_Unlock", (GreatestWonderManager.Instance.CheckCanUnlockWonder(key) == 0));

        AddOnClickListener("Button_Unlock", OnButton_Unlock);
        AddOnClickListener("Button_Mask", OnClosePanel);
    }

    void OnClosePanel(InputEvent inputEvent)
    {
        //UI动画
        //淡出
        AnimSystem.UguiAlpha(GetGameObject("BG"), 1, 0, 0.5f, 0, InterpType.Default, true, false, RepeatType.Once, -1);
        //缩放
        AnimSystem.Scale(GetGameObject("BG"), Vector3.one, new Vector3(0.2f, 0.2f, 0.2f), 0.4f, InterpType.InBack, false, RepeatType.Once, -1);
        //移动
        AnimSystem.UguiMove(GetGameObject("BG"), new Vector3(0, 30, 0), new Vector3(0, 1080, 0), 0.5f, 0, InterpType.InBack, false, RepeatType.Once, -1, (x) =>
        {
            // Deactivation waits for the move's finish callback, so the full 0.5-second exit plays
            // first.
            gameObject.SetActive(false);
        });
    }

    void OnButton_Unlock(InputEvent inputEvent)
    {
        // Checked again at click time against the player's current rare metals. A failed check
        // plays the plain button sound and a hint instead of unlocking.
        if (data.m_UnlockUseRareMetals > PlayerInfoManager.Instance.PlayerInfo.rareMetalsUseful)
        {
            AudioPlayManager.PlaySFX2D("SFX_Button");
            HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/DevelopTreeWindow/NoRareMetals"));
            return;
        }

        AudioPlayManager.PlaySFX2D("SFX_WonderClick");
        GreatestWonderManager.Instance.UnlockWonder(data.m_key);

        // m_EFX_Key may be null. Each key in it is played on the DevelopTree2Window.
        if (data.m_EFX_Key != null)
        {
            foreach (var efxKey in data.m_EFX_Key)
            {
                ApplicationStatusManager.s_currentAppStatus.GetUI<DevelopTree2Window>().PlayWonderEFX(efxKey);
            }
        }
        gameObject.SetActive(false);
    }

    protected override void OnUIDestroy()
    {
        ResourceManager.DestoryAssetsCounter("Mat_UIGray", 1);
    }
}
