using UnityEngine;
using UnityEngine.UI;

namespace FrameWork.GuideSystem
{
    /// <summary>
    /// The overlay a running guide opens: a mask over the screen and a tip. The window a step is
    /// shown on is moved to the UI camera of cameraKey, above the mask. m_mask, m_tips and
    /// m_tipsText are set in the prefab.
    /// </summary>
    public class GuideWindowBase : UIWindowBase
    {
        public string cameraKey = "TopCamera";
        public Image m_mask;
        public RectTransform m_tips;
        public Text m_tipsText;

        /// <summary>
        /// Shows content at pos (anchored position); null or empty content hides the tip.
        /// </summary>
        public void ShowTips(string content, Vector3 pos)
        {
            bool isShow = !string.IsNullOrEmpty(content);
            m_tips.gameObject.SetActive(isShow);
            if (isShow)
            {
                m_tipsText.text = content;
                m_tips.anchoredPosition = pos;
            }
        }

        public void SetMaskAlpha(float alpha)
        {
            Color color = m_mask.color;
            color.a = alpha;
            m_mask.color = color;
        }
    }
}
