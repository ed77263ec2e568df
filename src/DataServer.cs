/*
 * Every overload only builds arguments for Send, choosing one of three parsers: JsonUtility for a
 * single object, FromJsonArray for a top-level array, or a parser that returns null when the
 * success handler takes no reply. Nothing is sent until the returned IEnumerator runs, usually
 * through StartCoroutine. The bearer token is read from DependenciesContainer.Instance when the
 * request is built, so the container must already be set.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Base of the components that talk to the backend. Every request is a coroutine over
/// UnityWebRequest: the URL is the endpoint plus the id as given, the bearer token goes in the
/// Authorization header, a signed model is signed before it is sent, a 2xx reply is parsed into the
/// reply type and every other outcome reaches the failure handler once.
/// </summary>
public abstract class DataServer : MonoBehaviour
{
    protected IEnumerator DoGetRequest<T>(string url, Action<T> successHandler, Action<string> failureHandler)
        => Send("GET", url, null, JsonUtility.FromJson<T>, successHandler, failureHandler);

    protected IEnumerator DoGetRequest<T>(string url, Action<T[]> successHandler, Action<string> failureHandler)
        => Send("GET", url, null, FromJsonArray<T>, successHandler, failureHandler);

    /// <summary>
    /// The id is joined with no separator: "api/arena/" plus "7" gives "api/arena/7", so the url
    /// must already end with any slash it needs.
    /// </summary>
    protected IEnumerator DoGetRequest<T>(string url, string id, Action<T> successHandler, Action<string> failureHandler)
        => DoGetRequest(url + id, successHandler, failureHandler);

    protected IEnumerator DoGetRequest<T>(string url, string id, Action<T[]> successHandler, Action<string> failureHandler)
        => DoGetRequest(url + id, successHandler, failureHandler);

    /// <summary>
    /// The reply body is ignored, but a failing status still reaches failureHandler.
    /// </summary>
    protected IEnumerator DoPostRequest(string url, string id, Action successHandler, Action<string> failureHandler)
        => Send<object>("POST", url + id, null, text => null, reply => successHandler(), failureHandler);

    protected IEnumerator DoPostRequest<T>(string url, string id, Action<T> successHandler, Action<string> failureHandler)
        => Send("POST", url + id, null, JsonUtility.FromJson<T>, successHandler, failureHandler);

    /// <summary>
    /// Send signs the model because the body is a SignedModel at runtime.
    /// </summary>
    protected IEnumerator DoPostRequest<T>(string url, SignedModel body, Action<T> successHandler, Action<string> failureHandler)
        => DoPostRequest<SignedModel, T>(url, body, successHandler, failureHandler);

    protected IEnumerator DoPostRequest<TRequest, T>(string url, TRequest body, Action<T> successHandler, Action<string> failureHandler)
        => Send("POST", url, body, JsonUtility.FromJson<T>, successHandler, failureHandler);

    /// <summary>
    /// Same as the id-only POST, but with a signed body; the reply text is discarded.
    /// </summary>
    protected IEnumerator DoPostRequestFinishMatch(string url, SignedModel body, Action successHandler, Action<string> failureHandler)
        => Send<object>("POST", url, body, text => null, reply => successHandler(), failureHandler);

    protected IEnumerator DoPutRequest<T>(string url, SignedModel body, Action<T> successHandler, Action<string> failureHandler)
        => Send("PUT", url, body, JsonUtility.FromJson<T>, successHandler, failureHandler);

    protected IEnumerator DoDeleteRequest(string url, string id, Action successHandler, Action<string> failureHandler)
        => Send<object>("DELETE", url + id, null, text => null, reply => successHandler(), failureHandler);

    private IEnumerator Send<T>(string method, string url, object body, Func<string, T> parse, Action<T> successHandler, Action<string> failureHandler)
    {
        // Signing changes the model, so it must happen before ToJson, or the signature would be
        // missing from the sent JSON.
        if (body is SignedModel signedModel)
        {
            signedModel.SignModel();
        }

        // The using block disposes the request on every exit, including both yield breaks.
        using (var request = new UnityWebRequest(url, method))
        {
            // GET and DELETE calls pass no body, so they get no upload handler.
            if (body != null)
            {
                request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(JsonUtility.ToJson(body)));
            }
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");
            // The token is sent exactly as stored, and an empty token sends no Authorization
            // header.
            string bearerToken = DependenciesContainer.Instance.ServerAPI.BearerToken;
            if (!string.IsNullOrEmpty(bearerToken))
            {
                request.SetRequestHeader("Authorization", bearerToken);
            }

            yield return request.SendWebRequest();

            // The server's reply text is added to the message, so its error detail reaches the
            // handler.
            NetworkResult result = NetworkResult.FromWebRequest(request);
            if (!result.Success)
            {
                failureHandler(result.Message + " " + request.downloadHandler.text);
                yield break;
            }

            T reply;
            try
            {
                // A malformed reply becomes a failure and not an exception in the coroutine.
                reply = parse(request.downloadHandler.text);
            }
            catch (Exception e)
            {
                failureHandler(e.Message);
                yield break;
            }
            // successHandler runs outside the try, so its own exceptions are not reported as parse
            // failures.
            successHandler(reply);
        }
    }

    /// <summary>
    /// JsonUtility reads no top-level array, so the reply is wrapped in an object first.
    /// </summary>
    private static T[] FromJsonArray<T>(string json)
    {
        // "[{..},{..}]" becomes {"items":[{..},{..}]}, and "[]" gives an empty array.
        return JsonUtility.FromJson<ArrayWrapper<T>>("{\"items\":" + json + "}").items;
    }

    /// <summary>
    /// JsonUtility reads only serializable types, and the items field must match the key in
    /// FromJsonArray.
    /// </summary>
    [Serializable]
    private class ArrayWrapper<T>
    {
        public T[] items;
    }
}
