/*
 * Runs the app's life cycle through a list of modules found by reflection. Awake only stores the
 * static instance; Start creates one instance of each AppModuleBase subclass, sorts them, writes
 * the inspector settings into their fields, gives every module the config before any module's
 * OnInit, and finally raises s_OnApplicationModuleInitEnd. Each engine message after that goes to
 * the modules in sorted order, and for update, focus, quit and destroy the matching static event
 * follows the modules.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public delegate void ApplicationVoidCallback();
public delegate void ApplicationBoolCallback(bool status);

/// <summary>
/// The boot component. It builds every AppModuleBase subclass, applies the inspector module
/// settings, gives each module the config and initialises them in SortList order, then forwards
/// the engine's calls to the modules and raises its static events.
/// </summary>
public class ApplicationManager : MonoBehaviour
{
    private static ApplicationManager s_instance;

    public static ApplicationManager Instance
    {
        get { return s_instance; }
    }

    /// <summary>
    /// Reads s_instance, so it is valid only after Awake has run.
    /// </summary>
    public static AppMode AppMode
    {
        get { return s_instance.m_AppMode; }
    }

    public static string Version
    {
        get { return Application.version; }
    }

    public static ApplicationVoidCallback s_OnApplicationModuleInitEnd = null;
    public static ApplicationVoidCallback s_OnApplicationUpdate = null;
    public static ApplicationBoolCallback s_OnApplicationFocus = null;
    public static ApplicationVoidCallback s_OnApplicationQuit = null;
    public static ApplicationVoidCallback s_OnDestroy = null;

    public AppMode m_AppMode = AppMode.Release;
    public bool UseAssetsBundle = false;
    /// <summary>
    /// Inspector values of the modules, one "ModuleClass.field=value" an entry.
    /// </summary>
    public List<string> m_moduleSettings = new List<string>();

    /// <summary>
    /// Empty until Start fills it, so engine messages before then reach no module.
    /// </summary>
    private List<AppModuleBase> m_appModules = new List<AppModuleBase>();

    private void Awake()
    {
        s_instance = this;
    }

    /// <summary>
    /// Runs in Start, after the inspector values are in place.
    /// </summary>
    private void Start()
    {
        List<Type> types = ReflectionUtils.GetChildTypes(typeof(AppModuleBase), true);
        for (int i = 0; i < types.Count; i++)
        {
            // Each module type needs a public parameterless constructor for
            // Activator.CreateInstance.
            m_appModules.Add((AppModuleBase)Activator.CreateInstance(types[i]));
        }
        AppModuleBase.SortList(m_appModules);
        // After sorting and before SetConfig and OnInit, so every module already holds its
        // inspector values when it initialises.
        ApplyModuleSettings();

        ApplicationConfig config = new ApplicationConfig();
        config.appMode = m_AppMode;
        // Every config is set before the first OnInit, so each module has its config even when
        // another module's OnInit reaches it first.
        for (int i = 0; i < m_appModules.Count; i++)
        {
            m_appModules[i].SetConfig(config);
        }
        for (int i = 0; i < m_appModules.Count; i++)
        {
            Debug.Log("Init module " + m_appModules[i].GetModuleName());
            m_appModules[i].OnInit();
        }

        if (s_OnApplicationModuleInitEnd != null)
        {
            s_OnApplicationModuleInitEnd();
        }
    }

    private void ApplyModuleSettings()
    {
        for (int i = 0; i < m_moduleSettings.Count; i++)
        {
            string setting = m_moduleSettings[i];
            int dot = setting.IndexOf('.');
            int equal = setting.IndexOf('=');
            // equal < dot also catches a missing '=' (-1). E.g. "A.b=0.5": dot 1, equal 3, class
            // A, field b, value 0.5; the dot in the value is not seen because IndexOf finds the
            // first one.
            if (dot < 0 || equal < dot)
            {
                Debug.LogError("ApplicationManager: bad module setting " + setting);
                continue;
            }
            string className = setting.Substring(0, dot);
            string fieldName = setting.Substring(dot + 1, equal - dot - 1);
            string value = setting.Substring(equal + 1);

            // Matched by short type name; the first module whose class has that name wins.
            AppModuleBase module = m_appModules.Find(m => m.GetType().Name == className);
            FieldInfo field = module == null ? null
                : module.GetType().GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (field == null)
            {
                Debug.LogError("ApplicationManager: no module field for " + setting);
                continue;
            }
            // Enum values are parsed by member name; others use invariant culture, so "0.5"
            // converts the same under any device locale. A value that fails to convert throws
            // here, which ends Start before any module is initialised.
            object fieldValue = field.FieldType.IsEnum
                ? Enum.Parse(field.FieldType, value)
                : Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture);
            field.SetValue(module, fieldValue);
        }
    }

    private void Update()
    {
        for (int i = 0; i < m_appModules.Count; i++)
        {
            m_appModules[i].OnUpdate();
        }
        // Subscribers run after every module's OnUpdate in the same frame.
        if (s_OnApplicationUpdate != null)
        {
            s_OnApplicationUpdate();
        }
    }

    /// <summary>
    /// LateUpdate, FixedUpdate, OnGUI and pause have no static event; only modules receive them.
    /// </summary>
    private void LateUpdate()
    {
        for (int i = 0; i < m_appModules.Count; i++)
        {
            m_appModules[i].OnLateUpdate();
        }
    }

    private void FixedUpdate()
    {
        for (int i = 0; i < m_appModules.Count; i++)
        {
            m_appModules[i].OnFixedUpdate();
        }
    }

    private void OnGUI()
    {
        for (int i = 0; i < m_appModules.Count; i++)
        {
            m_appModules[i].OnGUIUpdate();
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        for (int i = 0; i < m_appModules.Count; i++)
        {
            m_appModules[i].OnApplicationPause(pauseStatus);
        }
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        for (int i = 0; i < m_appModules.Count; i++)
        {
            m_appModules[i].OnApplicationFocus(focusStatus);
        }
        if (s_OnApplicationFocus != null)
        {
            s_OnApplicationFocus(focusStatus);
        }
    }

    private void OnApplicationQuit()
    {
        for (int i = 0; i < m_appModules.Count; i++)
        {
            m_appModules[i].OnApplicationQuit();
        }
        if (s_OnApplicationQuit != null)
        {
            s_OnApplicationQuit();
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < m_appModules.Count; i++)
        {
            m_appModules[i].OnDestroy();
        }
        // Modules are torn down before the static subscribers are told.
        if (s_OnDestroy != null)
        {
            s_OnDestroy();
        }
    }
}
