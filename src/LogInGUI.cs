/*
 * Button handlers for the login screen. LogIn passes the current text of the email and password
 * inputs to the controller unchanged, and ResetPassword simply forwards the call.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogInGUI : MonoBehaviour
{
    [SerializeField]
    private LogInController logInController;

    [SerializeField]
    private InputField mailAddressInput;

    [SerializeField]
    private InputField passwordInput;

    public void LogIn()
    {
        string email = mailAddressInput.text;
        string password = passwordInput.text;
        logInController.LogIn(email, password);
    }

    public void ResetPassword()
    {
        logInController.ResetPassword();
    }
}
