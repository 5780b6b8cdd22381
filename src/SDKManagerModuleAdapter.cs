/// <summary>
/// 单机，SDKManager模块适配器
/// </summary>
public class SDKManagerModuleAdapter : LibraryModuleBase
{
    public override void OnInit()
    {
        // Initialising this module only calls SDKManager.Init.
        FrameWork.SDKManager.SDKManager.Init();
    }
}
