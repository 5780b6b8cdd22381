/*
 * Times the next crisis: NextRandomCrisis loads the ThiefRat data, rolls an interval between its
 * min and max time and restarts the timer, and CrisisReady latches true once the timer reaches
 * that interval.
 */
using FrameWork;
using UnityEngine;
public class CrisisModel
{
    public const int c_MaxTheifCount = 2;
    public CrisisDataGenerate CurrentCrisis { get; private set; }
    public bool CrisisReady { get; private set; }
    private float m_CrisisSpace;
    private float m_CrisisTimer;

    public void NextRandomCrisis()
    {
        CrisisReady = false;
        CurrentCrisis = DataGenerateManager<CrisisDataGenerate>.GetData("ThiefRat");
        m_CrisisSpace = RandomService.Range(CurrentCrisis.m_MinTime, CurrentCrisis.m_MaxTime);
        m_CrisisTimer = 0;
    }

    public void CancelCrisist(float nextTimer = 2f)
    {
        // Sets elapsed time rather than adding a wait: with an interval of 10, nextTimer 2 leaves
        // 8 more seconds before ready, unless NextRandomCrisis resets the timer first.
        m_CrisisTimer = nextTimer;
        CrisisReady = false;
    }

    public void UpdateJudgeCrisis(float deltaTime)
    {
        m_CrisisTimer += deltaTime;
        if (m_CrisisTimer >= m_CrisisSpace)
        {
            CrisisReady = true;
        }
    }
}
