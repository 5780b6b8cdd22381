/// <summary>
/// 业务模块
/// </summary>
public abstract class LogicModuleBase : AppModuleBase
{

}
