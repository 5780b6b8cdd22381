/// <summary>
/// 功能模块
/// </summary>
public abstract class LibraryModuleBase : AppModuleBase
{

}
