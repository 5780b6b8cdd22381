/*
 * One card of the science development tree. Init caches child widgets, sets the type-specific art
 * and labels, loads the gray material, draws name, icon, level and next-level cost through
 * UpdateUI, and builds a hidden upgrade effect render. Update polls at a random interval, graying
 * the level-up button while population is below the cost. A click then either levels up and plays
 * the effect, or opens the 5-minute reward offer. The details button's gray state follows the
 * description reward and refreshes on a DevelopTreeManager2 event.
 */
using FrameWork;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShowScienceItem : UIBase
{
    Text Text_DevelopTreeType;
    Image Image_Icon;
    Text Text_FuncDescrip;
    Text Text_Cost;
    Image itemBG;
    Text Text_Level;
    Text Text_Name;
    DevelopTreeItemLevelUpData2 item;
    Image Button_Levelup;
    Image Button_ShowDescrip;
    /// <summary>
    /// Poll interval. Init replaces it with a random 0.2–0.7 seconds, so cards do not all poll on
    /// the same frame.
    /// </summary>
    float updateTime = 0.2f;
    /// <summary>
    /// Cost of one more level, set by UpdateUI and compared with population in UpdateButton.
    /// </summary>
    BigNumber allCost = new BigNumber(0);
    Material grayMaterial;
    Develop_Panel_Science panel;
    float updateCountdown;
    bool canLevelUp;
    int maxLevel;
    UIModelShowTool.UIModelShowData skillShowData;

    internal void Init(Develop_Panel_Science panel, DevelopTreeItemLevelUpData2 item)
    {
        this.panel = panel;
        this.item = item;
        RemoveAllListener();
        // Removed first, so an Init on a live card keeps one handler.
        DevelopTreeManager2.OnRewardByReadDescription -= OnRewardByReadDescription;
        // Removed first, so an Init on a live card keeps one handler.
        DevelopTreeManager2.OnRewardByReadDescription += OnRewardByReadDescription;

        // Only one of the two type labels is active, chosen by whether the current language is
        // Chinese. Both get the same text below.
        SetActive("Text_DevelopTreeType", LanguageManager.CurrentLanguageIsChinese());
        SetActive("Text_DevelopTreeType_EN", LanguageManager.CurrentLanguageIsChinese() == false);
        Text_DevelopTreeType = GetText("Text_DevelopTreeType");
        Image_Icon = GetImage("Image_Icon");
        Text_FuncDescrip = GetText("Text_FuncDescrip");
        Text_Cost = GetText("Text_Cost");
        AddOnClickListener("Button_ShowDescrip", OnButton_ShowDescrip);
        AddOnClickListener("Button_Levelup", OnButton_Levelup);

        Button_Levelup = GetImage("Button_Levelup");
        Button_ShowDescrip = GetImage("Button_ShowDescrip");
        itemBG = GetComponent<Image>();
        Text_Level = GetText("Text_Level");
        Text_Name = GetText("Text_Name");

        SetImageSprite(itemBG, "DevelopTreeWindow_ItemBG_" + item.DevelopTreeType);
        SetImageSprite(GetImage("Image_Name"), "DevelopTreeWindow_ItemHead_" + item.DevelopTreeType);


        // Loaded once per card and released once in OnUIDestroy.
        if (grayMaterial == null) grayMaterial = ResourceManager.Load<Material>("Mat_UIGray");

        string typeName = LanguageManager.GetContentByKey("UI/DevelopTreeWindow/" + item.DevelopTreeType);
        Text_DevelopTreeType.text = typeName;
        SetText("Text_DevelopTreeType_EN", typeName);

        UpdateUI(item);

        updateTime = UnityEngine.Random.Range(0.2f, 0.7f);
        UpdateButton_ShowDesImage();
        InitEFX();
    }

    void OnButton_Levelup(InputEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_01");
        if (canLevelUp)
        {
            // canLevelUp comes from the last poll, so it can lag the population by up to
            // updateTime.
            DevelopTreeManager2.LevelUp(item);
            ShowEFX(true);
        }
        else
        {
            if (item.Level < maxLevel)
            {
                // allCost, the full one-level cost, is passed to the offer.
                NotEnoughADWindowController.Instance.OpenWindow_Get5MinReward(allCost, ADTagEnum.Get5MinutesReward);
            }
        }
    }

    void OnButton_ShowDescrip(InputEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("SFX_Button_02");
        panel.ShowItemDetailDialog(transform.position, item);
    }

    void OnRewardByReadDescription(DevelopTreeItemLevelUpData2 t)
    {
        UpdateButton_ShowDesImage();
    }

    private void UpdateButton_ShowDesImage()
    {
        var record = DevelopTreeManager2.GetRecordAchievementDatas(item.GetRecordKey());
        // A saved achievement record takes priority over the item's own flag. Either way, a
        // claimed description reward grays the button.
        if (record != null ? record.IsRewardByReadDescription : item.IsRewardByReadDescription == true) Button_ShowDescrip.material = grayMaterial;
        else Button_ShowDescrip.material = null;
    }

    void Update()
    {
        // The countdown starts at 0, so the first frame polls at once and later polls come every
        // updateTime seconds.
        if (updateCountdown <= 0)
        {
            updateCountdown = updateTime;
            UpdateButton();
        }
        else updateCountdown -= Time.deltaTime;
    }

    void UpdateButton()
    {
        if (Button_Levelup == null) return;
        // For example, population 500 against a cost of 800, below max level, grays the button and
        // clears canLevelUp. A card at max level is never grayed.
        if (PlayerInfoManager.Instance.PlayerInfo.population >= allCost || item.Level >= maxLevel)
        {
            Button_Levelup.material = null;
            canLevelUp = true;
        }
        else
        {
            Button_Levelup.material = grayMaterial;
            canLevelUp = false;
        }
    }

    void UpdateUI(DevelopTreeItemLevelUpData2 item)
    {
        string itemIconName = "";
        string itemDescripText = "";
        string itemName = "";
        string itemDescription = "";
        maxLevel = 0;
        Color itemNameColor = Color.white;
        int civilizationPoint;
        DevelopTreeManager2.GetDatasByDevelopTree(item, out itemIconName, out itemDescripText, out itemName, out itemDescription, out maxLevel, out itemNameColor, out civilizationPoint);

        Text_Name.text = itemName;
        Text_Name.color = itemNameColor;
        SetText("Text_CivilizationPoint", "+" + civilizationPoint);
        // An empty icon name, or the literal text "null", leaves the current sprite in place.
        if (string.IsNullOrEmpty(itemIconName) == false && itemIconName != "null")
        {
            SetImageSprite(Image_Icon, itemIconName, false);
        }
        Text_FuncDescrip.text = itemDescripText;

        allCost = DevelopTreeManager2.GetAllItemCost(item, 1);

        Text_Cost.text = allCost.ToScientificString();

        // The level is shown one-based: a stored Level of 0 displays as 1.
        Text_Level.text = LanguageManager.GetContentByKey("UI/DevelopTreeWindow/Level") + " " + (item.Level + 1);
        // Rebuilds the name header's layout now, so it fits the new name this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetRectTransform("Image_Name"));
    }

    protected override void OnUIDestroy()
    {
        ReleaseEFX();
        // Balances the single Load in Init.
        ResourceManager.DestoryAssetsCounter("Mat_UIGray", 1);
        DevelopTreeManager2.OnRewardByReadDescription -= OnRewardByReadDescription;
    }

    void InitEFX()
    {
        // Any earlier effect render is disposed first, so repeated Init keeps only one.
        ReleaseEFX();
        skillShowData = UIModelShowTool.CreateModelData("Effect_ShowScienceItem_Upgrade"
            , isPreload: true
            , cameraDistanceOffset: 0.36f
            , scale: Vector3.zero
            );
        // The effect is seen only through this render texture, and it starts hidden.
        GetRawImage("RawImage").texture = skillShowData.renderTexture;
        ShowEFX(false);
    }

    void ReleaseEFX()
    {
        if (skillShowData != null)
        {
            UIModelShowTool.DisposeModelShow(skillShowData);
            skillShowData = null;
        }
    }

    public void ShowEFX(bool show)
    {
        // Rebuilds the render if ReleaseEFX has cleared it.
        if (skillShowData == null) InitEFX();
        if (show)
        {
            SetActive("RawImage", true);
            // Switching the model off and then on restarts the effect on each level-up.
            skillShowData.model.SetActive(false);
            skillShowData.model.SetActive(true);
        }
        else
        {
            SetActive("RawImage", false);
            skillShowData.model.SetActive(false);
        }
    }
}
