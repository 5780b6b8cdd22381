/*
 * Describes one pending guide request: the guide key, the entity objects keyed by guide object
 * key, and a weight that orders the unordered pool.
 */
using System.Collections.Generic;

/// <summary>
/// 等待执行引导数据
/// </summary>
public class GuideWaitRunningData
{
    /// <summary>
    /// 引导key
    /// </summary>
    public string key;

    /// <summary>
    /// 引导实体对象集合
    /// </summary>
    public Dictionary<string, GuideEntityObject> guideEntityObjects;

    /// <summary>
    /// 执行权重
    /// </summary>
    public int weight;

    /// <summary>
    /// Weight stays 0; this is the form used for the sequence queue.
    /// </summary>
    public GuideWaitRunningData(string key, Dictionary<string, GuideEntityObject> guideEntityObjects)
    {
        this.key = key;
        this.guideEntityObjects = guideEntityObjects;
    }

    /// <summary>
    /// Used for the unordered pool, where a higher weight is tried first.
    /// </summary>
    public GuideWaitRunningData(string key, Dictionary<string, GuideEntityObject> guideEntityObjects, int weight)
    {
        this.key = key;
        this.guideEntityObjects = guideEntityObjects;
        this.weight = weight;
    }
}
