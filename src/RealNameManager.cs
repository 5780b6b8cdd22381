using FrameWork.SDKManager;

/// <summary>
/// Real-name (anti-addiction) checks: a player without a verified real name is sent to the
/// platform's verification.
/// </summary>
public class RealNameManager
{
    private static RealNameManager s_instance;

    public static RealNameManager GetInstance()
    {
        if (s_instance == null)
        {
            s_instance = new RealNameManager();
        }
        return s_instance;
    }

    public void StartRealNameAttestation()
    {
        SDKManager.StartRealNameAttestation();
    }
}
