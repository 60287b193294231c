using System.Collections.Generic;
using UnityEngine;

namespace GameFramework
{
    /// <summary>
    /// One table of rows of T: tab-separated text whose first line names the columns, each the
    /// name of a field of T (other columns are skipped). Null text gives an empty table.
    /// </summary>
    public class DataInstance<T> where T : new()
    {
        public static DataInstance<T> Instance { get; } = new DataInstance<T>();

        public List<T> ListData { get; } = new List<T>();

        public void Load(string text)
        {
            ListData.Clear();
            if (text == null)
            {
                return;
            }
            string[] lines = text.Replace("\r", "").Split('\n');
            string[] columns = lines[0].Split('\t');
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Length == 0)
                {
                    continue;
                }
                T row = new T();
                string[] cells = lines[i].Split('\t');
                for (int j = 0; j < columns.Length && j < cells.Length; j++)
                {
                    typeof(T).GetField(columns[j])?.SetValue(row, cells[j]);
                }
                ListData.Add(row);
            }
        }
    }

    public class Tab_UIInfo
    {
        public string Name;
        public string Path;
    }

    public class Tab_UISubPanelPath
    {
        public string Path;
    }

    public class Tab_SceneClass
    {
        public string Name;
        public string Path;
        public string ResName;
    }

    public class Tab_Atlas
    {
        public string Name;
        public string Path;
    }

    /// <summary>Where the game keeps its files: bundles are under PersistenPath + ResFolderPath.</summary>
    public class PathConfig
    {
        public static PathConfig Instance { get; } = new PathConfig();

        public string PersistenPath => Application.persistentDataPath + "/";

        public string ResFolderPath => "AssetBundles";
    }

    /// <summary>A component the framework starts coroutines on.</summary>
    public class StartCoroutineManager : MonoBehaviour
    {
    }
}
