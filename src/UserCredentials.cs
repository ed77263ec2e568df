using System;

/// <summary>
/// The token and the request-signing key the server gave at log-in. The key arrives in base64.
/// </summary>
[Serializable]
public class UserCredentials
{
    public string token;
    public string signingKey;

    public UserCredentials(string token, string signingKey)
    {
        this.token = token;
        this.signingKey = signingKey;
    }

    public string Token => token;

    public byte[] SigningKey => Convert.FromBase64String(signingKey);
}
