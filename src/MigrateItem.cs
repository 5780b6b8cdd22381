/*
 * Shows one migration option card. InitItem binds Btn_Go and draws the card, choosing a background
 * and an effect table by migration type, Move or Space. Pressing Go plays a sound and opens a
 * confirm dialog whose text depends on the type. On confirm it calls GoMove or GoSpace on
 * MigrateManager, shows a success hint, and switches the main window to its buildings view.
 */
using UnityEngine;
using UnityEngine.UI;
public class MigrateItem : UIBase
{
    private const string c_livable = "Game/Livable/";

    private MigrateInfo migrateInfo;

    public void InitItem(MigrateInfo l_migrateInfo)
    {
        AddOnClickListener("Btn_Go", Btn_Go);
        migrateInfo = l_migrateInfo;
        UpdateUI();
    }

    #region UI

    private void Btn_Go(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");

        // isMove is computed once and captured by the dialog callback, so the action taken on
        // confirm always matches the text the dialog showed.
        bool isMove = migrateInfo.migrateType == MigrateType.Move;

        string txt = "";
        if (isMove)
        {
            txt = LanguageManager.GetContentByKey("UI/MigrateWindow/MigrateDec");
        }
        else
        {
            txt = LanguageManager.GetContentByKey("UI/MigrateWindow/SpaceMigrateDec");
        }

        DialogWindow.OpenDialog(txt, () =>
        {
            if (isMove)
            {
                MigrateManager.Instance.GoMove(migrateInfo);
                HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/MigrateSuccess"));
            }
            else
            {
                MigrateManager.Instance.GoSpace(migrateInfo);
                HintWindow.ShowHint(LanguageManager.GetContentByKey("UI/HintWindow/SpaceMigrateSuccess"));
            }
            //完成跳转到建筑界面并刷新
            UIManager.GetUI<MainWindow>().Btn_Buildings(null);
        }, null);
    }

    public void UpdateUI()
    {
        string name = "";
        string info = "";
        // Both branches take the same name but read effect keys from different tables:
        // MigrateEffectDataGenerate for Move, SpaceMigrationEffectDataGenerate for Space.
        if (migrateInfo.migrateType == MigrateType.Move)
        {
            SetActive("SpaceBG", false);
            SetActive("MoveBG", true);

            name = migrateInfo.name;
            //获得效果
            for (int i = 0; i < migrateInfo.effectKey.Count; i++)
            {
                MigrateEffectDataGenerate migrateEffectDataGenerate = DataGenerateManager<MigrateEffectDataGenerate>.GetData(migrateInfo.effectKey[i]);
                // Each Move effect line ends with a newline, while the Space branch below joins
                // its descriptions with no separator.
                info += EffectAddManager.GetEffectDescription(migrateEffectDataGenerate.m_Effect, migrateEffectDataGenerate.m_EffectNumber, migrateEffectDataGenerate.m_EffectParameter) + "\n";
            }
        }
        else
        {
            SetActive("SpaceBG", true);
            SetActive("MoveBG", false);

            name = migrateInfo.name;
            //宜居度
            LivableDataGenerate livableDataGenerate = DataGenerateManager<LivableDataGenerate>.GetData(migrateInfo.livableKey);
            // The livable line takes two format arguments: the translated livable name from
            // "Game/Livable/" plus m_Livable, and 5 divided by m_LevelCost shown to one decimal
            // place, so an m_LevelCost of 2 gives "2.5".
            info += LanguageManager.GetContentByKey("UI/MigrateWindow/Livable", LanguageManager.GetContentByKey(c_livable + livableDataGenerate.m_Livable), (5f / livableDataGenerate.m_LevelCost).ToString("f1"));
            //获得效果
            for (int i = 0; i < migrateInfo.effectKey.Count; i++)
            {
                SpaceMigrationEffectDataGenerate spaceMigrationEffectDataGenerate = DataGenerateManager<SpaceMigrationEffectDataGenerate>.GetData(migrateInfo.effectKey[i]);
                info += EffectAddManager.GetEffectDescription(spaceMigrationEffectDataGenerate.m_Effect, spaceMigrationEffectDataGenerate.m_EffectNumber, spaceMigrationEffectDataGenerate.m_EffectParameter);
            }
        }

        // txt_effect gets the built string; with no effect keys in Move it is empty, and in Space
        // it holds only the livable line.
        SetText("txt_name", name);
        SetText("txt_effect", info);

    }

    #endregion
}
