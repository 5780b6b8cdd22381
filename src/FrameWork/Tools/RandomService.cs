/// <summary>
/// The game's random numbers; it draws from UnityEngine.Random so one seed drives every roll.
/// </summary>
public static class RandomService
{
    /// <summary>
    /// An int in [min, max).
    /// </summary>
    public static int Range(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }
}
