/// <summary>
/// Keeps EasyGuideManager's record of passed guides; Load may return null when nothing is saved.
/// </summary>
public interface GuideArchiveDataControllerInterface
{
    GuideArchiveData Load();

    void Save(GuideArchiveData data);
}
