using System.Collections.Generic;
using FrameWork.GuideSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The guide overlay: mask, tip, talking cat, skip button, the "tap to go on" arrow, the textures
/// a step places and the hologram frame. A tap on the mask goes on while the arrow shows.
/// </summary>
public class GuideWindow : GuideWindowBase
{
    private List<GameObject> m_showTextures = new List<GameObject>();

    public override void OnOpen()
    {
        AddOnClickListener("Mask", OnClickMask);
        AddOnClickListener("Btn_Skip", OnClickSkip);
        SetTextByLanguagePath("Text_Skip", "UI/GuideWindow/Skip");
    }

    public override void OnClose()
    {
        RemoveAllListener();
        ClearShowTextures();
    }

    /// <summary>
    /// While the highlighted objects take the clicks, the mask takes none.
    /// </summary>
    public void SetMaskCanUse(bool isObjectCanClick)
    {
        GetButton("Mask").interactable = !isObjectCanClick;
    }

    public void ShowTalker(TalkerPosition pos)
    {
        SetActive("Talker_Left", pos == TalkerPosition.Left);
        SetActive("Talker_Right", pos == TalkerPosition.Right);
    }

    public void SetSkipButton(bool isShow)
    {
        SetActive("Btn_Skip", isShow);
    }

    public void SetTalkArrow(bool isShow)
    {
        SetActive("TalkArrow", isShow);
    }

    public void CreateShowTexture(string texName, string prefabName, Vector2 pos, Vector2 size, Vector3 rot)
    {
        GameObject go = GameObjectManager.CreateGameObject(prefabName, GetGameObject("ShowTextureRoot"));
        SetImageSprite(go.GetComponent<Image>(), texName);
        RectTransform rect = go.GetComponent<RectTransform>();
        rect.anchoredPosition = pos;
        rect.sizeDelta = size;
        rect.localEulerAngles = rot;
        m_showTextures.Add(go);
    }

    public void ClearShowTextures()
    {
        for (int i = 0; i < m_showTextures.Count; i++)
        {
            GameObjectManager.DestroyGameObject(m_showTextures[i]);
        }
        m_showTextures.Clear();
    }

    /// <summary>
    /// Frames the target (world position) with the hologram, moved by offset.
    /// </summary>
    public void SetHoloEnable(Vector2 targetWorldPos, Vector2 offset, Vector2 size, Vector3 rot)
    {
        RectTransform holo = GetRectTransform("Holo");
        holo.gameObject.SetActive(true);
        holo.position = targetWorldPos;
        holo.anchoredPosition += offset;
        holo.sizeDelta = size;
        holo.localEulerAngles = rot;
    }

    public void SetHoloDisEnable()
    {
        SetActive("Holo", false);
    }

    void OnClickMask(InputUIOnClickEvent e)
    {
        if (GetGameObject("TalkArrow").activeSelf)
        {
            GuideSyetem.Instance.ForceNextGuide();
        }
    }

    void OnClickSkip(InputUIOnClickEvent e)
    {
        GuideSyetem.Instance.SkipAllGuide();
    }
}
