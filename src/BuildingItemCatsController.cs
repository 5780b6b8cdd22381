/*
 * Creates, updates and removes the cats that walk past one building. Each cat is a
 * SingleCatBaseController that pairs a new CatBaseModel with a view made from a prefab. Ordinary
 * cats use an era-specific prefab or a fallback one. Greatness cats are loaded by key and also go
 * into the shared static list. Update ticks every cat, collects the ones whose CompleteFlag is set
 * and removes them only after the loop, disposing their views. ClearCats and RemoveCat keep the
 * shared list in step with this building's own list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 小猫们的控制器，负责生产小猫
/// </summary>
public class BuildingItemCatsController
{
    /// <summary>
    /// This list is static and shared by every building. ClearCats on one building removes only
    /// that building's cats from it.
    /// </summary>
    private static List<SingleCatBaseController> m_GreatnessCatList = new List<SingleCatBaseController>();

    /// <summary>
    /// Exposes the shared list itself rather than a copy, so callers see the cats of every
    /// building.
    /// </summary>
    public static List<SingleCatBaseController> CurrentGreatnessCatList => m_GreatnessCatList;
    #region Private Field
    private List<CatBaseModel> m_Model = new List<CatBaseModel>();
    //Field
    private List<SingleCatBaseController> m_CatsController = new List<SingleCatBaseController>();


    /// <summary>
    /// The building whose "Cats" child parents the cat views and whose isInScreen sets their
    /// starting visibility.
    /// </summary>
    BuildingItem m_BindingItemView;
    #endregion

    #region Lifecycle
    public BuildingItemCatsController(BuildingItem buildingItem)
    {
        m_BindingItemView = buildingItem;
    }


    /// <summary>
    /// Returns a new list with the same controllers, so a caller can loop over it while RemoveCat
    /// or Update shrinks the live list.
    /// </summary>
    public List<SingleCatBaseController> GetCatsControllerListCopy()
    {
        return m_CatsController.ToList();
    }

    /// <summary>
    /// Holds the cats that finished this frame. It is created only when one finishes, so frames
    /// with none allocate nothing, and it is reset at the start of each Update.
    /// </summary>
    List<SingleCatBaseController> m_CompleteControllerListPerFrame;
    public void Update(float deltaTime)
    {
        m_CompleteControllerListPerFrame = null;
        // The count is cached before the loop, so no cat may be removed inside it; removals wait
        // for the second pass below.
        for (int i = 0, iLen = m_CatsController.Count; i < iLen; i++)
        {
            m_CatsController[i].Update(deltaTime);
            if (m_CatsController[i].CompleteFlag)
            {
                if (m_CompleteControllerListPerFrame == null)
                {
                    m_CompleteControllerListPerFrame = new List<SingleCatBaseController>();
                }
                m_CompleteControllerListPerFrame.Add(m_CatsController[i]);

            }
        }

        if (m_CompleteControllerListPerFrame != null)
        {
            for (int i = 0, iLen = m_CompleteControllerListPerFrame.Count; i <iLen; i++)
            {
                // RemoveCat destroys the view, resets any greatness data and drops the cat from
                // both lists.
                RemoveCat( m_CompleteControllerListPerFrame[i] );
            }

            m_CompleteControllerListPerFrame.Clear();
            m_CompleteControllerListPerFrame = null;
        }
    }


    public SingleCatBaseController CreatGreatnessCat(string key, GreatnessCat greatnessCatData, GiantCatRequestUIData catRequestUIDataa)
    {
        string name = "GreatnessCats_" + key;
        // If no prefab matches the key, an error is logged and the "GreatnessCats_6" prefab is
        // loaded instead.
        if (!ResourceManager.GetResourceIsExist(name))
        {
            Debug.LogError("没有找到 伟人喵的预设 ！>" + name + "<");
            name = "GreatnessCats_6";
        }

        GameObject prefab = ResourceManager.Load<GameObject>(name);
        // Instantiated without a parent; controller.Init below reparents it under the building's
        // "Cats" object and parks it off-screen.
        GreatCatBase view = UnityEngine.Object.Instantiate(prefab).GetComponent<GreatCatBase>();

        view.InitCat(m_BindingItemView, catRequestUIDataa);

        SingleCatBaseController controller = new SingleCatBaseController(new CatBaseModel(), view);

        controller.Init(m_BindingItemView, greatnessCatData, catRequestUIDataa);

        // Visibility starts from whether the building is on screen now; TurnCatsVisible changes it
        // later.
        controller.View.ShowOrHide(m_BindingItemView.isInScreen);

        m_CatsController.Add(controller);

        // Greatness cats also go in the shared list, which ClearCats and RemoveCat undo.
        m_GreatnessCatList.Add(controller);

        // The appearance is counted under the requested key, even when the fallback prefab was
        // used.
        CatPeopleManager.Instance.AddApearTimes(key);
        return controller;
    }

    public SingleCatBaseController CreatCat()
    {
        var view = CreateCats();
        SingleCatBaseController controller = new SingleCatBaseController(new CatBaseModel(), view);
        controller.Init(m_BindingItemView);
        controller.View.ShowOrHide(m_BindingItemView.isInScreen);
        // Unlike the greatness path, the view's InitCat runs after the controller's Init and gets
        // no request data.
        view.InitCat(m_BindingItemView, null);
        m_CatsController.Add(controller);
        return controller;
    }

    private CatBase CreateCats()
    {
        // Random.Range with int bounds excludes the upper one, so 500 of the 1000 values 0..999
        // give a male cat, an even split.
        var isMale = (UnityEngine.Random.Range(0, 1000) < 500);

        var prefabName = "Cat_";

        prefabName += EraManager.Instance.NowEra;
        prefabName += isMale ? "_M" : "_W";

        // If no prefab exists for the current era and gender, the era-less Cat_M or Cat_W prefab
        // is used.
        if (!ResourceManager.GetResourceIsExist(prefabName))
        {
            prefabName = isMale ? "Cat_M" : "Cat_W";//兼容一下原本的预制
        }

        GameObject prefab = ResourceManager.Load<GameObject>(prefabName);
        var catParent = m_BindingItemView.GetGameObject("Cats").transform;
        return UnityEngine.Object.Instantiate(prefab, catParent).GetComponent<CatBase>();
    }

    [Obsolete("Use BuildingItem.AddSortThisFrame()")]
    private void SetCatIndex(SingleCatBaseController cat, bool showOrHide)
    {

    }

    public void TurnCatsVisible(bool isShow)
    {
        if (m_CatsController != null && m_CatsController.Count > 0)
        {
            for (int i = 0, iLen = m_CatsController.Count; i < iLen; i++)
            {

                // Null entries are skipped rather than ending the loop.
                if (m_CatsController[i] == null)
                {
                    continue;
                }

                m_CatsController[i].View.ShowOrHide(isShow);
            }
        }
    }

    /// <summary>
    /// Passes the name and time to every view; while a view reports isAnim, its cat's model stands
    /// still.
    /// </summary>
    public void AllCatPlayAnim(string animName ,float time )
    {
        if (m_CatsController != null && m_CatsController.Count > 0)
        {
            for (int i = 0, iLen = m_CatsController.Count; i < iLen; i++)
            {

                if (m_CatsController[i] == null)
                {
                    continue;
                }

                m_CatsController[i].View.PlayAnim(animName ,time );
            }
        }
    }

    #endregion

    #region PublicMethod
    public void ClearCats()
    {
        for (int i = 0; i < m_CatsController.Count; i++)
        {
            m_CatsController[i].Dispose();
        }

        // Every view is destroyed first. Then only this building's cats leave the shared list,
        // with m_CatsController used as the membership test before it is emptied.
        m_GreatnessCatList.RemoveAll(m_CatsController.Contains);
        m_CatsController.Clear();
    }

    public void RemoveCat(SingleCatBaseController catCtrl)
    {
        // A cat this building does not own is ignored, so a second RemoveCat for the same cat does
        // nothing.
        if (m_CatsController.Contains(catCtrl))
        {
            catCtrl.Dispose();
            m_CatsController.Remove(catCtrl);
            if (m_GreatnessCatList.Contains(catCtrl))
            {
                m_GreatnessCatList.Remove(catCtrl);
            }
        }
    }


    #endregion



}
