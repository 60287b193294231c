/*
 * Drives an on-screen test harness for loading game assets from asset bundles, or from project
 * files in the editor, and for measuring how long each load takes. Start sets up the shared
 * AssetBundleManager and loads four data tables, straight from disk in the editor or from a bundle
 * otherwise. Refresh keeps only the table entries whose asset exists and pages them into a 10×2
 * button grid drawn by OnGUI. Choosing an entry sets mResPath, and Load queues a prefab or scene
 * task that places the result and logs the elapsed time. Auto mode loads every listed entry in
 * turn, recording time and memory for each, and then writes a sorted report file.
 */
using GameFramework;
using Shark;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class ABTest : MonoBehaviour
{
	/// <summary>
	/// Picks which table is listed and how entries are loaded; TEXTURE has no branch in this class,
	/// so choosing it lists nothing.
	/// </summary>
	public enum ASSET_TYPE
	{
		UI,
		SubUI,
		SCENE,
		ATLAS,
		TEXTURE
	}

	/// <summary>
	/// One row of the auto-load report: the resource path, the stopwatch ticks the load took, and
	/// the allocated memory before and after it.
	/// </summary>
	public class LoadDebugInfo
	{
		public string mResPath;

		/// <summary>
		/// Raw Stopwatch ticks, which TryWriteLogToFile also divides by 10,000,000.
		/// </summary>
		public long mUseTime;

		public float memorySize;

		/// <summary>
		/// Allocated bytes when the record was created.
		/// </summary>
		public long mem1;

		/// <summary>
		/// Allocated bytes when the load finished.
		/// </summary>
		public long mem2;

		/// <summary>
		/// Completes a record started by AddDebugInfo, which sets mem1 before the load begins. Call
		/// it only once the load has finished, so that mem2 covers the load itself.
		/// </summary>
		public void EndDebugInfo(long useTime)
		{
			mUseTime = useTime;
			mem2 = Profiler.GetTotalAllocatedMemoryLong();
			// Converts the change in allocated bytes since AddDebugInfo to MB (1,048,576 bytes
			// each). For example, 3,145,728 bytes gives 3.0. The result is negative if memory was
			// freed during the load.
			memorySize = (mem2 - mem1) * 1f / 1048576f;
		}
	}

	/// <summary>
	/// Every entry of the current type whose asset was found; auto mode walks this list in order.
	/// </summary>
	private List<object> dataLst = new List<object>();

	/// <summary>
	/// Only the entries of the page being shown; OnGUI reads grid buttons from here.
	/// </summary>
	private List<object> tmpLst = new List<object>();

	private string mResPath = "";

	private ASSET_TYPE CurAssetType;

	/// <summary>
	/// The grid is NUM_OF_ROW × NUM_OF_COL, so each page holds 20 entries.
	/// </summary>
	private int NUM_OF_ROW = 10;

	private int NUM_OF_COL = 2;

	private int curPage = 1;

	private int numOfPage = 1;

	private AssetBundleManager ABManager;

	private bool IsABInit;

	private int nFrameCount;

	private float m_fDeltaTime;

	private string tipStr;

	private StringBuilder builder;

	public GameObject mPrefabRoot;

	public UISprite mSprite;

	private GameObject curInstGo;

	/// <summary>
	/// When set, the Load button walks the whole list instead of loading the selection.
	/// </summary>
	private bool IsAuto;

	private string logString = "";

	private GUIStyle btnStyle;

	/// <summary>
	/// Created and cleared only when an auto run starts at index 0, so AddDebugInfo must not run
	/// before that.
	/// </summary>
	private List<LoadDebugInfo> loadDebugLst;

	/// <summary>
	/// Index in dataLst of the next entry an auto run will load, also shown as progress in the
	/// header.
	/// </summary>
	private int iIndex;

	/// <summary>
	/// One stopwatch shared by every load; each load restarts it, so the times logged by callbacks
	/// assume one load at a time.
	/// </summary>
	private Stopwatch dogWatch = new Stopwatch();

	private object CurSelectDataObj;

	/// <summary>
	/// The latest scene task, kept so its bundle loader can be released before the next load and on
	/// destroy.
	/// </summary>
	private SceneLoadTask m_SceneLoadTask;

	/// <summary>
	/// The latest prefab task (UI, SubUI or atlas), kept for the same release purpose.
	/// </summary>
	private PrefabLoadTask vPrefabTask;

	private int GetNumPerPage()
	{
		return NUM_OF_ROW * NUM_OF_COL;
	}

	/// <summary>
	/// Fills tmpLst with page nPage (counting from 1) and recomputes numOfPage. With 45 entries:
	/// numOfPage = ceil(45/20) = 3; page 3 gives first 40 and last 59, clamped to 44, so 5 items.
	/// With no entries numOfPage is 0, last is -1 and the loop adds nothing.
	/// </summary>
	private void Refresh(int nPage, ref List<object> srcLst)
	{
		numOfPage = Mathf.CeilToInt(srcLst.Count * 1f / GetNumPerPage());
		tmpLst.Clear();
		int first = GetNumPerPage() * (nPage - 1);
		int last = first + GetNumPerPage() - 1;
		if (last > dataLst.Count - 1)
		{
			last = dataLst.Count - 1;
		}
		for (int i = first; i <= last; i++)
		{
			tmpLst.Add(srcLst[i]);
		}
	}

	/// <summary>
	/// Builds the red header text about once a second: frames counted divided by the seconds that
	/// passed, the current type, and allocated/reserved memory in MB. For example, 58 frames over
	/// 1.02 s shows 56.
	/// </summary>
	private void Update()
	{
		nFrameCount++;
		m_fDeltaTime += Time.deltaTime;
		if (m_fDeltaTime >= 1f)
		{
			if (builder == null)
			{
				builder = new StringBuilder();
			}
			int oneMB = 1048576;
			builder.Append("<color=red>");
			builder.Append($"{(int)(nFrameCount * 1f / m_fDeltaTime)}");
			builder.Append($"-type:{CurAssetType}");
			builder.Append($"-mem:{Profiler.GetTotalAllocatedMemoryLong() * 1f / oneMB}M/{Profiler.GetTotalReservedMemoryLong() * 1f / oneMB}M");
			builder.Append("</color>");
			tipStr = builder.ToString();
			nFrameCount = 0;
			m_fDeltaTime = 0f;
			builder.Clear();
		}
	}

	/// <summary>
	/// Keeps the harness alive when LoadSceneFromBundle replaces the scene.
	/// </summary>
	private void Awake()
	{
		DontDestroyOnLoad(this);
	}

	public bool IsInGame()
	{
		return null != mPrefabRoot;
	}

	/// <summary>
	/// Sets the manager up once and shares it through GfxLogicBrige; if another owner already set
	/// one, it is reused and the table loading and Init below are skipped.
	/// </summary>
	private void Start()
	{
		gameObject.AddComponent<StartCoroutineManager>();
		// The second argument is a GameObject; Unity's implicit Object-to-bool conversion makes
		// this true when the first UIRoot's object exists.
		SetActive(mPrefabRoot, UIRoot.list[0].gameObject);
		ABManager = GfxLogicBrige.Instance.ABManager;
		if (null != ABManager)
		{
			return;
		}
		ABManager = gameObject.GetComponent<AssetBundleManager>();
		if (null == ABManager)
		{
			ABManager = gameObject.AddComponent<AssetBundleManager>();
		}
		GfxLogicBrige.Instance.ABManager = ABManager;
		if (EnvUtils.IsUnity_Editor())
		{
			ABManager.IsABMod = EnvUtils.IsEDITOR_ABMOD();
		}
		ABManager.pathResolver.BundleCacheDir = PathConfig.Instance.PersistenPath + PathConfig.Instance.ResFolderPath;
		// In the editor without bundle mode there is no bundle to read tables from, so they are
		// read straight from the project folder; OnABInitFinish covers the other case.
		if (EnvUtils.IsUnity_Editor() && !EnvUtils.IsEDITOR_ABMOD())
		{
			string text = ReadTxtTable("Public/SceneClass.txt");
			DataInstance<Tab_SceneClass>.Instance.Load(text);
			text = ReadTxtTable("Client/UIInfo.txt");
			DataInstance<Tab_UIInfo>.Instance.Load(text);
			text = ReadTxtTable("Client/UISubPanelPath.txt");
			DataInstance<Tab_UISubPanelPath>.Instance.Load(text);
			text = ReadTxtTable("Client/Atlas.txt");
			DataInstance<Tab_Atlas>.Instance.Load(text);
		}
		if (null != ABManager)
		{
			ABManager.Init(OnABInitFinish);
		}
	}

	/// <summary>
	/// Marks the manager ready, which lets OnGUI draw the full panel; in bundle mode or a build, it
	/// loads tables from the packed table bundle instead of from disk.
	/// </summary>
	private void OnABInitFinish()
	{
		IsABInit = true;
		if (EnvUtils.IsEDITOR_ABMOD() || !EnvUtils.IsUnity_Editor())
		{
			// The handler is set on the static field before the task is queued so it is in place
			// when the task runs.
			TablesLoadTask._actExecute = OnLoadTable;
			ABManager.AddLoadTask(new TablesLoadTask("Tables/Pack"));
		}
	}

	/// <summary>
	/// Returns null when the file is absent, and that null is passed straight to the table's Load.
	/// </summary>
	private string ReadTxtTable(string strPath)
	{
		string path = Application.dataPath + "/BundleData/Tables/" + strPath;
		string text = null;
		if (File.Exists(path))
		{
			StreamReader streamReader = File.OpenText(path);
			text = streamReader.ReadToEnd();
			streamReader.Close();
		}
		return text;
	}

	/// <summary>
	/// Callback from the table bundle task; it loads the same four tables as Start, in the same
	/// order.
	/// </summary>
	private void OnLoadTable(TablesLoadTask task)
	{
		string text = task.ReadTxtTable("Public/SceneClass.txt");
		DataInstance<Tab_SceneClass>.Instance.Load(text);
		text = task.ReadTxtTable("Client/UIInfo.txt");
		DataInstance<Tab_UIInfo>.Instance.Load(text);
		text = task.ReadTxtTable("Client/UISubPanelPath.txt");
		DataInstance<Tab_UISubPanelPath>.Instance.Load(text);
		text = task.ReadTxtTable("Client/Atlas.txt");
		DataInstance<Tab_Atlas>.Instance.Load(text);
	}

	private void OnGUI()
	{
		// GUIStyle is a reference type, so these settings change the skin's own button style, and
		// every button drawn with it follows them.
		if (btnStyle == null)
		{
			btnStyle = GUI.skin.button;
			btnStyle.fontSize = 24;
			btnStyle.alignment = TextAnchor.MiddleRight;
		}
		// When assets come from bundles, nothing can be listed before the manager has initialised,
		// so only an ABInit button is drawn until OnABInitFinish runs.
		if (!EnvUtils.IsUnity_Editor() || EnvUtils.IsEDITOR_ABMOD())
		{
			if (!IsABInit)
			{
				if (null == gameObject.GetComponent<AssetBundleManager>())
				{
					ABManager = gameObject.AddComponent<AssetBundleManager>();
				}
				ABManager.pathResolver.BundleCacheDir = PathConfig.Instance.PersistenPath + PathConfig.Instance.ResFolderPath;
				if (null != ABManager && GUILayout.Button("ABInit"))
				{
					ABManager.Init(OnABInitFinish);
				}
				return;
			}
		}
		// An empty list means the current type has not been scanned yet, or no entries matched (the
		// tables may not have loaded yet), so it rescans, and the type buttons are drawn either way.
		if (dataLst.Count <= 0)
		{
			Refresh(CurAssetType);
		}
		// The right 30% of the screen shows the load log and the left 70% holds the controls and
		// grid.
		float mainWidth = Screen.width * 0.7f;
		float height = Screen.height;
		float logWidth = Screen.width * 0.3f;
		GUILayout.BeginArea(new Rect(mainWidth, 0f, logWidth, height));
		GUILayout.TextArea(logString, GUILayout.ExpandHeight(expand: true), GUILayout.ExpandWidth(expand: true));
		GUILayout.EndArea();
		GUILayout.BeginArea(new Rect(0f, 0f, mainWidth, height));
		GUILayout.BeginHorizontal();
		GUILayout.Label(tipStr);
		GUILayout.Label($"{iIndex}/{dataLst.Count}");
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("UI"))
		{
			OnAssetTypeBtnClicked(ASSET_TYPE.UI);
		}
		if (GUILayout.Button("Sub"))
		{
			OnAssetTypeBtnClicked(ASSET_TYPE.SubUI);
		}
		if (GUILayout.Button("Scene"))
		{
			OnAssetTypeBtnClicked(ASSET_TYPE.SCENE);
		}
		if (GUILayout.Button("Atlas"))
		{
			OnAssetTypeBtnClicked(ASSET_TYPE.ATLAS);
		}
		IsAuto = GUILayout.Toggle(IsAuto, "Auto");
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		float btnWidth = mainWidth / 5f;
		mResPath = GUILayout.TextField(mResPath, GUILayout.ExpandWidth(expand: true), GUILayout.ExpandHeight(expand: true));
		// Destroys the shown instance and releases both kept loaders, but keeps the task fields
		// and the selection.
		if (GUILayout.Button("Release", GUILayout.ExpandHeight(expand: true), GUILayout.Width(btnWidth)))
		{
			if (null != curInstGo)
			{
				Destroy(curInstGo);
			}
			if (vPrefabTask != null && vPrefabTask.ABLoader != null)
			{
				vPrefabTask.ABLoader.Release();
			}
			if (m_SceneLoadTask != null && m_SceneLoadTask.ABLoader != null)
			{
				m_SceneLoadTask.ABLoader.Release();
			}
			mResPath = string.Empty;
		}
		// Load is offered only after an entry has been chosen, because loading depends on the path
		// and the object that OnResSelect stores.
		if (CurSelectDataObj != null)
		{
			string loadText = IsAuto ? "AutoLoad" : "Load";
			if (GUILayout.Button(loadText, GUILayout.ExpandHeight(expand: true), GUILayout.Width(btnWidth)))
			{
				if (IsAuto)
				{
					AutoLoad();
				}
				else
				{
					OnLoadBtnClick();
				}
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginVertical();
		float colWidth = mainWidth / NUM_OF_COL;
		for (int i = 0; i < NUM_OF_ROW; i++)
		{
			GUILayout.BeginHorizontal();
			for (int j = 0; j < NUM_OF_COL; j++)
			{
				// Index within the current page; cells past the end of a short last page are
				// skipped.
				int idx = i * NUM_OF_COL + j;
				if (idx >= tmpLst.Count)
				{
					continue;
				}
				string btnText = string.Empty;
				if (CurAssetType == ASSET_TYPE.UI)
				{
					btnText = (tmpLst[idx] as Tab_UIInfo).Name;
				}
				else if (CurAssetType == ASSET_TYPE.SubUI)
				{
					btnText = (tmpLst[idx] as Tab_UISubPanelPath).Path;
				}
				else if (CurAssetType == ASSET_TYPE.SCENE)
				{
					btnText = (tmpLst[idx] as Tab_SceneClass).Name;
				}
				else if (CurAssetType == ASSET_TYPE.ATLAS)
				{
					btnText = (tmpLst[idx] as Tab_Atlas).Name;
				}
				if (GUILayout.Button(btnText, GUILayout.Width(colWidth), GUILayout.ExpandHeight(expand: true)))
				{
					OnResSelect(tmpLst[idx]);
				}
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.EndVertical();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("<<", GUILayout.ExpandHeight(expand: true)))
		{
			// Paging is clamped to 1..numOfPage; the Max with 1 keeps the page at 1 when the list
			// is empty and numOfPage is 0.
			curPage--;
			if (curPage < 1)
			{
				curPage = 1;
			}
			Refresh(curPage, ref dataLst);
		}
		GUILayout.Label($"{curPage}/{numOfPage}", GUILayout.Width(120f));
		if (GUILayout.Button(">>", GUILayout.ExpandHeight(expand: true)))
		{
			curPage++;
			if (curPage > numOfPage)
			{
				curPage = Mathf.Max(numOfPage, 1);
			}
			Refresh(curPage, ref dataLst);
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Unloads unused assets before each step, so memory left from the previous load does not count
	/// toward the next record.
	/// </summary>
	private void AutoLoad()
	{
		Resources.UnloadUnusedAssets();
		StartCoroutine(BeginAutoCo());
	}

	/// <summary>
	/// Performs one step of an auto run: it waits a second, loads dataLst[iIndex], and on
	/// completion either starts the next step or writes the report and resets iIndex. The steps
	/// chain through the completion callback rather than through a loop.
	/// </summary>
	private IEnumerator<WaitForSeconds> BeginAutoCo()
	{
		if (iIndex == 0)
		{
			Debug.LogError($"自动加载开始 {DateTime.Now}");
			if (loadDebugLst == null)
			{
				loadDebugLst = new List<LoadDebugInfo>();
			}
			loadDebugLst.Clear();
		}
		yield return new WaitForSeconds(1f);
		OnResSelect(dataLst[iIndex++]);
		OnLoadBtnClick(delegate(LoadDebugInfo debugInfo, long useTime)
		{
			debugInfo.EndDebugInfo(useTime);
			if (iIndex < dataLst.Count)
			{
				AutoLoad();
			}
			else
			{
				TryWriteLogToFile();
				iIndex = 0;
			}
		});
	}

	/// <summary>
	/// Writes the report for the finished run, slowest first. Each line holds path, ticks, ticks
	/// divided by 10,000,000 (25,000,000 gives 2.5) and memory change in MB. In the editor the file
	/// goes to the working directory; otherwise it goes under persistentDataPath, and any earlier
	/// file for the type is replaced.
	/// </summary>
	private void TryWriteLogToFile()
	{
		Debug.LogError($"自动加载结束 {DateTime.Now}");
		StringBuilder stringBuilder = new StringBuilder();
		loadDebugLst.Sort((LoadDebugInfo a, LoadDebugInfo b) => (a.mUseTime == b.mUseTime) ? 0 : ((a.mUseTime > b.mUseTime) ? (-1) : 1));
		string logFile = $"{Application.persistentDataPath}/ABTest_{CurAssetType}.txt";
		if (EnvUtils.IsUnity_Editor())
		{
			logFile = $"ABTest_{CurAssetType}.txt";
		}
		if (File.Exists(logFile))
		{
			File.Delete(logFile);
		}
		foreach (LoadDebugInfo loadDebug in loadDebugLst)
		{
			stringBuilder.AppendLine($"{loadDebug.mResPath}\t{loadDebug.mUseTime}\t{loadDebug.mUseTime * 1f / 1E+07f}\t{loadDebug.memorySize}");
		}
		File.WriteAllText(logFile, stringBuilder.ToString());
		loadDebugLst.Clear();
	}

	/// <summary>
	/// Starts a record and samples memory before the load is queued; the record is appended to
	/// loadDebugLst, so that list must already exist.
	/// </summary>
	private LoadDebugInfo AddDebugInfo(string resName)
	{
		LoadDebugInfo loadDebugInfo = new LoadDebugInfo();
		loadDebugInfo.mResPath = resName;
		loadDebugInfo.mem1 = Profiler.GetTotalAllocatedMemoryLong();
		loadDebugLst.Add(loadDebugInfo);
		return loadDebugInfo;
	}

	/// <summary>
	/// Clears the log, the shown instance, the selection, the path, the page and the auto index, so
	/// a run of the new type starts from its first entry.
	/// </summary>
	private void OnAssetTypeBtnClicked(ASSET_TYPE assetType)
	{
		logString = string.Empty;
		if (null != curInstGo)
		{
			Destroy(curInstGo);
			curInstGo = null;
		}
		CurSelectDataObj = null;
		mResPath = string.Empty;
		curPage = 1;
		iIndex = 0;
		// Scans before updating CurAssetType, so the list is built for assetType while CurAssetType
		// still holds the old type.
		Refresh(assetType);
		CurAssetType = assetType;
	}

	private string RedirectPath(string relativePath)
	{
		return "UI/" + relativePath;
	}

	/// <summary>
	/// Turns the chosen table row into the load path for the current type. A UI or SubUI path "A/B"
	/// becomes "UI/A/B", a scene becomes Path + "/" + ResName, and an atlas uses its Path
	/// unchanged.
	/// </summary>
	private void OnResSelect(object dataObj)
	{
		CurSelectDataObj = dataObj;
		if (CurAssetType == ASSET_TYPE.UI)
		{
			Tab_UIInfo tab_UIInfo = dataObj as Tab_UIInfo;
			mResPath = RedirectPath(tab_UIInfo.Path);
		}
		else if (CurAssetType == ASSET_TYPE.SubUI)
		{
			Tab_UISubPanelPath tab_UISubPanelPath = dataObj as Tab_UISubPanelPath;
			mResPath = RedirectPath(tab_UISubPanelPath.Path);
		}
		else if (CurAssetType == ASSET_TYPE.SCENE)
		{
			Tab_SceneClass tab_SceneClass = dataObj as Tab_SceneClass;
			mResPath = tab_SceneClass.Path + "/" + tab_SceneClass.ResName;
		}
		else if (CurAssetType == ASSET_TYPE.ATLAS)
		{
			Tab_Atlas tab_Atlas = dataObj as Tab_Atlas;
			mResPath = tab_Atlas.Path;
		}
	}

	/// <summary>
	/// Loads the selected resource once, by hand. It first destroys the shown instance and releases
	/// the previous loader of the same kind, then restarts the stopwatch, prepends the path to the
	/// log and queues a task. The task's callback places the result and logs the time.
	/// </summary>
	private void OnLoadBtnClick()
	{
		if (null != curInstGo)
		{
			Destroy(curInstGo);
			curInstGo = null;
		}
		if (CurAssetType == ASSET_TYPE.UI)
		{
			if (vPrefabTask != null && vPrefabTask.ABLoader != null)
			{
				vPrefabTask.ABLoader.Release();
			}
			dogWatch.Restart();
			logString = mResPath + "\n" + logString;
			vPrefabTask = new PrefabLoadTask(mResPath, delegate(GameObject instGo, object param1, object param2, object param3)
			{
				SetParent(instGo, mPrefabRoot);
				curInstGo = instGo;
				logString = $"\n UseTime:{dogWatch.ElapsedTicks * 1f / 1E+07f} \n" + logString;
				instGo.layer = LayerMask.NameToLayer("UI");
			}, mPrefabRoot);
			ABManager.AddLoadTask(vPrefabTask);
		}
		else if (CurAssetType == ASSET_TYPE.SubUI)
		{
			if (vPrefabTask != null && vPrefabTask.ABLoader != null)
			{
				vPrefabTask.ABLoader.Release();
			}
			dogWatch.Restart();
			logString = mResPath + "\n" + logString;
			vPrefabTask = new PrefabLoadTask(mResPath, delegate(GameObject instGo, object param1, object param2, object param3)
			{
				SetParent(instGo, mPrefabRoot);
				curInstGo = instGo;
				logString = $"\n UseTime:{dogWatch.ElapsedTicks * 1f / 1E+07f} \n" + logString;
				instGo.layer = LayerMask.NameToLayer("UI");
			}, mPrefabRoot);
			ABManager.AddLoadTask(vPrefabTask);
		}
		else if (CurAssetType == ASSET_TYPE.SCENE)
		{
			Tab_SceneClass tab_SceneClass = CurSelectDataObj as Tab_SceneClass;
			if (m_SceneLoadTask != null && m_SceneLoadTask.ABLoader != null)
			{
				m_SceneLoadTask.ABLoader.Release();
			}
			dogWatch.Restart();
			logString = mResPath + "\n" + logString;
			// The callback runs once the scene bundle is ready; the time logged there covers the
			// bundle only, and scene activation follows in LoadSceneFromBundle.
			m_SceneLoadTask = new SceneLoadTask(mResPath, delegate(string sceneName)
			{
				logString = $"\nLoadedAsset:{dogWatch.ElapsedTicks * 1f / 1E+07f} \n" + logString;
				StartCoroutine(LoadSceneFromBundle(sceneName));
			}, tab_SceneClass.ResName);
			ABManager.AddLoadTask(m_SceneLoadTask);
		}
		else if (CurAssetType == ASSET_TYPE.ATLAS)
		{
			if (vPrefabTask != null && vPrefabTask.ABLoader != null)
			{
				vPrefabTask.ABLoader.Release();
			}
			dogWatch.Restart();
			logString = mResPath + "\n" + logString;
			// Atlas prefabs go under the UI root rather than mPrefabRoot, and the preview sprite
			// shows the atlas's first sprite.
			vPrefabTask = new PrefabLoadTask(mResPath, delegate(GameObject instGo, object param1, object param2, object param3)
			{
				SetParent(instGo, UIRoot.list[0].gameObject);
				curInstGo = instGo;
				UIAtlas component = instGo.GetComponent<UIAtlas>();
				if (null != component)
				{
					mSprite.atlas = component;
					mSprite.spriteName = component.spriteList[0].name;
				}
				logString = $"\n UseTime:{dogWatch.ElapsedTicks * 1f / 1E+07f} \n" + logString;
			}, mPrefabRoot);
			ABManager.AddLoadTask(vPrefabTask);
		}
	}

	/// <summary>
	/// Same steps as the manual load, but each branch also opens a debug record and passes it with
	/// the elapsed ticks to OnLoadFinish once the asset is placed. For scenes, that happens only
	/// after the scene has activated.
	/// </summary>
	private void OnLoadBtnClick(Action<LoadDebugInfo, long> OnLoadFinish)
	{
		if (null != curInstGo)
		{
			Destroy(curInstGo);
			curInstGo = null;
		}
		if (CurAssetType == ASSET_TYPE.UI)
		{
			if (vPrefabTask != null && vPrefabTask.ABLoader != null)
			{
				vPrefabTask.ABLoader.Release();
			}
			dogWatch.Restart();
			logString = mResPath + "\n" + logString;
			LoadDebugInfo debugInfo = AddDebugInfo(mResPath);
			vPrefabTask = new PrefabLoadTask(mResPath, delegate(GameObject instGo, object param1, object param2, object param3)
			{
				SetParent(instGo, mPrefabRoot);
				curInstGo = instGo;
				logString = $"\n UseTime:{dogWatch.ElapsedTicks * 1f / 1E+07f} \n" + logString;
				instGo.layer = LayerMask.NameToLayer("UI");
				OnLoadFinish?.Invoke(debugInfo, dogWatch.ElapsedTicks);
			}, mPrefabRoot);
			ABManager.AddLoadTask(vPrefabTask);
		}
		else if (CurAssetType == ASSET_TYPE.SubUI)
		{
			if (vPrefabTask != null && vPrefabTask.ABLoader != null)
			{
				vPrefabTask.ABLoader.Release();
			}
			dogWatch.Restart();
			logString = mResPath + "\n" + logString;
			LoadDebugInfo debugInfo = AddDebugInfo(mResPath);
			vPrefabTask = new PrefabLoadTask(mResPath, delegate(GameObject instGo, object param1, object param2, object param3)
			{
				SetParent(instGo, mPrefabRoot);
				curInstGo = instGo;
				logString = $"\n UseTime:{dogWatch.ElapsedTicks * 1f / 1E+07f} \n" + logString;
				instGo.layer = LayerMask.NameToLayer("UI");
				OnLoadFinish?.Invoke(debugInfo, dogWatch.ElapsedTicks);
			}, mPrefabRoot);
			ABManager.AddLoadTask(vPrefabTask);
		}
		else if (CurAssetType == ASSET_TYPE.SCENE)
		{
			Tab_SceneClass tab_SceneClass = CurSelectDataObj as Tab_SceneClass;
			if (m_SceneLoadTask != null && m_SceneLoadTask.ABLoader != null)
			{
				m_SceneLoadTask.ABLoader.Release();
			}
			dogWatch.Restart();
			logString = mResPath + "\n" + logString;
			LoadDebugInfo debugInfo = AddDebugInfo(mResPath);
			m_SceneLoadTask = new SceneLoadTask(mResPath, delegate(string sceneName)
			{
				logString = $"\nLoadedAsset:{dogWatch.ElapsedTicks * 1f / 1E+07f} \n" + logString;
				StartCoroutine(LoadSceneFromBundle(sceneName, delegate
				{
					OnLoadFinish?.Invoke(debugInfo, dogWatch.ElapsedTicks);
				}));
			}, tab_SceneClass.ResName);
			ABManager.AddLoadTask(m_SceneLoadTask);
		}
		else if (CurAssetType == ASSET_TYPE.ATLAS)
		{
			if (vPrefabTask != null && vPrefabTask.ABLoader != null)
			{
				vPrefabTask.ABLoader.Release();
			}
			dogWatch.Restart();
			logString = mResPath + "\n" + logString;
			LoadDebugInfo debugInfo = AddDebugInfo(mResPath);
			vPrefabTask = new PrefabLoadTask(mResPath, delegate(GameObject instGo, object param1, object param2, object param3)
			{
				SetParent(instGo, UIRoot.list[0].gameObject);
				curInstGo = instGo;
				UIAtlas component = instGo.GetComponent<UIAtlas>();
				if (null != component)
				{
					mSprite.atlas = component;
					mSprite.spriteName = component.spriteList[0].name;
				}
				logString = $"\n UseTime:{dogWatch.ElapsedTicks * 1f / 1E+07f} \n" + logString;
				OnLoadFinish?.Invoke(debugInfo, dogWatch.ElapsedTicks);
			}, mPrefabRoot);
			ABManager.AddLoadTask(vPrefabTask);
		}
	}

	/// <summary>
	/// Loads the scene without activating it until loading is done: Unity holds progress at 0.9
	/// while activation is off, so the first loop waits for that point. The second loop waits for
	/// activation to finish, and then the total time is logged and the callback runs.
	/// </summary>
	private IEnumerator LoadSceneFromBundle(string sceneName, Action OnLoadFinish = null)
	{
		AsyncOperation curAsync = SceneManager.LoadSceneAsync(sceneName);
		curAsync.allowSceneActivation = false;
		while (curAsync.progress < 0.9f)
		{
			yield return new WaitForEndOfFrame();
		}
		curAsync.allowSceneActivation = true;
		while (!curAsync.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		logString = $"ActiveScene:{dogWatch.ElapsedTicks * 1f / 1E+07f}" + logString;
		OnLoadFinish?.Invoke();
	}

	/// <summary>
	/// Maps a table path to its project asset path, without extension. The UI path "A/B" gives
	/// "Assets/BundleData/UI/A/B"; a scene with path "/S" and resName "X" gives "Assets/S/X". Any
	/// other type returns an empty string.
	/// </summary>
	private string GetProjResPath(string path, ASSET_TYPE assetType, string resName = null)
	{
		string projResPath = string.Empty;
		if (assetType == ASSET_TYPE.UI || assetType == ASSET_TYPE.SubUI)
		{
			projResPath = "Assets/BundleData/" + RedirectPath(path);
		}
		else if (assetType == ASSET_TYPE.SCENE)
		{
			projResPath = "Assets" + path + "/" + resName;
		}
		else if (assetType == ASSET_TYPE.ATLAS)
		{
			projResPath = "Assets/BundleData/" + path;
		}
		return projResPath;
	}

	/// <summary>
	/// Rebuilds dataLst for assetType with only the entries whose asset exists, then refills the
	/// visible page. In the editor without bundle mode it checks for the .prefab or .unity file
	/// under the working directory; otherwise it checks the manager's dependency data for the
	/// bundle name made from the hashed, lowercased path plus ".ab".
	/// </summary>
	private void Refresh(ASSET_TYPE assetType)
	{
		dataLst.Clear();
		AssetBundleDataReader depInfoReader = ABManager.depInfoReader;
		switch (assetType)
		{
		case ASSET_TYPE.UI:
		{
			foreach (Tab_UIInfo uiInfo in DataInstance<Tab_UIInfo>.Instance.ListData)
			{
				string projResPath = GetProjResPath(uiInfo.Path, assetType);
				if (EnvUtils.IsUnity_Editor() && !EnvUtils.IsEDITOR_ABMOD())
				{
					if (File.Exists(Environment.CurrentDirectory + "/" + projResPath + ".prefab"))
					{
						dataLst.Add(uiInfo);
					}
				}
				else if (depInfoReader.GetAssetBundleInfo(HashUtil.Get(HashUtil.ConvertToABName(projResPath.ToLower())) + ".ab") != null)
				{
					dataLst.Add(uiInfo);
				}
			}
			break;
		}
		case ASSET_TYPE.SubUI:
		{
			foreach (Tab_UISubPanelPath subPanel in DataInstance<Tab_UISubPanelPath>.Instance.ListData)
			{
				string projResPath = GetProjResPath(subPanel.Path, assetType);
				if (EnvUtils.IsUnity_Editor() && !EnvUtils.IsEDITOR_ABMOD())
				{
					if (File.Exists(Environment.CurrentDirectory + "/" + projResPath + ".prefab"))
					{
						dataLst.Add(subPanel);
					}
				}
				else if (depInfoReader.GetAssetBundleInfo(HashUtil.Get(HashUtil.ConvertToABName(projResPath.ToLower())) + ".ab") != null)
				{
					dataLst.Add(subPanel);
				}
			}
			break;
		}
		case ASSET_TYPE.SCENE:
		{
			foreach (Tab_SceneClass sceneClass in DataInstance<Tab_SceneClass>.Instance.ListData)
			{
				string projResPath = GetProjResPath(sceneClass.Path, assetType, sceneClass.ResName);
				if (EnvUtils.IsUnity_Editor() && !EnvUtils.IsEDITOR_ABMOD())
				{
					if (File.Exists(Environment.CurrentDirectory + "/" + projResPath + ".unity"))
					{
						dataLst.Add(sceneClass);
					}
				}
				else if (depInfoReader.GetAssetBundleInfo(HashUtil.Get(HashUtil.ConvertToABName(projResPath.ToLower())) + ".ab") != null)
				{
					dataLst.Add(sceneClass);
				}
			}
			break;
		}
		case ASSET_TYPE.ATLAS:
		{
			foreach (Tab_Atlas atlas in DataInstance<Tab_Atlas>.Instance.ListData)
			{
				string projResPath = GetProjResPath(atlas.Path, assetType);
				if (EnvUtils.IsUnity_Editor() && !EnvUtils.IsEDITOR_ABMOD())
				{
					if (File.Exists(Environment.CurrentDirectory + "/" + projResPath + ".prefab"))
					{
						dataLst.Add(atlas);
					}
				}
				else if (depInfoReader.GetAssetBundleInfo(HashUtil.Get(HashUtil.ConvertToABName(projResPath.ToLower())) + ".ab") != null)
				{
					dataLst.Add(atlas);
				}
			}
			break;
		}
		}
		// Refills the visible page using the current page number, which OnAssetTypeBtnClicked resets
		// to 1 when the type changes.
		Refresh(curPage, ref dataLst);
	}

	/// <summary>
	/// Releases the bundle loaders of the latest scene and prefab tasks when the harness is
	/// destroyed.
	/// </summary>
	private void OnDestroy()
	{
		if (m_SceneLoadTask != null && m_SceneLoadTask.ABLoader != null)
		{
			m_SceneLoadTask.ABLoader.Release();
		}
		if (vPrefabTask != null && vPrefabTask.ABLoader != null)
		{
			vPrefabTask.ABLoader.Release();
		}
	}

	/// <summary>
	/// Calls SetActive only when the state would change.
	/// </summary>
	public static void SetActive(GameObject obj, bool active)
	{
		if (obj != null && obj.activeSelf != active)
		{
			obj?.SetActive(active);
		}
	}

	public static void SetActive(Transform obj, bool active)
	{
		SetActive(obj?.gameObject, active);
	}

	/// <summary>
	/// The active flag is not forwarded, so the Transform overload's default of true applies.
	/// </summary>
	public static void SetParent(GameObject child, GameObject parent, bool active = true)
	{
		SetParent(child?.transform, parent?.transform);
	}

	/// <summary>
	/// Reparents only when both are non-null, resets local position, scale and rotation so the
	/// child sits at the parent's origin, then sets its active state.
	/// </summary>
	public static void SetParent(Transform childTr, Transform parent, bool active = true)
	{
		if (null != childTr && null != parent)
		{
			childTr.SetParent(parent);
			childTr.localPosition = Vector3.zero;
			childTr.localScale = Vector3.one;
			childTr.localEulerAngles = Vector3.zero;
			SetActive(childTr, active);
		}
	}
}
