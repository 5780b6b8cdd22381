public static class SDKManagerNew
{
    /// <summary>
    /// A repackaged build (build property IsRePackage) shows every login channel.
    /// </summary>
    public static bool isRePackage
    {
        get { return FrameWork.SDKManager.SDKManager.GetProperties("IsRePackage", "false") == "true"; }
    }
}
