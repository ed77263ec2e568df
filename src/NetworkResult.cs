/*
 * Immutable outcome of a network call. FromWebRequest counts a request as successful exactly when
 * its error is null, and it stores that error text as the message, which is null on success, along
 * with the response code.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkResult
{
    private bool success;
    private string message;
    private long httpCode;

    public NetworkResult(bool success, string message, long httpCode)
    {
        this.success = success;
        this.message = message;
        this.httpCode = httpCode;
    }

    public bool Success { get { return success; } }

    public string Message { get { return message; } }

    public long HttpCode { get { return httpCode; } }

    public static NetworkResult FromWebRequest(UnityWebRequest webRequest)
    {
        return new NetworkResult(
            webRequest.error == null,
            webRequest.error,
            webRequest.responseCode
        );
    }
}
