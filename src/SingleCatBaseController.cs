/*
 * Drives one cat. It pairs a CatBaseModel with its CatBase view, moves the model each frame,
 * copies the position to the view and sets CompleteFlag once the cat leaves the screen. When the
 * cat passes its drop point it drops fish by itself. The exception is greatness cats with the
 * Diamond or CivillzationPoint effect, whose rewards come from clicks handled in OnClickEffect.
 * Greatness cats also tick their GreatnessCat data and spawn trailing ordinary cats when its
 * follower timer fires. They hand that data back in Dispose.
 */
using System.Collections.Generic;
using UnityEngine;

public class SingleCatBaseController
{
    /// <summary>
    /// Replaced by the model passed to the constructor.
    /// </summary>
    private CatBaseModel m_Model = new CatBaseModel();
    public CatBaseModel Model => m_Model;

    private CatBase m_View;
    public CatBase View => m_View;

    private BuildingItem m_BuildingItem;
    public bool CompleteFlag { get; private set; }


    private GreatnessCat m_GreatnessCatData;

    private GiantCatRequestUIData m_CatRequestUIData;

    public SingleCatBaseController(CatBaseModel model, CatBase view)
    {
        m_Model = model;
        m_View = view;
    }

    public void Init(BuildingItem item, GreatnessCat greatnessCatData = null, GiantCatRequestUIData catRequestUIDataa = null)
    {
        m_BuildingItem = item;
        // Ordinary cats drop 1 fish automatically, HighReward greatness cats 2, and every other
        // greatness cat 0.
        int drowFishNumber = 1;
        if (greatnessCatData != null)
        {
            switch (greatnessCatData.peopleDataGenerate.m_ShowEffect)
            {
                case GreatCatEffectEnum.HighReward:
                    drowFishNumber = 2;
                    break;
                default:
                    drowFishNumber = 0;
                    break;
            }
        }

        m_Model.Init(drowFishNumber);

        // Only rolls 501..999 pass, so 499 of 1000 pick the left side.
        bool isLeft = Random.Range(0, 1000) > 500;
        // Speed runs from 45 up to 89.955; a roll of 500 gives 0.5 * 45 + 45 = 67.5.
        float speed = Random.Range(0, 1000) / 1000.0f * CatBaseModel.c_maxSpeed + CatBaseModel.c_minSpeed;

        m_GreatnessCatData = greatnessCatData;
        m_CatRequestUIData = catRequestUIDataa;
        if (m_GreatnessCatData != null)
        {
            // Unsubscribed again in Dispose.
            m_GreatnessCatData.onFollowerTimerReady += OnFollowerTimerReady;
        }

        if (m_View is GreatCatBase greatCatView)
        {
            greatCatView.onClickEffect.AddListener(OnClickEffect);
        }

        m_View.transform.SetParent(m_BuildingItem.GetGameObject("Cats").transform);
        // Parks the view far away by world position until the first Update sets its local position
        // from the model.
        m_View.transform.position = new Vector2(10000, 10000);//放到10000的位置,隐藏一下

        // No farRatio is passed, so the depth is random.
        UpdateMoveDirectionAndSpeed(isLeft, speed);
    }

    public void UpdateMoveDirectionAndSpeed(bool isLeft, float speed, float farRatio = -1)
    {
        m_Model.ResetMove(isLeft, speed, farRatio);
        // The view's facing and scale come from the model's new values, so they match the new
        // lane.
        m_View.SetScale(m_Model.IsLeft, m_Model.Scale);
    }

    public void Update(float deltaTime)
    {
        // A finished cat is frozen until the building removes it.
        if(CompleteFlag)
            return;

        // The model moves only while the view is not playing an animation.
        m_Model.Update(deltaTime, !m_View.isAnim);
        // Once set, CompleteFlag never clears.
        CompleteFlag |= m_Model.DestroyFlag;
        if (m_Model.IsReadyToDropAward)
        {
            DropAwardAuto();
        }

        UpdateIfGreatnessCat(deltaTime);

        m_View.transform.localPosition = m_Model.Pos;
        m_View.OnUpdate(deltaTime);
        m_BuildingItem.AddSortThisFrame(m_View.transform);
    }

    private void DropAwardAuto()
    {
        if (m_Model.HasDropAwardAuto)
            return;

        // Marked done before dropping, so the drop happens once per pass even though
        // IsReadyToDropAward stays true.
        m_Model.HasDropAwardAuto_Done();
        if (m_GreatnessCatData != null)
        {
            // Diamond and CivillzationPoint cats give nothing here, because their reward comes
            // from a click.
            switch (m_GreatnessCatData.peopleDataGenerate.m_ShowEffect)
            {
                case GreatCatEffectEnum.Diamond:
                case GreatCatEffectEnum.CivillzationPoint:
                    break;
                default:
                    DropFishOnCatPos();
                    break;
            }
        }
        else
        {
            DropFishOnCatPos();
        }
    }

    /// <summary>
    /// 原地掉落，不移动的,会停在一个矮一些的地方
    /// </summary>
    public List<DropFishController> DropFishOnFoot()
    {
        // Returns an empty list, not null, when this pass's drop already happened.
        if (m_Model.HasDropAwardAuto)
            return new List<DropFishController>();

        m_Model.HasDropAwardAuto_Done();

        Vector2 start = m_Model.GetNowSelfDropPosition();
        Vector2 end = start;
        // Keeps the cat's current x but lands at the low random y from GetFixedDropPosition, so
        // the fish fall straight down.
        end.y = m_Model.GetFixedDropPosition().y;
        return DropFishOnCatPos(end);
    }


    public List<DropFishController> DropFishOnCatPos(Vector2? endPos = null)
    {
        if (endPos == null)
            endPos = m_Model.GetFixedDropPosition();

        var result = new List<DropFishController>();
        // The count is rolled once per drop; for HighReward cats it is the base or base plus bonus.
        for (int i = 0, count = GetDropFishAmount(); i < count; i++)
        {
            // Each fish starts 150 units below the cat and lands 10 units right of the previous
            // one; with 3 fish and an end x of 100 they land at 100, 110 and 120.
            var dropFish = m_BuildingItem.DropItemsController.DropFish(m_Model.GetNowSelfDropPosition(), endPos.Value + Vector2.right * 10 * i);
            result.Add(dropFish);
        }

        return result;
    }

    private void UpdateIfGreatnessCat(float deltaTime)
    {
        if (m_GreatnessCatData == null)
            return;

        // The greatness data ticks only while request UI data exists and reports the Normal state.
        if (m_CatRequestUIData != null && m_CatRequestUIData.catState == CatStatusEnum.Normal)
        {
            m_GreatnessCatData.UpdateWhenNormalState(deltaTime);
        }
    }

    public void Dispose()
    {
        if (m_View)
        {
            GameObject.Destroy(m_View.gameObject);
        }

        if (m_GreatnessCatData != null)
        {
            // Clears the building link, rerolls the creation timer and resets the data. It then
            // unsubscribes, so the data no longer calls this disposed controller.
            m_GreatnessCatData.buildingItem = null;
            m_GreatnessCatData.ReRandomCreatTimer();
            m_GreatnessCatData.ResetParams();
            m_GreatnessCatData.onFollowerTimerReady -= OnFollowerTimerReady;
        }
    }


    public int GetDropFishAmount()
    {
        // The bonus check Random.Range(0, 100) > 50 passes for 51..99, which is 49 rolls in 100.
        // Example: a base of 2 and a bonus of 5 give 2 or 7 fish.
        var amount = m_Model.DropFishAmount;

        //高额度掉落机制
        if (m_GreatnessCatData != null
            && m_GreatnessCatData.peopleDataGenerate.m_ShowEffect == GreatCatEffectEnum.HighReward
            && Random.Range(0, 100) > 50)
        {
            amount += m_GreatnessCatData.peopleDataGenerate.m_ShowEffectEnumNumber;
        }

        return amount;
    }

    private void OnFollowerTimerReady()
    {
        // The follower is an ordinary cat on the same building; its own ResetMove places it at the
        // starting edge.
        var follower = m_BuildingItem.CatCtonroller.CreatCat();
        //随机远近，但比普通怪更远
        float followerFarRatio = Mathf.Min(1f, Random.Range(m_Model.FarRatio * 1.2f, m_Model.FarRatio * 1.3f));
        // Same direction at 95..98% of the leader's speed with its sign kept. ResetMove then
        // scales it again for the follower's greater depth, so the follower trails behind.
        follower.UpdateMoveDirectionAndSpeed(m_Model.IsLeft, m_Model.Speed * Random.Range(0.95f, 0.98f), followerFarRatio);
    }

    public void MoveForward(float xMapPercent)
    {
        // xMapPercent is a share of 1080 units: 0.1 moves the cat 108 units along its direction of
        // travel, which is -108 for cats entering from the right.
        float xWidth = 1080f * xMapPercent;

        if (!m_Model.IsLeft)
        {
            xWidth *= -1;
        }

        m_Model.SetPos(m_Model.Pos.x + xWidth);
    }


    private void GreatnessHidePop()
    {
        if (m_View)
        {
            // The true argument makes the search include inactive children.
            var showInfo = m_View.GetComponentInChildren<GreatCatShowInfo>(true);
            if (showInfo)
            {
                showInfo.HideView();
            }
        }
    }

    private void OnClickEffect()
    {
        if (m_GreatnessCatData == null)
            return;

        var effectType = m_GreatnessCatData.peopleDataGenerate.m_ShowEffect;
        if (effectType == GreatCatEffectEnum.AlwayClick)
        {
            // Each click asks the data whether it may trigger, and fish drop only when it allows.
            if (m_GreatnessCatData.TryAwalysClickTrigger())
            {
                m_BuildingItem.DropItemsController.DropFish(this);//掉落
            }
        }
        else if (effectType == GreatCatEffectEnum.Diamond)
        {
            // Diamond, CivillzationPoint and HighReward clicks pay once per pass; ResetMove clears
            // HasDropAwardByClickPop.
            if (!m_Model.HasDropAwardByClickPop)
            {
                m_Model.HasDropAwardByClickPop_Done();

                // The amount is the effect number from the cat's configuration.
                EffectAddManager.AddEffect(EffectEnum.GiveDiamond, m_GreatnessCatData.peopleDataGenerate.m_ShowEffectEnumNumber.ToString() , "greatnessCatDropDiamond");

                var showInfo = m_View.GetComponentInChildren<GreatCatShowInfo>(true);
                if (showInfo)
                {
                    showInfo.SetViewByStatus(GreatCatShowInfo.GreatCatShowInfoStatusEnum.Effect_Diamond_Checked);
                }
            }
        }
        else if (effectType == GreatCatEffectEnum.CivillzationPoint)
        {
          if (!m_Model.HasDropAwardByClickPop)
            {
                m_Model.HasDropAwardByClickPop_Done();
                EffectAddManager.AddEffect(EffectEnum.CivilizationPoint, m_GreatnessCatData.peopleDataGenerate.m_ShowEffectEnumNumber.ToString() , "greatnessCatDropCivillzation");
                
                var showInfo = m_View.GetComponentInChildren<GreatCatShowInfo>(true);
                if (showInfo)
                {
                    showInfo.SetViewByStatus(GreatCatShowInfo.GreatCatShowInfoStatusEnum.Effect_Civillzation_Checked);
                }
            }
        }
        else if (effectType == GreatCatEffectEnum.HighReward)
        {
            //高额度掉落鱼干
            if (!m_Model.HasDropAwardByClickPop)
            {
                m_Model.HasDropAwardByClickPop_Done();
                // Seven fish, dropped 0.1 s apart.
                MDropFishAsync(7, 0.1f);

                var showInfo = m_View.GetComponentInChildren<GreatCatShowInfo>(true);
                if (showInfo)
                {
                    showInfo.SetViewByStatus(GreatCatShowInfo.GreatCatShowInfoStatusEnum.Effect_HighReward_Checked);
                }
            }
        }
        else if (effectType == GreatCatEffectEnum.AdsReward)
        {
            //广告
            if (!m_GreatnessCatData.HasTriggerAdsWindow && !m_GreatnessCatData.IsOpenDialogue)
            {
                // Pauses the cat while the dialog is open; IsOpenDialogue and HasTriggerAdsWindow
                // block a second dialog.
                m_GreatnessCatData.IsOpenDialogue = true;
                // Saved so both dialog outcomes can restore the speed.
                float prevSpeed = m_Model.Speed;
                m_Model.SetSpeed(0);

                DialogWindow.OpenDialog(LanguageManager.GetContentByKey("UI/DialogWindow/AdsGreatnessAwardHint"),
                    () =>
                    {
                        ADManager.WatchAdsByTemplate(ADTagEnum.GreatnessCatAward, "AD_GreatnessAward ", () =>
                        {
                            m_GreatnessCatData.TriggerAds();
                        }, () =>
                        {
                            // Only logs; with a count of zero or less, the drop call below drops
                            // nothing.
                            if (m_GreatnessCatData.peopleDataGenerate.m_ShowEffectEnumNumber <= 0)
                            {
                                Debug.LogError($"[配置异常] key={m_GreatnessCatData.key} 的伟人喵 为{GreatCatEffectEnum.AdsReward.ToString()}类型,但其 ShowEffectEnumNumber={m_GreatnessCatData.peopleDataGenerate.m_ShowEffectEnumNumber} ,无法创建鱼干");
                            }
                            else
                            {
                                Debug.Log($"成功看完伟人喵广告");
                            }

                            MDropFishAsync(m_GreatnessCatData.peopleDataGenerate.m_ShowEffectEnumNumber, 0.1f);
                            GreatnessHidePop();
                            // Set after the fish, so the once-per-pass flag and its event follow
                            // the drop.
                            m_Model.HasDropAwardByClickPop_Done();
                        });
                        // Runs right after the ad call returns, without waiting for its callbacks,
                        // so the cat moves again at once.
                        m_GreatnessCatData.IsOpenDialogue = false;
                        m_Model.SetSpeed(prevSpeed);
                    },

                    () =>
                    {
                        // On the other dialog choice, the cat resumes after a 0.5 s delay.
                        Timer.DelayCallBack(0.5f, (args) =>
                        {
                            m_GreatnessCatData.IsOpenDialogue = false;
                            m_Model.SetSpeed(prevSpeed);
                        });
                    });
            }
        }
    }

    private void MDropFishAsync(int number, float timeDelay = 0.1f)
    {
        for (int index = 0; index < number; index++)
        {
            int fishIndex = index;
            // Fish i is scheduled i * 0.1 s later.
            Timer.DelayCallBack(fishIndex * 0.1f, (args) =>
            {
                var model = m_Model;
                var building = m_BuildingItem;

                // Each callback rereads the fields and skips the drop if the building has been
                // destroyed by then.
                if (model != null && building)
                {
                    var start = model.GetNowSelfDropPosition();
                    // Fish 0 gets no x offset; fish 3 may land up to 30 units to either side.
                    var randomPosOffset = Vector2.right * 10 * Random.Range(-fishIndex, fishIndex + 0f) + Vector2.down * Random.Range(0, fishIndex + 0f);
                    var end = start + randomPosOffset;
                    // The landing y is then set within the usual low range of -172..-146.
                    end.y = Random.Range(-172, -145);
                    if (building.DropItemsController != null)
                    {
                        building.DropItemsController.DropFish(start, end);
                    }
                }
            });
        }

    }


    [System.ObsoleteAttribute("使用统一模板 ADManager.WatchAdsByTemplate", true)]
    private void MWatchAdsByGreatnessCat(ADTagEnum seeAdsType, string gameAnalyseStr, ADTagEnum tag, System.Action onReady, System.Action onComplete)
    {

    }
}
