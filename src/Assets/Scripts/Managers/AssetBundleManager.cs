/*
 * Loads asset bundles from a per-platform folder under streaming assets, then serves assets and
 * scenes from the bundles it has loaded. Init must run first. It sets the folder path and reads
 * the manifest bundle, and every later bundle load builds its file path from that folder plus the
 * bundle enum name. Asynchronous bundle loads wait in a request table until Update sees them
 * finish and moves them into the loaded table. Synchronous loads go straight into the loaded
 * table. Asset and scene loads only succeed once the named bundle is in the loaded table.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class AssetBundleManager : MonoBehaviour
{
    public const string AssetBundlesFodlerName = "AssetBundles";

    /// <summary>
    /// Folder path ending in a slash, set by Init. Bundle file paths are this string plus the enum
    /// name, so it must be set before any bundle load.
    /// </summary>
    private string m_LoadingAssetPath;

    private AssetBundleManifest m_AssetBundleManifest = null;

    /// <summary>
    /// Bundles ready for asset and scene loads, keyed by bundle enum. A key here makes both
    /// bundle-load methods return early.
    /// </summary>
    private Dictionary<AssetBundleNames, LoadedAssetBundle> m_LoadedAssetBundles =
        new Dictionary<AssetBundleNames, LoadedAssetBundle>();

    /// <summary>
    /// Asynchronous bundle loads still in flight. Update moves each finished one into the loaded
    /// table, and IsLoadAseetBundle stays true while any remain.
    /// </summary>
    private Dictionary<AssetBundleNames, AssetBundleCreateRequest> m_AssetBundleRequests =
        new Dictionary<AssetBundleNames, AssetBundleCreateRequest>();

    private static AssetBundleManager m_Instance;

    /// <summary>
    /// Created on first access as a component on the GameManager object, so GameManager.Instance
    /// must already be assigned.
    /// </summary>
    public static AssetBundleManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = GameManager.Instance.gameObject.AddComponent<AssetBundleManager>();
            }
            return m_Instance;
        }
    }

    public bool IsLoadAseetBundle
    {
        get
        {
            return m_AssetBundleRequests.Count > 0;
        }
    }

    /// <summary>
    /// Gives both the subfolder name and the manifest bundle name for the running player. Players
    /// not listed, such as the editor, get null.
    /// </summary>
    public static string GetPlatformName()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                return "Android";

            case RuntimePlatform.IPhonePlayer:
                return "iOS";

            case RuntimePlatform.WebGLPlayer:
                return "WebGL";

            case RuntimePlatform.WindowsPlayer:
                return "Windows";

            case RuntimePlatform.OSXPlayer:
                return "OSX";

            default:
                return null;
        }
    }

    /// <summary>
    /// Requests that are still pending count as not loaded here.
    /// </summary>
    public bool GetLoadedAssetBundle(AssetBundleNames AssetBundleName, out LoadedAssetBundle LoadedAssetBundle)
    {
        LoadedAssetBundle = null;
        if ( ! m_LoadedAssetBundles.TryGetValue(AssetBundleName, out LoadedAssetBundle))
            return false;

        return true;
    }

    public void Init()
    {// 初始化目录

        // Example: on Android the path becomes streamingAssetsPath/AssetBundles/Android/, and the
        // manifest is read from the bundle file named Android inside it.
        m_LoadingAssetPath = System.IO.Path.Combine(Application.streamingAssetsPath, AssetBundlesFodlerName);
        // The trailing slash lets later code append a bundle name by plain string concatenation.
        m_LoadingAssetPath = System.IO.Path.Combine(m_LoadingAssetPath, GetPlatformName()) + "/";
        m_AssetBundleManifest = AssetBundle.LoadFromFile(m_LoadingAssetPath + GetPlatformName()).LoadAsset<AssetBundleManifest>("AssetBundleManifest");
    }

    /// <summary>
    /// 异步加载AssetBundle
    /// </summary>
    public AssetBundleCreateRequest LoadAssetBundleAsync(AssetBundleNames assetBundleName)
    {
        // Returns null for an already loaded bundle, so callers can't count on getting a request
        // object.
        if (m_LoadedAssetBundles.ContainsKey(assetBundleName))
        {
            return null;
        }

        AssetBundleCreateRequest Request;
        // A second call for a pending bundle returns the same request rather than opening the file
        // again. Opening it again would also make the Add below throw on the duplicate key.
        if (m_AssetBundleRequests.TryGetValue(assetBundleName, out Request))
        {
            return Request;
        }

        // The enum value's name is the file name. For example, AssetBundleNames.prefabs reads the
        // file prefabs from the platform folder.
        Request = AssetBundle.LoadFromFileAsync(m_LoadingAssetPath + assetBundleName);
        m_AssetBundleRequests.Add(assetBundleName, Request);
        return Request;

    }

    /// <summary>
    /// 同步加载AssetBundle
    /// </summary>
    public void LoadAssetBundle(AssetBundleNames assetBundleName)
    {
        if (m_LoadedAssetBundles.ContainsKey(assetBundleName))
        {
            return;
        }

        AssetBundleCreateRequest Request;
        // If an async load of this bundle is pending, nothing is loaded here. The bundle becomes
        // usable only after Update completes that request.
        if (m_AssetBundleRequests.TryGetValue(assetBundleName, out Request))
        {
            return;
        }

        // Blocks until the file is read, then registers the bundle at once without going through
        // the request table.
        AssetBundle LoadedAssetBundle = AssetBundle.LoadFromFile(m_LoadingAssetPath + assetBundleName);
        m_LoadedAssetBundles.Add(assetBundleName, new LoadedAssetBundle(LoadedAssetBundle));
    }

    void Update()
    {

        // Runs every frame. Finished keys are gathered first and removed after the loop, because a
        // Dictionary can't be changed while it is being enumerated.
        List<AssetBundleNames> Keys = new List<AssetBundleNames>();
        foreach (var item in m_AssetBundleRequests)
        {
            if (item.Value.isDone)
            {
                m_LoadedAssetBundles.Add(item.Key, new LoadedAssetBundle(item.Value.assetBundle));
                Keys.Add(item.Key);

            }
        }

        for (int i = 0; i < Keys.Count; ++i)
        {
            m_AssetBundleRequests.Remove(Keys[i]);
        }
    }

    /// <summary>
    /// 同步加载资源
    /// </summary>
    public T LoadAsset<T>(AssetBundleNames AssetBundleName, string AssetName) where T : UnityEngine.Object
    {
        LoadedAssetBundle LoadedAssetBundle;
        // The error below is logged only when the bundle isn't loaded. A loaded bundle that lacks
        // the asset returns whatever its LoadAsset gives, with no log.
        if (GetLoadedAssetBundle(AssetBundleName, out LoadedAssetBundle))
        {
            return LoadedAssetBundle.m_AssetBundle.LoadAsset<T>(AssetName);
        }
        Debug.LogError("There is no asset with name \"" + AssetName +
            "\" in loadedAssetBundle " + AssetBundleName.ToString());
        return null;
    }

    /// <summary>
    /// 异步加载资源
    /// </summary>
    public LoadAssetOperationBase LoadAssetAsync<T>(AssetBundleNames AssetBundleName, string AssetName, LoadFinishCallBack CallBack = null) where T : UnityEngine.Object
    {
        LoadAssetOperationBase Operation = null;
        LoadedAssetBundle LoadedAssetBundle;
        // Returns null without logging when the bundle isn't loaded. Otherwise the bundle's async
        // request and the callback are handed to LoadAssetOperation.
        if (GetLoadedAssetBundle(AssetBundleName, out LoadedAssetBundle))
        {
            Operation = new LoadAssetOperation(LoadedAssetBundle.m_AssetBundle.LoadAssetAsync<T>(AssetName), CallBack);
        }
        return Operation;
    }

    /// <summary>
    /// 同步加载场景
    /// </summary>
    public void LoadLevel(AssetBundleNames AssetBundleName, string LevelName, LoadSceneMode LoadMode = LoadSceneMode.Single)
    {
        // The table is only checked for the bundle's presence. The scene itself is loaded by name
        // through SceneManager, which can find it once its bundle is loaded.
        if (m_LoadedAssetBundles.ContainsKey(AssetBundleName))
        {
            SceneManager.LoadScene(LevelName, LoadMode);
        }
        else
            Debug.LogError("There is no AssetBundle with name \"" + AssetBundleName);
    }

    /// <summary>
    /// 异步加载场景
    /// </summary>
    public LoadOperationBase LoadLevelAsync(AssetBundleNames AssetBundleName, string LevelName, LoadSceneMode LoadMode = LoadSceneMode.Single, System.Action CallBack = null)
    {
        LoadOperationBase Operation = null;
        // Returns null and logs when the bundle is missing. Otherwise the scene load is left to
        // LoadLevelOperation.
        if (m_LoadedAssetBundles.ContainsKey(AssetBundleName))
        {
            Operation = new LoadLevelOperation(LevelName, LoadMode, CallBack);
        }
        else
            Debug.LogError("There is no AssetBundle with name \"" + AssetBundleName.ToString());
        return Operation;
    }
}
