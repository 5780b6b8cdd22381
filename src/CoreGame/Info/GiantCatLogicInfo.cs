/*
 * Stores the giant-cat progress data: cats that have appeared, unlocked cat people with their
 * skins, and open and completed requests. The setters replace whole dictionaries, and a dirty flag
 * marks changes until a caller clears it.
 */
using System.Collections.Generic;

    /// <summary>
    /// 伟人猫逻辑数据
    /// </summary>
    public class GiantCatLogicInfo
    {
        /// <summary>
        /// 已出现的伟人猫
        /// 伟人猫ID：出现概率
        /// </summary>
        Dictionary<string, int> apearedGreatCat = new Dictionary<string, int>();

        /// <summary>
        /// 已解锁的猫人
        /// 猫人ID：当前猫皮ID
        /// </summary>
        Dictionary<string, int> unlockedCatPeople = new Dictionary<string, int>();

        /// <summary>
        /// 当前请求数据
        /// </summary>
        Dictionary<string, GiantCatRequestData> currentRequestData = new Dictionary<string, GiantCatRequestData>();

        /// <summary>
        /// 完成的请求数据
        /// </summary>
        Dictionary<string, string> completeRequestData = new Dictionary<string, string>();

        public Dictionary<string, int> ApearedGreatCat { get => apearedGreatCat; set => apearedGreatCat = value; }
        public Dictionary<string, int> UnlockedCatPeople { get => unlockedCatPeople; set => unlockedCatPeople = value; }
        public Dictionary<string, GiantCatRequestData> CurrentRequestData { get => currentRequestData; set => currentRequestData = value; }
        public Dictionary<string, string> CompleteRequestData { get => completeRequestData; set => completeRequestData = value; }

        /// <summary>
        /// Only SetDirty and ResetRequestData raise this flag; edits made directly through the
        /// dictionary properties leave it unset.
        /// </summary>
        private bool isDirty;

        public bool IsDirty => isDirty;

        public void SetDirty() 
        {
            isDirty = true;
        }

        public void ClearDirty() 
        {
            isDirty = false;
        }

        /// <summary>
        /// Clears open and completed requests together and marks the data dirty, keeping
        /// appearances and unlocks.
        /// </summary>
        public void ResetRequestData() 
        {
            CurrentRequestData.Clear();
            CompleteRequestData.Clear();
            SetDirty();
        }
    }
