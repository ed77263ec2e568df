/*
 * Computes an HMAC-SHA256 of the UTF-8 bytes of the model's GetHash string, using the current
 * user's signing key. It stores the Base64 result in signature.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public static class SignatureExtensions
{
    public static void SignModel(this SignedModel model)
    {
        var hmac = new HMACSHA256(DependenciesContainer.Instance.User.UserCredentials.SigningKey);
        var hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(model.GetHash()));
        model.signature = Convert.ToBase64String(hash);
    }
}
