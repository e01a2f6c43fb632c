/*
 * Wraps an AssetBundleRequest or a scene load in an object whose constructor starts a coroutine on
 * CoroutineManager.Instance. When the work is done, the coroutine sets IsDone and then runs the
 * optional callback, so callers may either poll IsDone or pass a callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 资源加载完成回调
/// </summary>
public delegate void LoadFinishCallBack();

/// <summary>
/// 已加载的 AssetBundle
/// </summary>
public class LoadedAssetBundle
{
    public AssetBundle m_AssetBundle;

    public LoadedAssetBundle(AssetBundle AssetBundle)
    {
        m_AssetBundle = AssetBundle;
    }
}

/// <summary>
/// 异步加载操作：由 CoroutineManager 逐帧等待，完成后回调
/// </summary>
public abstract class LoadOperationBase
{
    public bool IsDone { get; protected set; }
}

public abstract class LoadAssetOperationBase : LoadOperationBase
{
}

/// <summary>
/// 异步加载资源
/// </summary>
public class LoadAssetOperation : LoadAssetOperationBase
{
    private AssetBundleRequest m_Request;

    public LoadAssetOperation(AssetBundleRequest Request, LoadFinishCallBack CallBack)
    {
        m_Request = Request;
        CoroutineManager.Instance.StartCoroutine(WaitLoad(CallBack));
    }

    IEnumerator WaitLoad(LoadFinishCallBack CallBack)
    {
        // Checked once per frame; the loaded asset stays in m_Request and is not handed to the
        // callback.
        while (!m_Request.isDone)
        {
            yield return null;
        }
        IsDone = true;
        if (CallBack != null) CallBack();
    }
}

/// <summary>
/// 异步加载场景（下一帧加载）
/// </summary>
public class LoadLevelOperation : LoadOperationBase
{
    public LoadLevelOperation(string LevelName, LoadSceneMode LoadMode, System.Action CallBack)
    {
        CoroutineManager.Instance.StartCoroutine(WaitLoad(LevelName, LoadMode, CallBack));
    }

    IEnumerator WaitLoad(string LevelName, LoadSceneMode LoadMode, System.Action CallBack)
    {
        // Unity completes LoadScene in the following frame, so IsDone and the callback come before
        // the new scene is in place.
        yield return null;
        SceneManager.LoadScene(LevelName, LoadMode);
        IsDone = true;
        if (CallBack != null) CallBack();
    }
}
