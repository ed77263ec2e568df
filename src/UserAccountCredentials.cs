/*
 * Serializable email and password pair that UserAccount embeds. The parameterless constructor
 * leaves both fields unset until the setters assign them.
 */
using UnityEngine;

[System.Serializable]
public class UserAccountCredentials
{
    [SerializeField]
    private string email;

    [SerializeField]
    private string password;

    public UserAccountCredentials() { }

    public UserAccountCredentials(string email, string password)
    {
        this.email = email;
        this.password = password;
    }

    public string Email { get { return email; } set { email = value; } }

    public string Password { get { return password; } set { password = value; } }
}
