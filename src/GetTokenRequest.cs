/// <summary>
/// Mail or user name and password sent to the token endpoint.
/// </summary>
[System.Serializable]
public class GetTokenRequest
{
    public string userName;
    public string password;
}
