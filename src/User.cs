/// <summary>
/// Plain record pairing a username with a uiid.
/// </summary>
public class User
{

    public string username;
    public string uiid;

    public User()
    {
    }

    public User(string username, string uiid)
    {
        this.username = username;
        this.uiid = uiid;
    }
}
