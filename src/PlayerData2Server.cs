using System.Collections.Generic;

/// <summary>
/// The player's state for the server's lists (ranks, friends); numbers as scientific strings.
/// </summary>
public class PlayerData2Server
{
    public Era era;
    public string population;
    public string popuAddSpeed;
    public int migrantPlanetsNum;
    public List<string> greatestWonderData = new List<string>();
}
