/*
 * Drives a research panel with three tab buttons: Culture, Science and Economy. Choosing a tab
 * recolors the buttons, slides a cat marker off the old tab and onto the new one, and rebuilds the
 * item list from DevelopTreeManager2 for that tree type. Items are cloned from a hidden template
 * into "Content" and kept in showResearchItemList, so OnUIDestroy can remove them before each
 * rebuild and when the panel closes. Init must run first, and it opens on Culture.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ShowPanel_Research : UIBase
{
    /// <summary>
    /// Template row; Init hides it and every list entry is cloned from it.
    /// </summary>
    public ShowResearchItem showResearchItem;

    private DevelopTreeType currentSelectTreeType;
    /// <summary>
    /// Tab button that currently holds the cat; it stays null until the first selection, so the
    /// first animation only shows a cat.
    /// </summary>
    private GameObject currentSelectButton;
    private List<ShowResearchItem> showResearchItemList = new List<ShowResearchItem>();

    public void Init()
    {
        showResearchItem.gameObject.SetActive(false);

        // Clears earlier registrations before the three tab buttons are wired.
        RemoveAllListener();
        AddOnClickListener("Button_Culture", OnButton_Culture);
        AddOnClickListener("Button_Science", OnButton_Science);
        AddOnClickListener("Button_Economy", OnButton_Economy);

        SelectButtonShowPanel(DevelopTreeType.Culture);
    }

    private void OnButton_Economy(InputUIOnClickEvent inputEvent)
    {
        SelectButtonShowPanel(DevelopTreeType.Economy);
    }

    private void OnButton_Science(InputUIOnClickEvent inputEvent)
    {
        SelectButtonShowPanel(DevelopTreeType.Science);
    }

    private void OnButton_Culture(InputUIOnClickEvent inputEvent)
    {
        SelectButtonShowPanel(DevelopTreeType.Culture);
    }

    /// <summary>
    /// 选择按钮更新面板
    /// </summary>
    /// <param name="treeType"></param>
    private void SelectButtonShowPanel(DevelopTreeType treeType)
    {
        //列表重置
        OnUIDestroy();

        currentSelectTreeType = treeType;

        Color selectedColor = Color.white;
        // Unselected tabs are tinted grey at 140/255, about 0.55 per channel; the selected tab
        // keeps white.
        Color unSelectedColor = new Color(140 / 255f, 140 / 255f, 140 / 255f);
        GetImage("Button_Culture").color = treeType == DevelopTreeType.Culture ? selectedColor : unSelectedColor;
        GetImage("Button_Science").color = treeType == DevelopTreeType.Science ? selectedColor : unSelectedColor;
        GetImage("Button_Economy").color = treeType == DevelopTreeType.Economy ? selectedColor : unSelectedColor;

        GameObject nextButton = null;
        if (currentSelectTreeType == DevelopTreeType.Culture)
            nextButton = GetGameObject("Button_Culture");
        else if (currentSelectTreeType == DevelopTreeType.Science)
            nextButton = GetGameObject("Button_Science");
        else if (currentSelectTreeType == DevelopTreeType.Economy)
            nextButton = GetGameObject("Button_Economy");
        //运行动画
        if (currentSelectButton != nextButton)
        {
            // Runs only when the tab changes, so clicking the active tab again rebuilds the list
            // without animating.
            StartCoroutine(RunCatAnim(currentSelectButton, nextButton));
        }
        currentSelectButton = nextButton;

        //列表内容
        foreach (var item in DevelopTreeManager2.GetDevelopTreeItemByType(treeType))
        {
            // Every data entry under every key of the returned collection becomes one row, so all
            // levels of the chosen tree are listed.
            foreach (var data in item.Value)
            {
                // Each row is a clone of the template parented under "Content" and tracked so it
                // can be destroyed later.
                ShowResearchItem newItem = (ShowResearchItem)CreateItem(showResearchItem.gameObject, GetGameObject("Content"), true);
                newItem.Init(this, data);
                showResearchItemList.Add(newItem);
            }
        }
    }

    /// <summary>
    /// Slides the old tab's cat from y 56 down to 0 over 0.2s and hides it at the end, then after
    /// 0.1s slides the new tab's cat from 0 up to 56 over 0.15s.
    /// </summary>
    private System.Collections.IEnumerator RunCatAnim(GameObject nowObject, GameObject nextObject)
    {
        //才开始完全没有对象
        if (nowObject != null)
        {
            Transform nowButtomObjectParent = nowObject.transform.parent;
            GameObject Image_Cat = null;
            GameObject Image_Cat_foot0 = null;
            GameObject Image_Cat_foot1 = null;
            // Searches the button's siblings: the first "Image_Cat_foot" found goes into foot0 and
            // any later one into foot1.
            for(int i=0;i<nowButtomObjectParent.childCount;++i)
            {
                Transform t = nowButtomObjectParent.GetChild(i);
                if(t.name == "Image_Cat")
                {
                    Image_Cat = t.gameObject;
                }
                if (t.name == "Image_Cat_foot")
                {
                    if(Image_Cat_foot0 == null)
                    {
                        Image_Cat_foot0 = t.gameObject;
                    }
                    else
                    {
                        Image_Cat_foot1 = t.gameObject;
                    }
                }
            }

            AnimSystem.UguiMove(Image_Cat, new Vector3(-33.0f, 56.0f, 0), new Vector3(-33.0f, 0.0f, 0), 0.2f, 0, InterpType.InoutCubic, false, RepeatType.Once, -1, delegate (object[] obj)
            {
                // The cat and its feet are hidden only when the downward slide finishes, not when
                // it starts.
                Image_Cat_foot0.SetActive(false);
                Image_Cat_foot1.SetActive(false);
                Image_Cat.SetActive(false);
            }, null);
        }


        // With this delay the new cat starts rising while the old one is halfway down its 0.2s
        // slide.
        yield return new WaitForSeconds(0.1f);

        if (nextObject != null)
        {
            Transform nextButtomObjectParent = nextObject.transform.parent;
            GameObject Image_Cat = null;
            GameObject Image_Cat_foot0 = null;
            GameObject Image_Cat_foot1 = null;
            for (int i = 0; i < nextButtomObjectParent.childCount; ++i)
            {
                Transform t = nextButtomObjectParent.GetChild(i);
                if (t.name == "Image_Cat")
                {
                    Image_Cat = t.gameObject;
                }
                if (t.name == "Image_Cat_foot")
                {
                    if(Image_Cat_foot0 == null)
                    {
                        Image_Cat_foot0 = t.gameObject;
                    }
                    else
                    {
                        Image_Cat_foot1 = t.gameObject;
                    }
                }
            }

            Image_Cat.SetActive(true);
            Image_Cat_foot0.SetActive(true);
            Image_Cat_foot1.SetActive(true);
            // Resets the cat's position before the move starts, so the slide always begins from a
            // known point.
            Image_Cat.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, 0.0f);
            AnimSystem.UguiMove(Image_Cat, new Vector3(-33.0f, 0.0f, 0), new Vector3(-33.0f, 56.0f, 0), 0.15f, 0, InterpType.InoutCubic, false, RepeatType.Once, -1, delegate (object[] obj)
            {
                
            }, null);
        }
    }

    /// <summary>
    /// 显示研究界面
    /// </summary>
    internal void ShowInfoDialog(DevelopTreeItemLevelUpData2 item)
    {
        // Opens the detail window for the given entry, passing false as its second argument.
        ShowResearchInfoDialogWindow.OpenWindow(item, false);
    }

    #region 界面关闭
    protected override void OnUIDestroy()
    {
        // Called before every list rebuild as well as on close; it destroys each tracked clone and
        // then empties the list.
        foreach(var item in showResearchItemList)
        {
            DestroyItem(item);
        }
        showResearchItemList.Clear();
    }
    #endregion
}
