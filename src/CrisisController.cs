/*
 * Runs the thief-rat crisis loop on each application update once Init has been called. The
 * CrisisModel timer decides when a crisis is due; a thief is then spawned on a random active
 * building, capped at c_MaxTheifCount, and a fresh interval is rolled. Each active thief
 * controller is updated and dropped from the list once it reports Destroyed, and a left-click
 * release is raycast against every CrisisBase under the pointer.
 */
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
public class CrisisController : Singleton<CrisisController>
{
    private CrisisModel m_Model;
    private List<CrisisThiefController> m_ActiveThief = new List<CrisisThiefController>();
    private List<CrisisThiefController> m_DestroyThiefOneFrame;
    private List<CrisisDataGenerate> crisisDataGenerates = new List<CrisisDataGenerate>();

    public void Init()
    {
        m_Model = new CrisisModel();
        crisisDataGenerates = DataGenerateManager<CrisisDataGenerate>.GetAllDataList();
        m_Model.NextRandomCrisis();
        // Each call to Init adds another subscription, since this lambda cannot be removed later.
        ApplicationManager.s_OnApplicationUpdate += () => { Update(Time.deltaTime); };
    }

    private void Update(float deltaTime)
    {
        UpdateCrisis(deltaTime);
        UpdateTheif(deltaTime);
        TryClickCrisis();
    }

    private void UpdateCrisis(float deltaTime)
    {
        m_Model.UpdateJudgeCrisis(deltaTime);
        if (m_Model.CrisisReady)
        {
            CreateTheif();
            m_Model.NextRandomCrisis();
        }
    }

    private void UpdateTheif(float deltaTime)
    {
        m_DestroyThiefOneFrame = null;
        // Destroyed thieves are gathered first and removed after the loop so indexing over
        // m_ActiveThief stays valid.
        for (int i = 0, length = m_ActiveThief.Count; i < length; i++)
        {
            m_ActiveThief[i].Update(deltaTime);
            if (m_ActiveThief[i].Destroyed)
            {
                m_ActiveThief[i].DestroyTheif();
                m_DestroyThiefOneFrame = m_DestroyThiefOneFrame ?? new List<CrisisThiefController>();
                m_DestroyThiefOneFrame.Add(m_ActiveThief[i]);
            }
        }

        // 删除两只老鼠中死亡的老鼠
        if (m_DestroyThiefOneFrame != null)
        {
            for (int i = 0, length = m_DestroyThiefOneFrame.Count; i < length; i++)
            {
                m_ActiveThief.Remove(m_DestroyThiefOneFrame[i]);
            }
        }
    }

    public void CreateTheif(BuildingItem buildingItemParent = null)
    {
        BuildingItem buildingItem;
        // 如果没有搜索到下一个建筑,那么就取消这次Crisist:重设下一次老鼠出动时间2秒
        if (BuildingWindow.GetActiveRandomBuildingItem(out buildingItem))
        {
            // A random active building overrides the argument whenever one is found; the argument
            // serves only as a fallback.
            buildingItemParent = buildingItem;
        }

        if (null == buildingItemParent)
        {
            m_Model.CancelCrisist(2f);
            Debug.Log("Crisis Theif 暂无可用建筑");
            return;
        }

        if (m_ActiveThief.Count >= CrisisModel.c_MaxTheifCount)
        {
            m_Model.CancelCrisist(2f);
            Debug.Log("Crisis Theif 创建数量已满");
            return;
        }

        // Loads the prefab named by the current crisis data; the cast below throws if its
        // CrisisBase is not a CrisisThiefRat.
        var thiefBase = GameObject.Instantiate(ResourceManager.Load<GameObject>(m_Model.CurrentCrisis.m_PerfabName)).GetComponent<CrisisBase>();
        thiefBase.Init(buildingItemParent, m_Model.CurrentCrisis);

        var thiefController = new CrisisThiefController();
        thiefController.Init(buildingItemParent, (CrisisThiefRat)thiefBase);
        m_ActiveThief.Add(thiefController);
    }

    private void TryClickCrisis()
    {
        // 灾害物品点击检查
        if (Input.GetMouseButtonUp(0))
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Every hit within 10000 units is clicked, so overlapping thieves all take a hit from
            // one release.
            var hits = Physics.RaycastAll(ray.origin, ray.direction, 10000);
            foreach (var crisis in hits)
            {
                var crisisBase = crisis.transform.GetComponent<CrisisBase>();
                if (crisisBase != null)
                {
                    crisisBase.OnClick();
                }
            }
        }
    }
}
