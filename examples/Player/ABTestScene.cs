// The ABTest scene as the Unity editor would lay it out, and the editor's build of its data (not
// here): bundles as zip archives (see stubs/UnityEngine/AssetBundle.cs) and their list, under
// persistentDataPath, named through HashUtil as the game names them.
using System.IO;
using System.IO.Compression;
using GameFramework;
using Shark;
using UnityEngine;

public static class ABTestScene
{
    /// <summary>A UIRoot with a prefab root and a UISprite under it, and an ABTest with its inspector fields set.</summary>
    public static ABTest Lay()
    {
        var root = new GameObject("UIRoot");
        root.AddComponent<UIRoot>();
        var prefabRoot = new GameObject("PrefabRoot");
        prefabRoot.transform.SetParent(root.transform);
        var sprite = new GameObject("Sprite").AddComponent<UISprite>();
        sprite.transform.SetParent(root.transform);
        var test = new GameObject("ABTest").AddComponent<ABTest>();
        test.mPrefabRoot = prefabRoot;
        test.mSprite = sprite;
        return test;
    }

    /// <summary>Writes the bundle of the asset at projPath with the given entries (asset path, text) and adds it to the list.</summary>
    public static void Bundle(string projPath, params (string path, string text)[] assets)
    {
        var dir = PathConfig.Instance.PersistenPath + PathConfig.Instance.ResFolderPath;
        Directory.CreateDirectory(dir);
        var name = HashUtil.Get(HashUtil.ConvertToABName(projPath.ToLower())) + ".ab";
        using (var zip = new ZipArchive(File.Create(dir + "/" + name), ZipArchiveMode.Create))
            foreach (var (path, text) in assets)
                using (var w = new StreamWriter(zip.CreateEntry(path).Open()))
                    w.Write(text);
        File.AppendAllText(dir + "/" + AssetBundleManager.ListFile, name + "\n");
    }

    public static void Prefab(string projPath, string components = "{}")
    {
        Bundle(projPath, (projPath + ".prefab", $"{{\"name\":\"{Path.GetFileName(projPath)}\",\"components\":{components}}}"));
    }

    public static void Tables(string sceneClass, string uiInfo, string subPanels, string atlas)
    {
        const string t = "Assets/BundleData/Tables/";
        Bundle(t + "Pack", (t + "Public/SceneClass.txt", sceneClass), (t + "Client/UIInfo.txt", uiInfo),
            (t + "Client/UISubPanelPath.txt", subPanels), (t + "Client/Atlas.txt", atlas));
    }

    /// <summary>The example: one UI prefab, one sub panel, one scene, one atlas with two sprites; each table has a row without a bundle too.</summary>
    public static void Make(string dataDir)
    {
        Application.persistentDataPath = dataDir;
        Prefab("Assets/BundleData/UI/LoginPanel");
        Prefab("Assets/BundleData/UI/Sub/ItemTip");
        Bundle("Assets/BundleData/Scenes/Town", ("Assets/BundleData/Scenes/Town.unity", ""));
        Prefab("Assets/BundleData/Atlas/Common", "{\"UIAtlas\":{\"spriteList\":[{\"name\":\"btn_ok\"},{\"name\":\"btn_close\"}]}}");
        Tables("Id\tName\tPath\tResName\n1\tTown\t/BundleData/Scenes\tTown\n2\tCastle\t/BundleData/Scenes\tCastle\n",
            "Id\tName\tPath\n1\tLogin\tLoginPanel\n2\tShop\tShopPanel\n",
            "Id\tPath\n1\tSub/ItemTip\n2\tSub/Missing\n",
            "Id\tName\tPath\n1\tCommon\tAtlas/Common\n2\tIcons\tAtlas/Icons\n");
    }
}
