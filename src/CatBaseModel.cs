/*
 * Holds the position and drop state of one cat crossing the screen along x. ResetMove picks the
 * entry side, a depth (FarRatio), height, scale, speed and a random x at which the reward drops,
 * and it clears every flag. Update then moves the cat. It sets DestroyFlag once the cat passes the
 * far edge and IsReadyToDropAward once it passes the drop x. The owning controller reads these
 * flags and calls the *_Done methods, so each reward is given once per pass.
 */
using UnityEngine;

public class CatBaseModel
{
    private const int c_maxCatsNum = 20;
    private const float c_creatCatMin = 30f;

    private const float c_creatCatMax = 60f;
    /// <summary>
    /// Height added for depth: the start y runs from 40 at FarRatio 0 to 85 at FarRatio 1.
    /// </summary>
    private const float c_maxHeight = 45f;
    //cat max speed
    public const float c_maxSpeed = 45f;

    //cat min speed
    public const float c_minSpeed = 45f;
    /// <summary>
    /// Scale runs from 92 (60 + 32) for the nearest cats down to 60 for the farthest.
    /// </summary>
    private const float c_bassScale = 60f;
    private const float c_addScale = 32f;
    #region Field

    private float m_Speed;
    private bool m_IsLeft;

    private bool m_IsReadyToDropAward;

    private bool m_HasDropAwardAuto;

    /// <summary>
    /// 掉落位置
    /// </summary>

    private float m_DropPosX;
    private bool m_DestroyFlag;

    private Vector3 m_StartPos;
    private Vector2 m_Pos;
    private float m_Scale;

    #endregion

    #region Public Attribute

    public float Speed => m_Speed;
    public bool IsLeft => m_IsLeft;
    public int DropFishAmount { get; private set; }
    public bool IsReadyToDropAward => m_IsReadyToDropAward;
    public bool HasDropAwardAuto => m_HasDropAwardAuto;
    public bool HasDropAwardByClickPop { get; private set; }
    public float DropPosX => m_DropPosX;
    public bool DestroyFlag => m_DestroyFlag;
    public Vector2 Pos => m_Pos;
    public float Scale => m_Scale;
    public float FarRatio { get; private set; }
    #endregion

    public void Init(int dropFishAmount)
    {
        DropFishAmount = dropFishAmount;
    }

    public void HasDropAwardAuto_Done()
    {
        m_HasDropAwardAuto = true;
    }

    public void HasDropAwardByClickPop_Done()
    {
        // Only the first call per pass dispatches the event; ResetMove clears the flag again.
        if (HasDropAwardByClickPop)
            return;
        HasDropAwardByClickPop = true;
        GreatnessCatDropAwardByClickEvent.Dispatch();
    }



    /// <summary>
    /// A farRatio of -1 means pick one at random in 0..0.999; any other value is clamped to 0..1.
    /// Left-entering cats start at x -640 with the speed as given, and others start at 640 with the
    /// speed forced negative. Example, farRatio 0.5 and speed 60: y 62.5, scale 76, speed 54
    /// (halfway from 60 to 48).
    /// </summary>
    public void ResetMove(bool isLeft, float speed, float farRatio = -1)
    {
        m_IsLeft = isLeft;
        m_Speed = speed;
        if (!isLeft)
        {
            m_Speed = -1 * Mathf.Abs(m_Speed);
        }

        if (farRatio == -1)
        {
            farRatio = Random.Range(0, 1000) / 1000.0f;
        }

        farRatio = Mathf.Clamp(farRatio, 0, 1);
        // 初始化参数
        m_DestroyFlag = false;
        m_IsReadyToDropAward = false;
        m_HasDropAwardAuto = false;
        HasDropAwardByClickPop = false;

        FarRatio = farRatio;

        // RandomService picks the x, within -324..324, at which the cat is flagged to drop its
        // reward.
        m_DropPosX = RandomService.Range(-324, 324);

        m_StartPos = new Vector3(0, 0, 0);
        if (m_IsLeft)
        {
            m_StartPos.x = -640;
        }
        else
        {
            m_StartPos.x = 640;
        }

        var maxHeight = farRatio * c_maxHeight + 40;
        var scale = c_bassScale + c_addScale * (1 - farRatio);
        m_Speed = Mathf.Lerp(m_Speed, m_Speed * 0.8f, farRatio);

        m_StartPos.y = maxHeight;
        m_Scale = scale;
        m_Pos = m_StartPos;
    }

    /// <summary>
    /// With move false the cat stands still, but the destroy and drop checks still run.
    /// </summary>
    public void Update(float deltaTime, bool move)
    {
        if (move)
        {
            //移动
            m_Pos += Vector2.right * m_Speed * deltaTime;
        }

        CheckDestory();
        CheckDrop();
    }

    private void CheckDestory()
    {
        // DestroyFlag stays set until ResetMove; it is raised 116 units beyond the opposite start
        // x (756 against 640).
        if (m_DestroyFlag)
            return;

        if (m_IsLeft)
        {
            if (m_Pos.x > 756)
            {
                m_DestroyFlag = true;
            }
        }
        else
        {
            if (m_Pos.x < -756)
            {
                m_DestroyFlag = true;
            }
        }
    }

    private void CheckDrop()
    {
        // Once the automatic drop is done, no more checks run. IsReadyToDropAward itself stays
        // true, so callers must also check HasDropAwardAuto.
        if (m_HasDropAwardAuto)
            return;

        if (m_IsLeft)
        {
            if (m_Pos.x > m_DropPosX)
            {
                m_IsReadyToDropAward = true;
            }
        }
        else
        {
            if (m_Pos.x < m_DropPosX)
            {
                m_IsReadyToDropAward = true;
            }
        }
    }

    public Vector2 GetNowSelfDropPosition()
    {
        // 150 units below the cat, where dropped items start their fall.
        return new Vector2(Pos.x, Pos.y - 150);
    }

    public Vector2 GetFixedDropPosition()
    {
        // The y is rerolled on each call; int bounds give -172..-146.
        return new Vector2(m_DropPosX, Random.Range(-172, -145));
    }

    public void SetSpeed(float speed)
    {
        m_Speed = speed;
    }


    /// <summary>
    /// Only x changes, so the cat keeps its lane height.
    /// </summary>
    public void SetPos(float x)
    {
        m_Pos = new Vector2(x, m_Pos.y);
    }
}
