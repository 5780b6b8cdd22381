/*
 * Holds a request key, its time, and a selected option starting at -1.
 */
using System;

    /// <summary>
    /// 伟人猫请求数据
    /// </summary>
    public class GiantCatRequestData
    {
        public string requestKey;

        public DateTime requestTime;

        public int selectOption = -1;
    }
