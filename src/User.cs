/// <summary>
/// The logged-in account; userID names the player's save folder.
/// </summary>
public class User
{
    public string userID;
}
