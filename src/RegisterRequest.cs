/// <summary>
/// A new account: its user name, mail address and password.
/// </summary>
[System.Serializable]
public class RegisterRequest
{
    public string userName;
    public string email;
    public string password;
}
