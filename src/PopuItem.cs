/*
 * Shows one character entry in a timeline list. InitItem stores the character record and the
 * owning TimelineWindow, routes the "BtnClick" button to TimelineWindow.ShowPopuInfo, and fills
 * the entry through UpdateItem. The entry shows the real name with no material on the icon once
 * CatPeopleManager reports the character as owned or seen. Otherwise it shows "???" and puts a
 * shared material on the icon. That material is loaded on demand and released in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
public class PopuItem:UIBase
{
    public PeopleDataGenerate peopleDataGenerate;
    TimelineWindow timelineWindow;

    private Material mat_head;
    public Material Mat_head
    {
        get
        {
            // The material is loaded on the first read, and that load is kept. Assigning null
            // through the setter lets the next read load it again.
            if (mat_head == null)
            {
                mat_head = ResourceManager.Load<Material>("Mat_CatHead");
            }
            return mat_head;
        }
        set
        {
            mat_head = value;
        }
    }

    public void InitItem(PeopleDataGenerate l_peopleDataGenerate,TimelineWindow l_timelineWindow)
    {
        peopleDataGenerate = l_peopleDataGenerate;
        timelineWindow = l_timelineWindow;
        AddOnClickListener("BtnClick", BtnClick);
        // UpdateItem reads peopleDataGenerate, so it must run after both fields are assigned.
        UpdateItem();
    }

    private void BtnClick(InputUIOnClickEvent inputEvent)
    {
        timelineWindow.ShowPopuInfo(this);
    }

    public void UpdateItem()
    {
        SetImageSprite(GetImage("icon"), PlayerInfoManager.Instance.GetCatpoepleHead(peopleDataGenerate.m_key));
        string key = peopleDataGenerate.m_key;
        int apearTimes = CatPeopleManager.Instance.GetApearTimes(key);
        // A count above 0, or at least one appearance, counts as discovered.
        if (CatPeopleManager.Instance.GetCatNum(key) > 0 || apearTimes > 0)
        {
            // A null material makes the Image use its default rendering again.
            GetImage("icon").material = null;
            SetText("name", LanguageManager.GetContentByKey(peopleDataGenerate.m_Name));
        }
        else
        {
            // Mat_head is applied only to entries not yet discovered.
            GetImage("icon").material = Mat_head;
            SetText("name", "???");
        }
    }

    private void OnDestroy()
    {
        if (Mat_head != null)
        {
            // Releases one counted reference to the loaded material.
            ResourceManager.DestoryAssetsCounter(Mat_head, 1);
        }
        Mat_head = null;
    }
}
