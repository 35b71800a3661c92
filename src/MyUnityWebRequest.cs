using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class MyUnityWebRequest : MonoBehaviour
{
    public static MyUnityWebRequest Instance;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Runs the request in a coroutine and calls back with it when done, success or not.
    /// </summary>
    public void Get(string url, Action<UnityWebRequest> callback)
    {
        StartCoroutine(GetRequest(url, callback));
    }

    IEnumerator GetRequest(string url, Action<UnityWebRequest> callback)
    {
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            yield return request.SendWebRequest();
            callback(request);
        }
    }
}
