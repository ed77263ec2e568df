/*
 * Base for serializable models whose GetHash string is what SignModel signs into signature.
 */
using System;
using System.Security.Cryptography;

[Serializable]
public abstract class SignedModel
{
    public string signature;

    public abstract string GetHash();
}
