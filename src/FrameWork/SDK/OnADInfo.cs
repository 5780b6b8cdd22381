/*
 * Data given to ad callbacks: the ad type, its tag, and whether showing started, finished or
 * failed.
 */
using FrameWork.SDKManager;

public delegate void ADCallBack(OnADInfo info);

public enum ADType
{
    Reward,
}

public class OnADInfo
{
    public ADType adType;
    public string tag;
    public ADResult result;
}

namespace FrameWork.SDKManager
{
    public enum ADResult
    {
        Show_Start,
        Show_Finished,
        Show_Failed,
    }
}
