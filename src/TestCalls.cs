/*
 * Logging callbacks for test requests. The success handlers log the response or a fixed message,
 * and the failure handler logs the response string.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;

public class TestCalls : MonoBehaviour
{

    // ---------------------- RESPONSE HANDLERS -----------------------

    public void SuccessHandler<TResponse>(TResponse response)
    {
        Debug.Log(response);
    }
    public void SuccessHandler()
    {
        Debug.Log("succes");
    }
    public void FailureHandler(string response)
    {
        Debug.Log(response);
    }
}
