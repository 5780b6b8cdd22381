/*
 * Holds the state of one cat built from one config entry: when it next appears and the timers for
 * its show effect. A follower-type cat raises onFollowerTimerReady once per follower at fixed
 * intervals, and an always-click type limits its clicks through TryAwalysClickTrigger. The owner
 * calls UpdateWhenNormalState each frame and ResetParams to start a new appearance.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

    public class GreatnessCat
    {

    
        public string key;
        /// <summary>
        /// 多久后搜索新位置
        /// </summary>
        public float creatTimer;

        public BuildingItem buildingItem;
        public PeopleDataGenerate peopleDataGenerate;

        /// <summary>
        /// 是否触发过广告窗口
        /// </summary>
        public bool HasTriggerAdsWindow { get; private set; }

        /// <summary>
        /// 当前伟人猫是否已经打开对话框
        /// </summary>
        public bool IsOpenDialogue {  get; set;}

        /// <summary>
        /// 召唤跟随伟人猫计时器
        /// </summary>
        private float createFollowerTimer;

        /// <summary>
        /// 跟随伟人猫的数量
        /// </summary>
        private int followerCount;

        /// <summary>
        /// 召唤跟随者的时间间隔
        /// </summary>
        private float createFollowerTimerSpace = 1.2f;

        /// <summary>
        /// 被召唤的跟随的伟人猫触发【完成计时器】的回调
        /// </summary>
        public Action onFollowerTimerReady;

        /// <summary>
        /// 总是点击型计时器
        /// </summary>
        public float m_ClickTimer = 0;

        /// <summary>
        /// 总是点击型点击间隔
        /// </summary>
        public float m_ClickTimerSpace = 0.2f;

        public GreatnessCat(string key)
        {
            this.key = key;
            peopleDataGenerate = DataGenerateManager<PeopleDataGenerate>.GetData(key);
            buildingItem = null;
            ReRandomCreatTimer();
            ResetParams();
        }
        /// <summary>
        /// 重新搜索下一个猫出现的时间
        /// </summary>
        public void ReRandomCreatTimer()
        {
            // Picks a random delay between the config's minimum and maximum, and a result of zero
            // or below is forced to 1.
            creatTimer = UnityEngine.Random.Range(peopleDataGenerate.m_MinProbability, peopleDataGenerate.m_MaxProbability);
            if (creatTimer <= 0)
            {
                creatTimer = 1;
            }
        }

        /// <summary>
        /// 重置数据
        /// </summary>
        public void ResetParams()
        {
            if (peopleDataGenerate.m_ShowEffect == GreatCatEffectEnum.Follower)
            {
                // The timer starts above the 1.2 s interval, so the first follower fires on the
                // first update and the rest follow every 1.2 s. A count of 0 is logged as a config
                // error, and then no followers fire.
                this.followerCount = peopleDataGenerate.m_ShowEffectEnumNumber;
                this.createFollowerTimer = 1.8f;
                if (this.followerCount == 0 )
                {
                    UnityEngine.Debug.LogError(string.Format("[配置异常，请检查] 伟人猫key={0} type={1},但是 m_ShowEffectEnumNumber={2}", key, GreatCatEffectEnum.Follower, peopleDataGenerate.m_ShowEffectEnumNumber));
                }
                else
                {
                    UnityEngine.Debug.Log(string.Format("创建跟随类伟人猫，跟随者数量={0}", followerCount));
                }
                
            }
            else
            {
                this.createFollowerTimer = 0;
                this.followerCount = 0;
            }

            // A new appearance clears the ad and dialogue flags.
            HasTriggerAdsWindow = false;
            IsOpenDialogue = false;
        }

        public void UpdateWhenNormalState(float deltaTime)
        {
            if (peopleDataGenerate.m_ShowEffect == GreatCatEffectEnum.Follower)
            {
                UpdateCreateFollowerTimer(deltaTime);
            }
            if (peopleDataGenerate.m_ShowEffect == GreatCatEffectEnum.AlwayClick)
            {
                UpdateClickTimer(deltaTime);
            }
        }

        /// <summary>
        /// 更新点击计时器
        /// </summary>
        /// <param name="deltaTime"></param>
        private void UpdateClickTimer(float deltaTime)
        {
            // Counts down and stops at 0.
            this.m_ClickTimer = Math.Max(0,m_ClickTimer - deltaTime);
        }

        private void UpdateCreateFollowerTimer(float deltaTime)
        {
            if (followerCount > 0)
            {
                // Reads Unity's frame time directly instead of the deltaTime argument.
                createFollowerTimer += Time.deltaTime;
                if (createFollowerTimer > createFollowerTimerSpace)
                {
                    followerCount -= 1;
                    createFollowerTimer = 0;
                    onFollowerTimerReady?.Invoke();
                }
            }
        }

        /// <summary>
        /// Succeeds at most once per m_ClickTimerSpace seconds, 0.2 s by default, and restarts the
        /// countdown on success.
        /// </summary>
        public bool TryAwalysClickTrigger()
        {
            if (this.m_ClickTimer <= 0)
            {
                m_ClickTimer = m_ClickTimerSpace;
                return true;
            }

            return false;
        }

        public void TriggerAds()
        {
            HasTriggerAdsWindow = true;
        }
    }
