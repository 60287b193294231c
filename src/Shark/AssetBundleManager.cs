using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Shark
{
    /// <summary>
    /// Loads asset bundles from BundleCacheDir, which holds the bundles and their list (ListFile,
    /// one bundle file name a line). Load tasks run on a later frame.
    /// </summary>
    public class AssetBundleManager : MonoBehaviour
    {
        public const string ListFile = "bundles.txt";

        public AssetBundlePathResolver pathResolver = new AssetBundlePathResolver();

        public bool IsABMod;

        public AssetBundleDataReader depInfoReader;

        /// <summary>Reads the bundle list; calls back only if it is there.</summary>
        public void Init(Action callback)
        {
            string path = pathResolver.BundleCacheDir + "/" + ListFile;
            if (!File.Exists(path))
            {
                Debug.LogWarning("AssetBundleManager: no bundle list " + path);
                return;
            }
            depInfoReader = new AssetBundleDataReader(File.ReadAllLines(path));
            callback();
        }

        public void AddLoadTask(LoadTask task)
        {
            StartCoroutine(RunTask(task));
        }

        private IEnumerator RunTask(LoadTask task)
        {
            yield return null;
            task.Execute(this);
        }
    }

    public class AssetBundlePathResolver
    {
        public string BundleCacheDir;
    }

    public class AssetBundleData
    {
        public string bundleName;
    }

    public class AssetBundleDataReader
    {
        private Dictionary<string, AssetBundleData> infos = new Dictionary<string, AssetBundleData>();

        public AssetBundleDataReader(string[] bundleNames)
        {
            foreach (string name in bundleNames)
            {
                infos[name] = new AssetBundleData { bundleName = name };
            }
        }

        /// <summary>Null for a bundle that is not in the list.</summary>
        public AssetBundleData GetAssetBundleInfo(string name)
        {
            infos.TryGetValue(name, out AssetBundleData info);
            return info;
        }
    }

    /// <summary>Holds one loaded bundle until Release unloads it.</summary>
    public class ABLoader
    {
        public AssetBundle bundle;

        public ABLoader(AssetBundleManager manager, string bundleName)
        {
            AssetBundleData info = manager.depInfoReader.GetAssetBundleInfo(bundleName);
            if (info == null)
            {
                Debug.LogError("ABLoader: unknown bundle " + bundleName);
                return;
            }
            bundle = AssetBundle.LoadFromFile(manager.pathResolver.BundleCacheDir + "/" + info.bundleName);
        }

        public void Release()
        {
            if (null != bundle)
            {
                bundle.Unload(true);
            }
            bundle = null;
        }
    }

    public abstract class LoadTask
    {
        public ABLoader ABLoader;

        protected string path;

        protected LoadTask(string path)
        {
            this.path = path;
        }

        public abstract void Execute(AssetBundleManager manager);

        /// <summary>Loads the bundle of the asset at projPath, named as ABTest names it.</summary>
        protected bool LoadBundle(AssetBundleManager manager, string projPath)
        {
            ABLoader = new ABLoader(manager, HashUtil.Get(HashUtil.ConvertToABName(projPath.ToLower())) + ".ab");
            return null != ABLoader.bundle;
        }
    }

    /// <summary>Loads the tables bundle (path under Assets/BundleData), hands it to _actExecute, then unloads it.</summary>
    public class TablesLoadTask : LoadTask
    {
        public static Action<TablesLoadTask> _actExecute;

        public TablesLoadTask(string path) : base(path) { }

        public override void Execute(AssetBundleManager manager)
        {
            if (LoadBundle(manager, "Assets/BundleData/" + path))
            {
                _actExecute?.Invoke(this);
                ABLoader.Release();
            }
        }

        /// <summary>The text of a table under Assets/BundleData/Tables, or null.</summary>
        public string ReadTxtTable(string tablePath)
        {
            return ABLoader.bundle.LoadAsset<TextAsset>("Assets/BundleData/Tables/" + tablePath)?.text;
        }
    }

    /// <summary>Makes an instance of the prefab at path (under Assets/BundleData) under parent.</summary>
    public class PrefabLoadTask : LoadTask
    {
        private Action<GameObject, object, object, object> callback;

        private GameObject parent;

        public PrefabLoadTask(string path, Action<GameObject, object, object, object> callback, GameObject parent) : base(path)
        {
            this.callback = callback;
            this.parent = parent;
        }

        public override void Execute(AssetBundleManager manager)
        {
            string projPath = "Assets/BundleData/" + path;
            if (LoadBundle(manager, projPath))
            {
                GameObject instGo = UnityEngine.Object.Instantiate(ABLoader.bundle.LoadAsset<GameObject>(projPath + ".prefab"));
                instGo.transform.SetParent(parent?.transform);
                callback(instGo, null, null, null);
            }
        }
    }

    /// <summary>Loads the bundle of the scene at path ("/Folder/Scene", under Assets) and calls back with the scene's name.</summary>
    public class SceneLoadTask : LoadTask
    {
        private Action<string> callback;

        private string sceneName;

        public SceneLoadTask(string path, Action<string> callback, string sceneName) : base(path)
        {
            this.callback = callback;
            this.sceneName = sceneName;
        }

        public override void Execute(AssetBundleManager manager)
        {
            if (LoadBundle(manager, "Assets" + path))
            {
                callback(sceneName);
            }
        }
    }
}
