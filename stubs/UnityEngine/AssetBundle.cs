// Stand-in for the Unity engine's AssetBundle, TextAsset and SceneManager. A bundle file is a zip
// archive, one entry an asset, named by its asset path: a text asset's entry is its text; a
// prefab's entry is JSON naming its components by type and their fields, e.g.
// {"name":"Atlas","components":{"UIAtlas":{"spriteList":[{"name":"a"}]}}}; a scene's entry
// "<path>/<SceneName>.unity" is blank (engine scenes are not written here).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using LitJson;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public sealed class AssetBundle : Object
    {
        internal static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        internal readonly Dictionary<string, string> entries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Null (and an error logged) if the file is missing, as in Unity.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            var bundle = new AssetBundle { name = Path.GetFileName(path) };
            using (var zip = new ZipArchive(File.OpenRead(path)))
                foreach (var e in zip.Entries)
                    using (var r = new StreamReader(e.Open()))
                        bundle.entries[e.FullName] = r.ReadToEnd();
            loaded.Add(bundle);
            return bundle;
        }

        /// <summary>The asset at the given asset path (any case), or null.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            if (!entries.TryGetValue(name, out var text)) return null;
            if (typeof(T) == typeof(TextAsset)) return (T)(Object)new TextAsset(text) { name = Path.GetFileNameWithoutExtension(name) };
            var json = JsonMapper.ToObject(text);
            var go = new GameObject((string)json["name"]);
            foreach (var type in json["components"].Keys)
            {
                var t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(type)).First(x => x != null);
                var c = (Component)JsonMapper.ToObject(json["components"][type].ToJson(), t);
                c.gameObject = go;
                go.components.Add(c); // an asset, not in the scene: no Awake until instantiated
            }
            return go as T;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(this);
            destroyed = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>As in Unity, a scene loads only from a loaded bundle that holds it; else null and an error.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!AssetBundle.loaded.Any(b => b.entries.Keys.Any(k => Path.GetFileName(k).Equals(sceneName + ".unity", StringComparison.OrdinalIgnoreCase))))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            return new AsyncOperation(() => Debug.Log("Scene activated: " + sceneName));
        }
    }
}
