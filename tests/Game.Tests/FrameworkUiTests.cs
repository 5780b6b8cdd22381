/*
 * Each test works against its own temp folder, m_dir. InitEngine writes three view descriptions
 * there as indented text and starts the engine with that folder as resources. xUnit makes a new
 * instance of the class for each test and calls Dispose after it, which quits the engine and
 * removes the folder. Lifecycle hooks of the test window and item append to the static s_log, and
 * tests compare its whole content to an exact sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The framework rules the game rests on: status caching and entry, windows (open, name lookup,
// clicks, items, close), events, timers and tweens. The views are written to a Resources folder of
// the test's own.
public class FrameworkUiTests : IDisposable
{
    /// <summary>
    /// Hook calls in order; the assertions compare exact sequences.
    /// </summary>
    static readonly List<string> s_log = new List<string>();
    readonly string m_dir = Path.Combine(Path.GetTempPath(), "fwui-tests", Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Counts hook calls; the status test expects one creation across two entries.
    /// </summary>
    public class FwStatusA : IApplicationStatus
    {
        public int created, entered, exited;
        public override void OnCreate() { created++; }
        public override void OnEnterStatus() { entered++; }
        public override void OnExitStatus() { exited++; }
    }

    /// <summary>
    /// No overrides, only a second status to switch to.
    /// </summary>
    public class FwStatusB : IApplicationStatus { }

    public class FwTestWindow : UIWindowBase
    {
        public override void OnInit() { s_log.Add("init"); }
        public override void OnOpen() { s_log.Add("open"); }
        public override void OnClose() { s_log.Add("close"); }
        protected override void OnUIDestroy() { s_log.Add("destroy"); }
    }

    /// <summary>
    /// No hooks; its view, set in InitEngine, gives it m_UIType=Void.
    /// </summary>
    public class FwPopWindow : UIWindowBase { }

    /// <summary>
    /// Logs its destruction, so closing the window shows items destroyed before the window's own
    /// OnUIDestroy.
    /// </summary>
    public class FwTestItem : UIBase
    {
        protected override void OnUIDestroy() { s_log.Add("item destroy"); }
    }

    public class FwEventA { public int value; }
    public class FwEventB { }
    public class FwInputEvent : IInputEventBase { }

    /// <summary>
    /// Indentation nests objects, so Title is found as Panel/Title, as Engine.Show reports. The
    /// item view sits under UI/Items.
    /// </summary>
    void InitEngine()
    {
        string res = Path.Combine(m_dir, "Assets", "Resources");
        Directory.CreateDirectory(Path.Combine(res, "UI", "Items"));
        File.WriteAllText(Path.Combine(res, "UI", "FwTestWindow.prefab"),
            "FwTestWindow: FwTestWindow m_uiRoot=Panel\n  Panel\n    Title: Text\n    Btn: Button\n    Icon: Image\n    Content\n");
        File.WriteAllText(Path.Combine(res, "UI", "FwPopWindow.prefab"), "FwPopWindow: FwPopWindow m_UIType=Void\n  Label: Text\n");
        File.WriteAllText(Path.Combine(res, "UI", "Items", "FwTestItem.prefab"), "FwTestItem: FwTestItem\n  Label: Text\n");
        Engine.Init(Path.Combine(m_dir, "save"), res);
    }

    public void Dispose()
    {
        Engine.Quit();
        // An IOException is swallowed so a folder still in use does not fail a test that already
        // ran.
        try { Directory.Delete(m_dir, true); } catch (IOException) { }
    }

    [Fact]
    public void BootInitsEveryModuleThenRaisesInitEndAndFrames()
    {
        if (Sandbox.Isolate()) return;
        InitEngine();
        bool modulesReady = false;
        int frames = 0;
        // Both handlers are attached before the component starts, so neither misses the first
        // events.
        ApplicationManager.s_OnApplicationModuleInitEnd += () => modulesReady = GameObject.Find("[ AntiCheat ]") != null;
        ApplicationManager.s_OnApplicationUpdate += () => frames++;

        var boot = new GameObject("ApplicationManager");
        // In Unity a component added to an inactive object does not wake until the object is
        // activated, so the fields below are set first.
        boot.SetActive(false);
        var app = boot.AddComponent<ApplicationManager>();
        app.m_AppMode = AppMode.Debug;
        app.m_moduleSettings = new List<string> { "ApplicationStatusModuleAdapter.m_Status=LogoStatus" };
        boot.SetActive(true);
        Engine.Wait(0.2f);

        Assert.True(modulesReady);
        // The 0.2 s wait covers exactly four updates.
        Assert.Equal(4, frames);
        Assert.Same(app, ApplicationManager.Instance);
        Assert.Equal(AppMode.Debug, ApplicationManager.AppMode);
    }

    [Fact]
    public void StatusesAreMadeOnceAndCloseTheirWindowsWhenLeft()
    {
        if (Sandbox.Isolate()) return;
        InitEngine();
        var changes = new List<IApplicationStatus>();
        ApplicationStatusManager.OnStatusChangeCallBack += s => changes.Add(s);

        ApplicationStatusManager.EnterStatus<FwStatusA>();
        var a = ApplicationStatusManager.GetStatus<FwStatusA>();
        var window = a.OpenUI<FwTestWindow>();
        // Passing false leaves the window open in UIManager but no longer owned by the new status.
        ApplicationStatusManager.EnterStatus<FwStatusB>(false);
        Assert.Same(window, UIManager.GetUI<FwTestWindow>());
        Assert.Null(ApplicationStatusManager.s_currentAppStatus.GetUI<FwTestWindow>());

        ApplicationStatusManager.EnterStatus<FwStatusA>();
        // Passing true closes the windows of the status being left; their destruction lands on the
        // next frame.
        ApplicationStatusManager.EnterStatus<FwStatusB>(true);
        Engine.Frame();
        Assert.Null(UIManager.GetUI<FwTestWindow>());
        Assert.Equal(new[] { "init", "open", "close", "destroy" }, s_log);
        Assert.Same(a, ApplicationStatusManager.GetStatus<FwStatusA>());
        // A is created once, entered twice and exited twice over the four switches.
        Assert.Equal(new[] { 1, 2, 2 }, new[] { a.created, a.entered, a.exited });
        Assert.Equal(4, changes.Count);
        Assert.IsType<FwStatusB>(ApplicationStatusManager.s_currentAppStatus);
    }

    [Fact]
    public void WindowsFindTheirObjectsTakeClicksAndClose()
    {
        if (Sandbox.Isolate()) return;
        InitEngine();
        // A global listener for every window's finished enter animation.
        UISystemEvent.RegisterAllUIEvent(UIEvent.OnCompleteEnterAnim, (ui, objs) => s_log.Add("shown " + ui.UIName));
        ApplicationStatusManager.EnterStatus<FwStatusA>();
        var status = ApplicationStatusManager.s_currentAppStatus;
        var window = status.OpenUI<FwTestWindow>();
        var pop = status.OpenUI<FwPopWindow>();
        window.SetText("Title", "hello");
        window.CreateItem("FwTestItem", "Content").SetText("Label", "item");

        string show = Engine.Show();
        // The later window is listed first.
        Assert.True(show.IndexOf("FwPopWindow") < show.IndexOf("FwTestWindow"));
        Assert.Contains("  Panel/Title text=\"hello\"", show);
        Assert.Contains("  Panel/Content/FwTestItem/Label text=\"item\"", show);
        // GetUIList(true) gives open order, and the top window is the one opened last.
        Assert.Equal(new UIWindowBase[] { window, pop }, status.GetUIList(true));
        Assert.Same(pop, status.GetStatusTopUIWindow());
        // An unknown name throws rather than returning null.
        Assert.Throws<Exception>(() => window.GetGameObject("Missing"));

        var clicks = new List<string>();
        window.AddOnClickListener("Btn", e => clicks.Add(e.m_compName));
        window.AddOnClickListener("Icon", e => clicks.Add(e.m_compName));
        Engine.Click("FwTestWindow/Panel/Btn");
        Engine.Click("FwTestWindow/Panel/Icon");
        // A filter returning false drops the event, so the third click on Btn is not recorded.
        InputManager.AddFilter<InputUIOnClickEvent>(e => e.m_compName != "Btn");
        Engine.Click("FwTestWindow/Panel/Btn");
        Assert.Equal(new[] { "Btn", "Icon" }, clicks);

        // The status forgets the window at once, but its view goes only after the next frame.
        status.CloseUI(window);
        Assert.Null(status.GetUI<FwTestWindow>());
        Engine.Frame();
        Assert.DoesNotContain("FwTestWindow", Engine.Show());
        // On close the item is destroyed before the window's own OnUIDestroy.
        Assert.Equal(new[] { "init", "open", "shown FwTestWindow", "shown FwPopWindow", "close", "item destroy", "destroy" }, s_log);
    }

    [Fact]
    public void EventsReachOnlyTheirListeners()
    {
        if (Sandbox.Isolate()) return;
        var got = new List<string>();
        GlobalEvent.AddEvent("Ping", args => got.Add("ping " + args[0]));
        // The true flag makes the listener run once, so "once 2" never appears.
        GlobalEvent.AddEvent("Ping", args => got.Add("once " + args[0]), true);
        GlobalEvent.DispatchEvent("Ping", 1);
        GlobalEvent.DispatchEvent("Ping", 2);

        EventHandle<FwEventA> onA = (e, args) => got.Add("A " + e.value);
        GlobalEvent.AddTypeEvent(onA);
        GlobalEvent.AddTypeEvent<FwEventB>((e, args) => got.Add("B"));
        GlobalEvent.DispatchTypeEvent(new FwEventA { value = 3 });
        // After removal the value 4 is never logged.
        GlobalEvent.RemoveTypeEvent(onA);
        GlobalEvent.DispatchTypeEvent(new FwEventA { value = 4 });

        // Without a key the event is keyed by its type name, so EventKey reads "FwInputEvent".
        InputManager.AddListener<FwInputEvent>(e => got.Add("input " + e.EventKey));
        InputManager.Dispatch(new FwInputEvent());
        // A keyed listener gets only events carrying that key, and the CatTap event does not reach
        // the first listener.
        InputManager.AddListener<FwInputEvent>("CatTap", e => got.Add("tap"));
        InputManager.Dispatch(new FwInputEvent { EventKey = "CatTap" });
        Assert.Equal(new[] { "ping 1", "once 1", "ping 2", "A 3", "input FwInputEvent", "tap" }, got);
    }

    [Fact]
    public void TimersAndTweensFinishOnTime()
    {
        if (Sandbox.Isolate()) return;
        InitEngine();
        var fired = new List<string>();
        var go = GameObjectManager.CreateGameObject("FwTestItem");
        var rect = go.GetComponent<RectTransform>();
        // Fires at 0.8 s with "x" as its argument.
        Timer.DelayCallBack(0.8f, o => fired.Add("timer " + o[0]), "x");
        AnimSystem.UguiMove(go, Vector3.zero, new Vector3(100, 0, 0), 0.3f, 0, InterpType.OutBack, true, RepeatType.Once, -1, o => fired.Add("move"));
        // PingPang at 0.2 s per leg, run twice, ends after 0.4 s back at scale one.
        AnimSystem.Scale(go, Vector3.one, Vector3.one * 2, 0.2f, InterpType.Default, true, RepeatType.PingPang, 2, 0, o => fired.Add("pingpang"));
        var alpha = AnimSystem.UguiAlpha(go, 0, 1, 1f, callBack: o => fired.Add("alpha"));

        // At 0.2 s nothing has finished, but the move is underway.
        Engine.Wait(0.2f);
        Assert.Empty(fired);
        Assert.NotEqual(0f, rect.anchoredPosition.x);
        // The stopped alpha tween never calls back.
        AnimSystem.StopAnim(alpha);
        // At 0.5 s the move (0.3 s) and the ping-pong (0.4 s) are done.
        Engine.Wait(0.3f);
        Assert.Equal(new[] { "move", "pingpang" }, fired);
        Assert.Equal(new Vector2(100, 0), rect.anchoredPosition);
        Assert.Equal(Vector3.one, go.transform.localScale);
        // At 0.9 s the 0.8 s timer has fired.
        Engine.Wait(0.4f);
        Assert.Equal(new[] { "move", "pingpang", "timer x" }, fired);

        // a paused game holds timers; tweens run on unscaled time by default
        Time.timeScale = 0;
        Timer.DelayCallBack(0.1f, o => fired.Add("paused timer"));
        AnimSystem.UguiSizeDelta(go, Vector2.zero, new Vector2(10, 10), 0.1f, callBack: o => fired.Add("size"));
        // The size tween finishes with time scale 0, while the timer waits.
        Engine.Wait(0.3f);
        Assert.Equal("size", fired[fired.Count - 1]);
        Time.timeScale = 1;
        // With time restored, the held timer fires.
        Engine.Wait(0.2f);
        Assert.Equal("paused timer", fired[fired.Count - 1]);
    }
}
