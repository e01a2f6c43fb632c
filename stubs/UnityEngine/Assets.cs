// Stand-in for Unity's asset bundles: a bundle is a folder (the manifest a file).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class AssetBundleManifest : Object { }

    public class AssetBundle : Object
    {
        internal string m_Folder;
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        public static AssetBundle LoadFromFile(string path)
        {
            // A folder opens as a bundle and any existing file as the manifest, unlike Unity,
            // which reads archive files.
            if (Directory.Exists(path)) return new AssetBundle { m_Folder = path, m_Name = Path.GetFileName(path.TrimEnd('/')) };
            if (File.Exists(path))
            {
                AssetBundle manifest = new AssetBundle { m_Name = Path.GetFileName(path) };
                manifest.m_Loaded[typeof(AssetBundleManifest).FullName + "/AssetBundleManifest"] = new AssetBundleManifest { m_Name = "AssetBundleManifest" };
                return manifest;
            }
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) =>
            new AssetBundleCreateRequest { assetBundle = LoadFromFile(path), m_DoneFrame = Host.FrameCount + 1 };

        public T LoadAsset<T>(string name) where T : Object
        {
            string key = typeof(T).FullName + "/" + name;
            if (m_Loaded.TryGetValue(key, out Object o)) return (T)o;
            if (m_Folder == null) return null;
            // Other asset types always get a blank object, never null, unlike Unity, which returns
            // null for an asset absent from the bundle.
            if (typeof(T) == typeof(GameObject)) o = Prefabs.Build(m_Folder, name);
            else if (typeof(TextAsset).IsAssignableFrom(typeof(T)))
            {
                string file = new[] { name, name + ".json", name + ".txt" }.Select(n => Path.Combine(m_Folder, n)).FirstOrDefault(File.Exists);
                if (file != null) o = new TextAsset { m_Name = name, m_Text = File.ReadAllText(file) };
            }
            else o = Prefabs.BlankAsset(typeof(T), name);
            if (o == null) { Debug.LogWarning("No asset \"" + name + "\" of type " + typeof(T).Name + " in bundle " + m_Name); return null; }
            return (T)(m_Loaded[key] = o);
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object =>
            new AssetBundleRequest { asset = LoadAsset<T>(name), m_DoneFrame = Host.FrameCount + 1 };
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
