/*
 * Abstract base for app modules: it holds a boot config that SetConfig stores and BootConfig
 * returns, and offers empty virtual lifecycle hooks that subclasses override only as needed. The
 * static SortList orders a module list by each type's ModuleInitIndexAttribute, so tagged modules
 * come first.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 各个模块的基类，所有模块必须继承，重启App会销毁一切
/// 绝对不可以重写构造函数，否则会无法加载Update和初始化
/// </summary>
public abstract class AppModuleBase
{
    /// <summary>
    /// Stays null until SetConfig is called, and BootConfig returns it without any check.
    /// </summary>
    private ApplicationConfig bootConfig;
    [NoShowInEditor]
    public ApplicationConfig BootConfig
    { 
        get 
        {
            return bootConfig;
        } 
    }

    /// <summary>
    /// Replaces any earlier config, since nothing here stops a second call.
    /// </summary>
    public void SetConfig(ApplicationConfig bootConfig)
    {
        this.bootConfig = bootConfig;
    }
    /// <summary>
    /// 用于打印模块Log和模块复写
    /// </summary>
    public virtual string GetModuleName()
    {
        // Uses the runtime type, so a subclass reports its own class name unless it overrides
        // this.
        return this.GetType().Name;
    }
    /// <summary>
    /// 用于打印模块Log和模块复写
    /// </summary>
    public virtual string GetModuleVersion()
    {
        // Empty string unless a subclass overrides it.
        return "";
    }


    /// <summary>
    /// 模块初始化，平台初始化之后会调用一次，重启App不会调用，切换场景不会调用
    /// </summary>
    public virtual void OnInit()
    {

    }
    /// <summary>
    /// 模块的心跳
    /// </summary>
    public virtual void OnUpdate()
    {

    }

    /// <summary>
    /// 模块组件的FixedUpdate
    /// </summary>
    public virtual void OnFixedUpdate()
    {

    }
    /// <summary>
    /// 模块组件的LateUpdate
    /// </summary>
    public virtual void OnLateUpdate()
    {

    }
    /// <summary>
    /// 模块组件的绘制
    /// </summary>
    public virtual void OnGUIUpdate()
    {

    }
    /// <summary>
    /// 模块组件的退出
    /// </summary>
    public virtual void OnApplicationQuit()
    {

    }
    /// <summary>
    /// 模块组件的画参考线
    /// </summary>
    public virtual void OnDrawGizmosUpdate()
    {

    }
    /// <summary>
    /// 模块组件的暂停
    /// </summary>
    /// <param name="pauseStatus"></param>
    public virtual void OnApplicationPause(bool pauseStatus)
    {

    }

    /// <summary>
    /// 模块组件的焦点
    /// </summary>
    /// <param name="focusStatus"></param>
    public virtual void OnApplicationFocus(bool focusStatus)
    {

    }

    /// <summary>
    /// 当模块被销毁时调用，目前模块不会销毁，再行扩展
    /// </summary>
    public virtual void OnDestroy()
    {

    }


    /// <summary>
    /// Sorts the list in place by descending Index, with modules that have no attribute last; for
    /// indexes 5, none and 10 the result is 10, 5, none. List.Sort is not stable, so modules with
    /// equal indexes, or with no attribute, may end up in any order.
    /// </summary>
    public static void SortList(List<AppModuleBase> appModules)
    {
        appModules.Sort((a0, a1) =>
        {
            ModuleInitIndexAttribute moduleData0 = null;
            // With inherit set to true, an attribute on a base class also counts for its
            // subclasses, and only the first attribute found is used.
            object[] atts0 = a0.GetType().GetCustomAttributes(typeof(ModuleInitIndexAttribute), true);
            if (atts0.Length > 0)
            {
                moduleData0 = (ModuleInitIndexAttribute)atts0[0];
            }
            ModuleInitIndexAttribute moduleData1 = null;
            object[] atts1 = a1.GetType().GetCustomAttributes(typeof(ModuleInitIndexAttribute), true);
            if (atts1.Length > 0)
            {
                moduleData1 = (ModuleInitIndexAttribute)atts1[0];
            }

            if (moduleData0 == null && moduleData1 == null) return 0;
            // A module without the attribute sorts after one that has it.
            if (moduleData0 == null && moduleData1 != null) return 1;
            if (moduleData0 != null && moduleData1 == null) return -1;
            // The larger Index returns -1 and so comes earlier in the list.
            if (moduleData0.Index > moduleData1.Index)
            {
                return -1;
            }
            else if (moduleData0.Index < moduleData1.Index)
            {
                return 1;
            }
            else
            {//两个相等
                return 0;
            }
        });
    }
}
