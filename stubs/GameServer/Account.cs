// Stand-in for the game's server: one player's state (other areas add theirs in their own part of this class).
using System.Collections.Generic;

/// <summary>
/// A player the server knows: the account and password it logs in with, its data as the client
/// reads it (userData, with its diamonds; friends and friend requests), the save files uploaded
/// (file name to the uploaded text) and their version, and its connection while online.
/// </summary>
public partial class Account
{
    public string name;
    public string password;
    public bool frozen;
    public UserData userData = new UserData();
    public PlayerFriendsData friends = new PlayerFriendsData();
    public Dictionary<string, string> saves = new Dictionary<string, string>();
    public int saveVersion;
    public Connection connection;

    /// <summary>
    /// Pushes msg to the player if it is online.
    /// </summary>
    public void Send(object msg)
    {
        if (connection != null)
        {
            connection.Send(msg);
        }
    }
}
