/*
 * Models and drives one thief rat that walks across a building, steals dropped fish and moves on.
 * InitMove rolls a fresh pass from an off-screen edge and uses up one of six passes. Each Update
 * moves the rat, tries a steal every 2 seconds, and either hops to another random active building
 * once off view or, after the last pass, sets DestroyFlag. Clicks cost one HP each; at zero, or
 * when it leaves for good, DestroyTheif plays an exit animation and drops the view, after which
 * CrisisController removes the controller.
 */
using FrameWork;
using UnityEngine;
using System;

/// <summary>
/// 老鼠Model
/// </summary>
public class CrisisThiefModel
{
    /// <summary>
    /// C# has no octal literals, so the leading zeros change nothing: these are 45, 25, 25, 60 and
    /// 32.
    /// </summary>
    public const float c_maxHeight = 045;  // maxheight by scale
    public const float c_maxSpeed = 025;
    public const float c_minSpeed = 025;
    public const float c_bassScale = 060;
    public const float c_addScale = 032;
    public bool IsLeft { get; private set; }
    public Vector3 Pos { get; private set; }
    public float FarRatio { get; private set; }
    public Vector3 Scale { get; private set; } = Vector3.one;
    /// <summary>播放次数</summary>
    public int ShowTimes { get; private set; } = 6;
    /// <summary>⭐记得初始化设置</summary>
    public int HP { get; private set; } = 8;
    public const int c_MaxHP = 8;
    public float Speed { get; private set; } = 1;
    private const float c_StealSpace = 2f;  // 每次偷取间隔时间
    public const float c_StealRange = 0.35f;  // 每次偷取范围
    private float m_StealTimer;
    public bool CanSteal { get; private set; }
    public bool DestroyFlag { get; set; } = false;

    public void InitMove(float farRatio = -1)
    {
        if (farRatio == -1)
        {
            farRatio = UnityEngine.Random.Range(0, 1000) / 1000f; // 0-1
        }
        FarRatio = farRatio;
        // Farther rats sit higher and smaller: farRatio 0.5 gives y 22.5 + 108 = 130.5 and scale
        // 60 + 32 × 0.5 = 76; speed lands between 25 and just under 50.
        float positionY = farRatio * c_maxHeight + 40 + 68;
        float scale = CrisisThiefModel.c_bassScale + CrisisThiefModel.c_addScale * (1 - farRatio);
        //随机一个速度
        Speed = UnityEngine.Random.Range(0, 1000) / 1000f * c_maxSpeed + c_minSpeed;

        //左边还是右边
        IsLeft = UnityEngine.Random.Range(0, 1000) > 500;

        // Rolls of 501 to 999 start the rat at x -590 walking right; the rest start at 590 with
        // negated speed and a mirrored x scale.
        Vector3 originPos = new Vector3(0, 0, 0);
        if (IsLeft)
            originPos.x = -590;
        else
        {
            originPos.x = 590;
            Speed *= -1;
        }
        originPos.y = positionY;

        Pos = originPos;
        if (IsLeft == false)
        {
            Scale = new Vector3(-1, 1, 1) * scale;
        }
        else
        {
            Scale = Vector3.one * scale;
        }

        // The pass started by Init counts, so a rat makes six passes in all, the last ending in
        // destruction once off view.
        ShowTimes--;
    }

    public void UpdateMove(float deltaTime)
    {
        Pos = Pos + Vector3.right * Speed * deltaTime;

        // After its last building the rat walks across once more and goes when out of view.
        DestroyFlag |= (ShowTimes <= 0 && IsOutView());
    }

    public bool IfReadyToMoveNext()
    {
        return !DestroyFlag && ShowTimes > 0 && IsOutView();
    }

    private bool IsOutView()
    {
        bool pastRightEdge = IsLeft && Pos.x > 590 + 166;
        bool pastLeftEdge = !IsLeft && Pos.x < -590 - 166;
        return pastRightEdge || pastLeftEdge;
    }

    public void UpdateJudgeSteal()
    {
        if (!CanSteal)
        {
            // Uses Time.deltaTime rather than the update's argument; CanSteal stays true until
            // ResetStealTimer, so a steal is tried every frame after 2 seconds until one succeeds.
            m_StealTimer += Time.deltaTime;
            if (m_StealTimer >= c_StealSpace)
            {
                CanSteal = true;
                m_StealTimer = 0;
            }
        }
    }

    public void ResetStealTimer()
    {
        CanSteal = false;
        m_StealTimer = 0;
    }

    /// <summary>
    /// 减少血量,返回True表示没死,false表示死亡
    /// </summary>
    public bool ReleaseHP(int release = 1)
    {
        HP -= release;
        if (HP <= 0)
        {
            HP = 0;
            return false;
        }
        return true;
    }
}
public class CrisisThiefController
{
    private CrisisThiefModel m_Model;
    private CrisisThiefRat m_View;
    private BuildingItem m_BuildingItem;

    public bool Destroyed
    {
        get
        {
            // A controller that was never initialised counts as destroyed, so CrisisController
            // drops it.
            return (m_Model?.DestroyFlag ?? true);
        }
    }

    public void Init(BuildingItem buildingItem, CrisisThiefRat view)
    {
        m_Model = new CrisisThiefModel();
        m_View = view;

        // Removing before adding keeps a single handler even if the same view is initialised
        // again.
        m_View.onClick -= OnClick;
        m_View.onClick += OnClick;

        MoveNextBuilding(buildingItem);
    }

    public void MoveNextBuilding(BuildingItem buildingItem)
    {
        if (m_Model == null || null == m_View)
            return;

        m_BuildingItem = buildingItem;
        m_Model.InitMove();
        m_View.transform.SetParent(buildingItem.GetGameObject("Cats").transform);
        m_View.transform.localPosition = m_Model.Pos;
        m_View.transform.localScale = m_Model.Scale;

        // If the walk animation cannot start, the rat is removed rather than left standing.
        if (!m_View.PlayWalkAnim())
        {
            DestroyTheif();
        }
    }

    private void OnClick()
    {
        if (m_Model == null || null == m_View)
            return;

        //攻击的时候不播放跑步动画下去,太繁琐了.
        if (m_Model.ReleaseHP(1))
        {
            m_View.SetHP(m_Model.HP, CrisisThiefModel.c_MaxHP);
        }
        else
        {
            DestroyTheif();//攻击完成自动删除老鼠
            ThiefDeadEvent.Dispatch();//老鼠死后广播 死亡事件
        }
    }

    public void Update(float deltaTime)
    {
        if (m_Model == null || null == m_View)
            return;

        // Until the MouseDriveOut guide is passed, the rat's screen position is normalised to
        // 0..1; while it is inside the central box, the BuildingWindow is open and the CollectFish
        // guide is passed, a guide event naming the rat is dispatched on every such frame.
        if (!GuideSyetem.Instance.IsPassGuideByStartKey("MouseDriveOut"))
        {
            Vector2 viewPortPoint = UIManager.GetCamera("DefaultUI").WorldToScreenPoint(m_View.transform.position);
            viewPortPoint.x /= Screen.width;
            viewPortPoint.y /= Screen.height;

            bool inRange = viewPortPoint.x > 0.15f && viewPortPoint.x < 0.88f &&
                           viewPortPoint.y > 0.19f && viewPortPoint.y < 0.88f;
            if (inRange &&
                ApplicationStatusManager.s_currentAppStatus.IsUIOpen<BuildingWindow>() &&
                GuideSyetem.Instance.IsPassGuideByStartKey("CollectFish"))
            {
                GlobalEvent.DispatchTypeEvent(new EventGuideData("MouseDriveOut", null, null, new System.Collections.Generic.List<GameObject> { m_View.gameObject }));
            }
        }
        m_Model.UpdateMove(deltaTime);
        m_Model.UpdateJudgeSteal();
        if (m_Model.CanSteal)
        {
            Steal();
        }

        // DestroyTheif nulls m_View, so the view sync below is skipped on that frame.
        if (m_Model.DestroyFlag)
        {
            DestroyTheif();  // 离开屏幕
        }
        else
        {
            UpdateTryMoveNextBuilding();
        }

        if (m_View)
        {
            m_View.transform.localPosition = m_Model.Pos;
            m_View.transform.localScale = m_Model.Scale;

            m_BuildingItem.AddSortThisFrame(m_View.transform);
        }
    }


    private void UpdateTryMoveNextBuilding()
    {
        if (m_Model == null || null == m_View)
            return;

        if (!m_Model.IfReadyToMoveNext()) return;

        BuildingItem buildingItem;
        // With no active building the rat keeps walking off view and the check repeats next frame.
        if (BuildingWindow.GetActiveRandomBuildingItem(out buildingItem))
            MoveNextBuilding(buildingItem);
    }

    public void Steal(float range = -1f)
    {
        if (m_Model == null || null == m_View)
            return;

        if (range == -1) range = 35f;
        // RemoveFishAtPos compares range only along x; the timer resets only when a fish was
        // actually taken.
        if (m_BuildingItem.DropItemsController.RemoveFishAtPos(m_Model.Pos, range, true))
            m_Model.ResetStealTimer();
    }

    public void DestroyTheif()
    {
        // The flag is set first so Destroyed reports true at once; a second call, with m_View
        // already null, only sets it again.
        m_Model.DestroyFlag = true;
        if (m_View)
        {
            m_View.SetHP(0, 0, false);
            float steelDuration = 0.8f;
            var thiefGO = m_View.gameObject;

            // Over 0.8 seconds the rat spins three turns, shrinks to zero and arcs up 80 units;
            // the GameObject is destroyed 0.1 seconds after the animations end.
            AnimSystem.Rotate(thiefGO, Vector3.zero, new Vector3(0f, 0f, 360 * 3), steelDuration, 0f, true, InterpType.OutSine);
            AnimSystem.Scale(thiefGO, thiefGO.transform.localScale, Vector3.zero, steelDuration, InterpType.InSine);
            var endPos = m_Model.Pos + Vector3.up * 80;
            AnimSystem.BezierMove(thiefGO, endPos, new[] { (m_Model.Pos + endPos) * 0.5f + Vector3.up * 150 }, steelDuration);

            UnityEngine.Object.Destroy(m_View.gameObject, steelDuration + 0.1f);
        }
        m_View = null;
    }
}
