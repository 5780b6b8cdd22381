/*
 * Splash window that shows an optional animated logo and the SDK logos, then closes itself when a
 * countdown in Update runs out. OnOpen sets the countdown from the 2.5-second animation time plus
 * a 0.6-second tail, and the LogoShowTime property adds to it once the logos are created. A black
 * overlay fades on enter, on exit and midway through the animation. On close the window releases
 * the prefab and logo items, then opens the health window or enters the login status.
 */
using System;
using System.Collections.Generic;
using FrameWork.SDKManager;

using UnityEngine;
using UnityEngine.UI;
using DragonBones;

/// <summary>
/// LOGO
/// </summary>
public class LogoWindow : UIWindowBase
{
    private List<LogoItem> logoItems = new List<LogoItem>();
    private UnityArmatureComponent armatureComponent;
    private GameObject go_Logo;
    /// <summary>
    /// OnOpen overwrites this with c_tordadexLogoTime before the countdown matters.
    /// </summary>
    private float lifeTime = c_tordadexLogoTime + 0.1f;
    private const float c_tordadexLogoTime = 2.5f;//Logo动画播放时间
    private string debugTag = "=====LogoWindow===";
    public override void OnOpen()
    {
        this.lifeTime = c_tordadexLogoTime;

        string logoTextureName = SDKManager.GetProperties("SDKLogo", "");

        // SDKLogo is a '|'-separated list of language keys; an empty value shows no logos and
        // leaves a 3.1-second countdown.
        bool showLogo = !string.IsNullOrEmpty(logoTextureName);
        // A non-numeric LogoShowTime makes float.Parse throw; a decimal is read with a dot,
        // whatever the device's culture.
        float showLogoTime = float.Parse(SDKManager.GetProperties("LogoShowTime", "0"), System.Globalization.CultureInfo.InvariantCulture);

        if (showLogo)
        {
            Debug.LogWarning($"{debugTag}2");
            //播放入场动画 - 并且闪烁
            if (showLogoTime == 0)
            {
                CreatAllLogo(logoTextureName, showLogoTime);
            }
            else
            {
                //闪屏loading动画时长
                AudioPlayManager.PlaySFX2D("SFK_Logo");
                string pfbName = LanguageManager.GetContentByKey("UI/LogoWindow/LogoPFBName");
                go_Logo = GameObjectManager.CreateGameObjectByPool(pfbName, GetGameObject("LogoRoot"));
                armatureComponent = go_Logo.GetComponent<UnityArmatureComponent>();

                // The delay uses lifeTime before the 0.6 is added, so 2.5 seconds. Example: with
                // LogoShowTime 2 the countdown starts at 3.1, the logos appear with about 0.6 left
                // and raise it to 2.6, so the window closes about 5.1 seconds after opening.
                Timer.DelayCallBack(lifeTime, (o) => { CreatAllLogo(logoTextureName, showLogoTime); });

                // At 2.2 seconds the black overlay fades in over 0.3 seconds and then back out
                // over 0.5, spanning the moment the logos replace the animation.
                Timer.DelayCallBack(2f + 0.2f, (o) => {
                    AnimSystem.UguiAlpha(GetGameObject("Black"), 0, 1, 0.3f, 0, InterpType.Default, true, false, RepeatType.Once, -1, (obj) =>
                    {
                        AnimSystem.UguiAlpha(GetGameObject("Black"), null, 0, 0.5f, 0, InterpType.Default, true, false, RepeatType.Once, -1);
                     }); }); 
                    
            }
            Debug.LogWarning($"{debugTag}3");
        }

        lifeTime += 0.6f;
    }

    private void CreatAllLogo(string logoTextureName, float showLogoTime)
    {
        string[] names = logoTextureName.Split('|');
        Debug.LogWarning("logoTextureName" + names.Length);
        for (int i = 0; i < names.Length; i++)
        {
            // Empty entries are skipped, so "a||b" makes two items.
            if (!string.IsNullOrEmpty(names[i]))
            {
                CreatLogoItem(names[i]);
            }
        }
        // Split always returns at least one element, so this depends only on showLogoTime; a
        // positive time only comes from the branch that created go_Logo.
        if (names.Length > 0 && showLogoTime > 0)
        {
            lifeTime += showLogoTime;
            go_Logo.SetActive(false);
        }
    }

    /// <summary>
    /// 创建Logo
    /// </summary>
    /// <param name="logoNameLanguage">Logo图片语言名称</param>
    private void CreatLogoItem(string logoNameLanguage)
    {
        Debug.Log("CreatLogoItem " + logoNameLanguage);
        LogoItem item = (LogoItem)CreateItem("LogoItem", "logo_SDKRoot");
        item.InitItem(logoNameLanguage);
        logoItems.Add(item);
    }

    /// <summary>
    /// 清理Logo
    /// </summary>
    private void ClearLogoItem()
    {
        for (int i = 0; i < logoItems.Count; i++)
        {
            DestroyItem(logoItems[i]);
        }
        logoItems.Clear();
    }

    public override void OnClose()
    {
        if (this.armatureComponent != null && this.armatureComponent.animation != null)
        {
            this.armatureComponent.animation.Stop();
        }
        if (this.go_Logo != null)
        {
            GameObjectManager.DestroyGameObjectByPool(this.go_Logo);
            this.go_Logo = null;
        }

        this.ClearLogoItem();


        // After the splash either the health window opens or the app enters the login status.
        if (LogoStatus.openHealthWindow)
        {
            ApplicationStatusManager.s_currentAppStatus.OpenUI<HealthyWindow>();
        }
        else
        {
            ApplicationStatusManager.EnterStatus<LoginStatus>(false);
        }
    }

    public override void OnRefresh()
    {
        
    }
    public override System.Collections.IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        
        // Fades the overlay from opaque to clear over 0.5 seconds and only then runs the base
        // enter animation; this coroutine itself ends after one frame.
        AnimSystem.UguiAlpha(GetGameObject("Black"), 1, 0, 0.5f, 0, InterpType.Default, true, false, RepeatType.Once, -1,
           (obj) =>
           {
               StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
           });
        yield return new WaitForEndOfFrame();
    }


    public override System.Collections.IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {        
        // Fades the overlay to opaque over 0.5 seconds, then runs the base exit animation.
        AnimSystem.UguiAlpha(GetGameObject("Black"), null, 1, 0.5f, 0, InterpType.Default, true, false, RepeatType.Once, -1,
        (obj) => {
            StartCoroutine(base.ExitAnim(animComplete, callBack, objs));                   
        });        
        yield return new WaitForEndOfFrame();
    }

    private void Update()
    {
        // Counts down only while positive, so CloseUI is called once, on the frame the value
        // reaches zero or below.
        if (lifeTime > 0f)
        {
            lifeTime -= Time.deltaTime;

            if (lifeTime <= 0f)
            {
                ApplicationStatusManager.s_currentAppStatus.CloseUI(this);
            }
        }
    }
}
