/*
 * Fetches a URL on a coroutine, decodes the body from Base64 into UTF-8 JSON, and passes the
 * object parsed from it to an optional callback.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;

public class HttpRequestManager : MonoBehaviour
{
    private static HttpRequestManager m_Instance;

    public static HttpRequestManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = GameManager.Instance.gameObject.AddComponent<HttpRequestManager>();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// When FailedToDo is true, a failed request still calls back with a new T built by reflection.
    /// Otherwise a failure produces no callback.
    /// </summary>
    public void Request<T>(string url, Action<T> finishCallBack = null, bool FailedToDo = false)
    {
        StartCoroutine(RequestCoroutine<T>(url, finishCallBack, FailedToDo));
    }

    private IEnumerator RequestCoroutine<T>(string url, Action<T> finishCallBack, bool FailedToDo)
    {
        using WWW request = new WWW(url);
        yield return request;
        if (request.isDone && string.IsNullOrEmpty(request.error))
        {
            // The response text must be Base64, or FromBase64String throws inside the coroutine
            // and no callback runs.
            byte[] bytes = Convert.FromBase64String(request.text);
            string json = Encoding.UTF8.GetString(bytes);
            Debug.Log(string.Format("Receive:{0}", json));
            T result = JsonUtility.FromJson<T>(json);
            if (finishCallBack != null)
                finishCallBack(result);
        }
        else
        {
            if (FailedToDo == true)
            {
                Type t = typeof(T);
                // Creating T this way uses its parameterless constructor.
                T result = (T)t.Assembly.CreateInstance(t.FullName);
                if (finishCallBack != null)
                    finishCallBack(result);
            }
        }
    }
}
