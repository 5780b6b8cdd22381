/// <summary>
/// 会初始化并且不会被销毁的核心模块
/// </summary>
public abstract class CoreModuleBase : AppModuleBase
{

}
