/*
 * Drives one cat drawn by a DragonBones armature. InitCat caches the UI display children, starts
 * the Walk loop, applies a random outfit from cloth data keyed by the object's name, and then
 * calls the OnInitCat hook for subclasses. A click plays a one-second interact clip and a meow,
 * but only while Walk is playing; PlayAnim's timer then fades back to Walk. ShowOrHide switches
 * the armature and the cached children together, so InitCat has to run first for the children to
 * follow.
 */
using UnityEngine;
using DragonBones;
using System;
/// <summary>
/// 猫咪基类
/// </summary>
public class CatBase : MonoBehaviour
{
    /// <summary>
    /// 猫咪路线的数据
    /// </summary>
    protected BuildingItem buildingItem;

    /// <summary>
    /// DB组件
    /// </summary>
    public UnityArmatureComponent unityArmatureComponent;

    /// <summary>
    /// 是否显示
    /// </summary>
    /// <param name="show"></param>
    public void ShowOrHide(bool show)
    {
        // Hiding disables the armature component and stops its animation. Showing enables it again
        // and calls Play().
        unityArmatureComponent.enabled = show;
        if (unityArmatureComponent.animation != null)
        {
            if (show) unityArmatureComponent.animation.Play();
            else unityArmatureComponent.animation.Stop(null);
        }

        ShowAllChild(show);
    }

    /// <summary>
    /// Filled by InitCat, inactive children included, so that a later show can reactivate children
    /// a hide switched off. It stays null until then.
    /// </summary>
    UnityUGUIDisplay[] allChild;

    /// <summary>
    /// True from the start of a PlayAnim clip until its timer fades back to Walk.
    /// </summary>
    public bool isAnim = false;
    public void InitCat(BuildingItem l_buildingItem, GiantCatRequestUIData catRequestUIData = null)
    {
        allChild = transform.GetComponentsInChildren<UnityUGUIDisplay>(true);
        isAnim = false;
        if (unityArmatureComponent.animation != null)
        {
            unityArmatureComponent.animation.Play("Walk");
        }
        buildingItem = l_buildingItem;
        ChangeCloth();
        CreateFollowEFX();
        OnInitCat(l_buildingItem, catRequestUIData);
    }
    public void SetScale(bool isLeft, float scale)
    {
        // When isLeft is false, x is mirrored. For example, isLeft false with scale 0.5 gives
        // (-0.5, 0.5, 0.5).
        if(!isLeft)
        {
            this.transform.localScale = new Vector3(-1, 1, 1) * scale;
        }
        else
        {
            this.transform.localScale = Vector3.one * scale;
        }
    }
    protected virtual void OnInitCat(BuildingItem l_buildingItem, GiantCatRequestUIData catRequestUIData = null)
    {
    }
    /// <summary>
    /// 更换服装的功能
    /// </summary>
    void ChangeCloth()
    {
        //拿到自己的key
        string key = name.Replace("(Clone)", "");
        // The key is the object name with Unity's "(Clone)" suffix removed. A cat with no cloth
        // entry keeps its default look.
        if (!DataGenerateManager<CatClothDataGenerate>.GetExistKey(key))
        {
            return;
        }
        CatClothDataGenerate catClothData = DataGenerateManager<CatClothDataGenerate>.GetData(key);
        string[] slotNames = catClothData.m_Slot;
        string[] skins = catClothData.m_Skin;
        // One skin is drawn per cat, and any index of the array can come up. The same display
        // index goes to every listed slot, so each skin string must parse as an integer.
        string skin = skins[UnityEngine.Random.Range(0, skins.Length)];
        for (int i = 0; i < slotNames.Length; i++)
        {
            SetNewSlot(slotNames[i], int.Parse(skin));
        }
    }
    /// <summary>
    /// 销毁自身
    /// </summary>
    public void Release()
    {
        GameObjectManager.DestroyGameObject(gameObject);
        ClearFollowEFX();
    }

    /// <summary>
    /// 工具用的Update
    /// </summary>
    /// <param name="deltaTime"></param>
    public virtual void OnUpdate(float deltaTime)
    {

    }

    /// <summary>
    /// 动画播放一定时间后切成默认动画
    /// </summary>
    /// <param name="animName">指定动画名称</param>
    /// <param name="time">时间</param>
    public void PlayAnim(string animName,float time)
    {
        isAnim = true;
        if (unityArmatureComponent.animation == null)
        {
            isAnim = false;
            return;
        }
        // Fades in on layer 0 and fades out other animations in the same layer and group. Passing
        // -1 leaves the fade time and play count to the armature's defaults.
        unityArmatureComponent.animation.FadeIn(animName, -1, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
        // After time seconds it fades back to Walk over 0.2 s. The fade is skipped if the
        // component has been destroyed, but isAnim is reset either way.
        Timer.DelayCallBack(time, (o) =>
        {
            if(unityArmatureComponent != null)
            {
                unityArmatureComponent.animation.FadeIn("Walk", 0.2f, -1, 0, null, AnimationFadeOutMode.SameLayerAndGroup);
            }
            isAnim = false;
        });
    }

    //播放隋机小猫叫声
    private void PlayRandomMiao()
    {
        // Range(1, 6) yields 1 to 5, giving one of five clip names from SFX_MiaoMiao_01 to
        // SFX_MiaoMiao_05.
        int index = UnityEngine.Random.Range(1, 6);
        AudioPlayManager.PlaySFX2D("SFX_MiaoMiao_0" + index);
    }

    /// <summary>
    /// 给某个插槽换图片
    /// </summary>
    /// <param name="slotName"></param>
    /// <param name="index"></param>
    public void SetNewSlot(string slotName, int index)
    {
        if (unityArmatureComponent.armature == null)
        {
            return;
        }
        unityArmatureComponent.armature.GetSlot(slotName).displayIndex = index;
    }

    private void ShowAllChild(bool show)
    {
        if(allChild == null)
        {
            return;
        }
        for (int i = 0; i < allChild.Length; i++)
        {
            allChild[i].gameObject.SetActive(show);
        }
    }
    public virtual void ClickCat()
    {
        if (unityArmatureComponent.animation != null)
        {
            // A click during the interact clip is ignored, because Walk is not the last animation
            // again until the timer fades back.
            if (unityArmatureComponent.animation.lastAnimationName == "Walk")
            {
                PlayAnim("interact_0", 1);
                PlayRandomMiao();
            }
        }
            
        
    }
    protected void CreatEFX()
    {

        // The pooled effect sits 74 units above the cat under the building's "Cats" object. It
        // goes back to the pool after 2 s unless already inactive, and it needs buildingItem from
        // InitCat.
        GameObject efx = GameObjectManager.CreateGameObjectByPool("Effect_FlotageItem", buildingItem.GetGameObject("Cats"));
        efx.transform.localScale = Vector3.one;
        efx.transform.localPosition = transform.localPosition + Vector3.up * 74;
        Timer.DelayCallBack(2, (o) =>
        {
            if (efx != null && efx.activeSelf)
            {
                GameObjectManager.DestroyGameObjectByPool(efx);
            }
        });
    }

    private void CreateFollowEFX()
    {
        ClearFollowEFX();
    }

    private void ClearFollowEFX()
    {
        // The field is nulled after returning the effect, so a second clear (InitCat, then
        // Release) does nothing.
        if (go_followEFX != null)
        {
            GameObjectManager.DestroyGameObjectByPool(go_followEFX);
            go_followEFX = null;
        }
    }

    private GameObject go_followEFX;

    [UnityEngine.ContextMenu("InitCatEditor")]
    public void InitCatEditor()
    {
        // Editor context-menu helper that reuses or adds a BoxCollider and gives it a fixed box
        // with zero depth.
        var box = this.GetComponent<UnityEngine.BoxCollider>();
        if (box == null)
        {
            box = this.gameObject.AddComponent<UnityEngine.BoxCollider>();
        }
        box.center = new Vector3(-0.02f, 0.85f, 0f);
        box.size = new Vector3(1.21f, 1.8f, 0f);
    }
}
