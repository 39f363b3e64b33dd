/*
 * Loads game assets from Unity Resources or from asset bundles, keeps each non-null loaded object
 * in a path-keyed cache, and runs the bundle patch flow. Init picks the mode and the local and
 * remote paths. DownLoadVersionPathXML rotates the saved version list and parses the previous copy
 * and the server copy through LoadVersionPath into tblPreviousUpdateInfo and tblUpdateInfo.
 * DownloadPatch then uses CheckThisFileDownload to fetch changed bundles. Load, CheckPrefabInvalid
 * and CheckSceneInvalid open bundles from the persistent folder into mAssetBundles, and the Unload
 * methods release them. The coroutines return nothing, so they report progress and results through
 * public static flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System;

//이 클래스는 리소스와 Assetbundle을 로딩하는 코드입니다.
//메모리 내부에 리소스 팩토리를 가지고 있습니다.
//2차적인 리소스와 Assetbundle 데이터 캐싱을 진행합니다.
//Assetbundle 로딩은 큰 클래스의 파괴를 동반하지 않습니다.
//오직 주어진 target 과 tag로 로딩하여 리소스 팩토리에 삽입후 반환합니다.
//원본 아님 복사본을 로딩합니다. 그러므로 이 클래스는 리소스팩토리 데이터 지우는 함수를 제공하고 있습니다.

public static class ResourceSwitcher {
	/// <summary>
	/// Set back to true at the end of LoadDefaultSettingXML.
	/// </summary>
	public static bool 		bAutoLoadVersion				= true;
	public static string 	sVersionPath					= string.Empty;

	#region Private Value
	/// <summary>
	/// Receives the integer "version" attribute of the version list's "version" element through
	/// LoadVersionPath.
	/// </summary>
	private static int 		nBundleVersionCountMax			= 0;
	/// <summary>
	/// Entries parsed from the server's version list. The outer key is the element type (patch,
	/// scene, xml, file) and the inner key is each entry's key attribute. Entries are only ever
	/// added, never replaced, so a repeated key makes Dictionary.Add throw.
	/// </summary>
	private static Dictionary<stUpdateInfo.e_Type, Dictionary<string, stUpdateInfo>> tblUpdateInfo 	= new Dictionary<stUpdateInfo.e_Type, Dictionary<string, stUpdateInfo>>();
	private static int		nPatchVersionCountMax 			= 0;
	/// <summary>
	/// The same layout as tblUpdateInfo, filled from the copy of the version list saved on the
	/// previous run. CheckThisFileDownload compares versions against it.
	/// </summary>
	private	static Dictionary<stUpdateInfo.e_Type, Dictionary<string, stUpdateInfo>> tblPreviousUpdateInfo 	= new Dictionary<stUpdateInfo.e_Type, Dictionary<string, stUpdateInfo>>();
	/// <summary>
	/// Bundles currently open, keyed by stUpdateInfo.key. Entries are added by AddAssetBundle and
	/// removed by Unload, UnloadTarget and UnloadAll.
	/// </summary>
	private static Dictionary<string, AssetBundle> 	mAssetBundles 	= new Dictionary<string, AssetBundle>();
	private static bool 	bRestart 						= false;
	private static bool 	bProcessing_CheckPatchVersion	= false;
	private static bool 	bProcessing_PatchDownload		= false;
	private static string	sServerIp						= string.Empty;
	private static string 	sPatchPath 						= string.Empty;
	private static float	fCompletedProccessValue			= 0.0f;
	private static float	fTotalProccessValue				= 0.0f;
	private static bool 	bBuikdUpdateStart 				= false;
	private static bool 	bBuikdUpdateComplete			= false;
	private static string 	sCurrentVersionName 			= "1.0";
	/// <summary>
	/// Reset to "0" by DownLoadVersionPathXML, then set from the ResetPatchTime attribute. After a
	/// successful DownloadPatch it takes the saved code from CGlobalUI.
	/// </summary>
	private static string 	sCurrentVersionCode 			= "0";
	private static string	sPackageName					= string.Empty;
	/// <summary>
	/// Path of the freshly downloaded version list; the previous run's copy is renamed to
	/// sLocalFilePathPrev. Both stay empty unless Init runs in asset bundle mode.
	/// </summary>
	private static string	sLocalFilePath					= string.Empty;
	private static string	sLocalFilePathPrev				= string.Empty;
	/// <summary>
	/// Folder in which completed bundle files are looked up by completeName; the name is appended
	/// directly, so the value ends with a slash.
	/// </summary>
	public static string 	sPersistentDataPath				= string.Empty;
	public static string 	sStreamingAssetsPath			= string.Empty;
	/// <summary>
	/// Base URL for every remote request; addressName or the settings file name is appended after a
	/// slash. SetAddress can replace it.
	/// </summary>
	private static string	sAddressPath					= string.Empty;
	/// <summary>
	/// Connection settings for one service. LoadDefaultSettingXML fills entries in
	/// tblDefaultSetting with these.
	/// </summary>
	public class DefaultSetting {
		public string sServerIp = string.Empty;
		public ushort nPortNumber = 0;
		public string sFolderName = string.Empty;
		public string sExtra = string.Empty;
	}
	private static Dictionary<string, DefaultSetting> tblDefaultSetting 		= new Dictionary<string, DefaultSetting>();
	/// <summary>
	/// Cache used by Load, keyed by the exact path string only, not by the requested type.
	/// </summary>
	private static Dictionary<string, UnityEngine.Object> tblAssetBundleResource 			= new Dictionary<string, UnityEngine.Object>();
	private static string defaultSettingFileName 	= "VersionPath.xml";
	/// <summary>
	/// Chooses between Resources.Load and bundle loading. Init overwrites it on the editor, Android
	/// and iPhone player platforms.
	/// </summary>
	private static eMode eModeValue 				= eMode.eResources;

	public static e_Cashing eVersionCashing = e_Cashing.none;
	// State of the version list and patch downloads (bundle mode), read by CPatchUI and CLoadingUI.
	public static bool		_bgetVersionComplete			= false;
	public static bool		_bgetVersionFailed				= false;
	public static bool		_bdoneDownloadPatch				= false;
	public static bool		_bPatchFailed					= false;
	public static string	_strId							= string.Empty;
	public static string	_message						= string.Empty;
	/// <summary>
	/// Set by DownLoadAssetBundleOnce after a bundle was obtained; never reset in this class.
	/// </summary>
	public static bool		m_bAssetbunndleDownLoadLevelsOK	= false;
	public static bool		m_bTimeout						= false;
	public static float		m_fClock						= 0.0f;
	public static string	m_szTempLog						= string.Empty;
	#endregion

	public static void Init()
	{
		// Platforms not listed keep the current eModeValue, so a value set through Mode before
		// Init survives only there.
		switch(Application.platform)
		{
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.OSXEditor:
			eModeValue = eMode.eResources;
				break;
			case RuntimePlatform.Android:
			eModeValue = eMode.eResources;
				break;
			case RuntimePlatform.IPhonePlayer:
			eModeValue = eMode.eResources;
				break;
		}
		// Paths are derived from eModeValue as it stands now; changing Mode later does not
		// recompute them.
		PathSettingOfVersionPathXML();
	}

	private static void PathSettingOfVersionPathXML()
	{
		switch (eModeValue) 
		{
			case ResourceSwitcher.eMode.eResources:
			// In Resources mode only the streaming-assets path is set; the persistent, local-file
			// and address paths stay at their previous values, empty by default.
			sStreamingAssetsPath		= Application.streamingAssetsPath + "/";	//어드레스와 경로가 같습니다.
				break;
			case ResourceSwitcher.eMode.eAssetbundle:
			switch(Application.platform) 
				{
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.WindowsEditor:
			// In the editor the version files live inside the project's asset folder instead of
			// the persistent data folder, so they can be inspected there.
			sLocalFilePathPrev				= Application.dataPath + "/AssetBundle Pack/prev_" + defaultSettingFileName;
						sLocalFilePath					= Application.dataPath + "/AssetBundle Pack/" + defaultSettingFileName;
						sPersistentDataPath				= Application.dataPath + "/AssetBundle Pack/";
						sStreamingAssetsPath			= Application.streamingAssetsPath + "/";
						sAddressPath					= "http://192.168.10.39";
						break;
					default:
			sLocalFilePathPrev				= Application.persistentDataPath + "/prev_" + defaultSettingFileName;
						sLocalFilePath					= Application.persistentDataPath + "/" + defaultSettingFileName;
						sPersistentDataPath				= Application.persistentDataPath + "/";
						sStreamingAssetsPath			= Application.streamingAssetsPath + "/";
						sAddressPath					= "http://192.168.10.39";
						break;
					}
				break;
		}
	}

	//기본적인 리소스 로딩.
	public static UnityEngine.Object Load(string targetPath)
	{
		// Defaults the type to GameObject; callers loading other asset types must use the
		// two-argument overload.
		return Load(targetPath, typeof(GameObject));
	}

	//내부의 리소스 팩토리에 없다면 로딩후 팩토리에 삽입하며 있다면 팩토리에서 리턴합니다.
	public static UnityEngine.Object Load(string targetPath, System.Type type)
	{
		// Null or empty paths return null before any cache lookup, so they are never cached.
		if(targetPath == null) return null;
		if(targetPath == string.Empty) return null;
		UnityEngine.Object theOriginalWork = null;

		// Hits return the cached object even when a different type is asked for than on the first
		// load of this path.
		if(tblAssetBundleResource.ContainsKey(targetPath)) {
			theOriginalWork = tblAssetBundleResource[targetPath];
		} else {
			// Shaders are resolved by name through Shader.Find in both modes, bypassing Resources
			// and bundles.
			if (type == typeof(Shader)) {
				theOriginalWork = Shader.Find (targetPath);
			} else {
				switch (eModeValue) 
				{
				case ResourceSwitcher.eMode.eResources:
					theOriginalWork = UnityEngine.Resources.Load(targetPath, type);
					break;
				case ResourceSwitcher.eMode.eAssetbundle:
					// Only paths containing "Prefabs/zSound" are served from bundles. For example,
					// "Prefabs/zSound/Hit" gets its bundle key from CheckPrefabInvalid and loads
					// the asset "Hit" from that bundle; every other path falls back to Resources.
					if(LoadAssetBundlePass(targetPath)) {
						string prefabOwnerKey			= CheckPrefabInvalid(targetPath);
						string fileName					= Path.GetFileName(targetPath);
						// When the key is empty or the bundle could not be opened, nothing is
						// stored under the key, so the result stays null.
						if(mAssetBundles.ContainsKey(prefabOwnerKey)) {
							AssetBundle bundle = mAssetBundles[prefabOwnerKey];
							theOriginalWork = bundle.Load(fileName, type);
						}
					} else {
						theOriginalWork = UnityEngine.Resources.Load(targetPath, type);
					}
					break;
				}
			}
			
			// Failed loads are not cached, so a later call with the same path tries the source
			// again.
			if(theOriginalWork!=null){
				tblAssetBundleResource.Add(targetPath, theOriginalWork);
			}
		}

		return theOriginalWork;
	}

	private static bool LoadAssetBundlePass(string targetPath) {
		if(targetPath.Contains("Prefabs/zSound")) {
			return true;
		}
		return false;
	}

	//내부에 있는 에셋번들을 리소스화 시켜 저장하고 있던 팩토리를 초기화 시킵니다.
	public static void ClearResourceFactory()
	{
		// Keys are copied first because removing entries while enumerating Keys would throw
		// InvalidOperationException.
		List<string> theTargetList = new List<string>();
		foreach(string key in tblAssetBundleResource.Keys){
			theTargetList.Add(key);
		}

		for(int i=0; i<theTargetList.Count; i++){
			tblAssetBundleResource[theTargetList[i]] = null;
			// Only the cache's references are released here; bundles stay open until one of the
			// Unload methods runs.
			tblAssetBundleResource.Remove(theTargetList[i]);
		}
		tblAssetBundleResource.Clear();
		theTargetList.Clear();
		theTargetList = null;
	}

	//ResourceLoad와 같음.
	public static UnityEngine.Object Load(string booth_forderPath, string target_fileName, System.Type type)
	{
		// Leading and trailing slashes are stripped so that, for example, "/Prefabs/UI/" and "Btn"
		// become "Prefabs/UI/Btn", the same cache key the single-path overload would use.
		booth_forderPath = booth_forderPath.TrimEnd(new char[] {'/'});
		booth_forderPath = booth_forderPath.TrimStart(new char[] {'/'});		
		return Load(booth_forderPath + "/" + target_fileName, type);
	}

	//에셋번들을 AssetBundle.Unload(true) 시켜줍니다. 생성한 클래스를 파괴할때 AssetBundle.Unload(false)는 필요합니다. 이것을 하지 않으면 재사용시 동기화 실패로 크래쉬 발생합니다.
	public static void Unload(string target_partOfFileName, bool target_unloadAllLoadedObjects)
	{
		// The key must match exactly. The unloaded bundle is taken out of mAssetBundles, so a later add stores it again.
		if(mAssetBundles.ContainsKey(target_partOfFileName)){
			AssetBundle mBundle = mAssetBundles[target_partOfFileName];
			mBundle.Unload(target_unloadAllLoadedObjects);
			mAssetBundles.Remove(target_partOfFileName);
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}
	}

	//번들을 파괴합니다. [target_partOfFileName] 은 전체 파일명이 아닙니다. 확장자를 뺀 앞쪽을 의미합니다.
	public static void UnloadTarget(string target_partOfFileName, bool target_unloadAllLoadedObjects)
	{
		// Matching is by substring, so "map" selects both "map01" and "worldmap". Keys are
		// gathered during the loop and removed afterwards because the dictionary cannot change
		// while its keys are enumerated.
		List<string> theTargetList = new List<string>();
		foreach(string key in mAssetBundles.Keys) {
			if(mAssetBundles.ContainsKey(key)) {
				if(key.Contains(target_partOfFileName)) {
					theTargetList.Add(key);
					AssetBundle mBundle = mAssetBundles[key];
					mBundle.Unload(target_unloadAllLoadedObjects);
					mBundle = null;
				}
			}
		}

		for(int i=0; i<theTargetList.Count; i++){
			mAssetBundles.Remove(theTargetList[i]);
		}
		theTargetList.Clear();
		// Runs even when nothing matched, so each call costs a full unused-asset sweep and garbage
		// collection.
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	//번들 전부 파괴합니다. 어플리케이션 종료 또는 메모리 정리(clean)을 할때 사용합니다.
	public static void UnloadAll(bool target_unloadAllLoadedObjects )
	{
		// Bundles are unloaded during enumeration and the dictionary is cleared only after the
		// loop, so the collection is not modified while it is iterated.
		foreach (string key in mAssetBundles.Keys)
		{
			if(mAssetBundles.ContainsKey(key)) {
				AssetBundle mBundle = mAssetBundles[key];
				mBundle.Unload(target_unloadAllLoadedObjects);
				mBundle = null;
			}
		}
		mAssetBundles.Clear();
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	//VersionPath.xml에 설정한 path 값을 기반으로 현재 서버정보를 다운로드후 최신 정보인지 비교하며 캐싱합니다.
	public static IEnumerator DownloadAndCacheVersion(string target_filename, int target_version)
	{
		// LoadFromCacheOrDownload needs Unity's cache to be initialised, so the coroutine waits
		// frame by frame until it is.
		while (Caching.ready == false)
		{
			yield return null;        
		}
		// The version number selects the cache entry: a version already cached is read locally,
		// any other is downloaded. The bundle is not kept; only the cache is filled.
		using(WWW www = WWW.LoadFromCacheOrDownload(sAddressPath + "/" + target_filename, target_version))
		{
			yield return www;

			if(www.error != null) {
				Debug.Log("[에셋번들] 인터넷 연결이 끊겼습니다. 잠시후 다시 시도 해 주세요.");
			}
		}
	}

	//현재 크래쉬 요소. 이 함수를 호출하면 버전을 초기화 시켜 정상적으로 플레이 할수 없습니다. 버전이 없으면 패치 비교를 하지 못합니다.
	public static void ClearCacheAssetBundle()
	{
		// Clears Unity's bundle cache for every version, so IsVersionCached reports false
		// afterwards and every later LoadFromCacheOrDownload has to download again.
		Caching.CleanCache();
	}

	public static void CurrentAssetBundleCachingInfo() 
	{
		// Only patch and scene entries marked cashing are checked, using the same URL form
		// DownloadPatch requests, so a cache hit here refers to the same entry.
		foreach (stUpdateInfo.e_Type key in tblUpdateInfo.Keys) {
			if(key == stUpdateInfo.e_Type.patch || key == stUpdateInfo.e_Type.scene) {
				foreach(string file in tblUpdateInfo[key].Keys) {
					stUpdateInfo mInfo		= tblUpdateInfo[key][file];

					if(mInfo.cashing == e_Cashing.cashing) {
						string mFullPath		= sAddressPath + "/" + mInfo.addressName;

						if(Caching.IsVersionCached(mFullPath, mInfo.version) == true) {
						}
					}
				}
			}
		}
	}

	public static void PrintAllAssetBundleInfo(string target_partOfFileName)
	{
		if(mAssetBundles.ContainsKey(target_partOfFileName)) {
			AssetBundle mBundle = mAssetBundles[target_partOfFileName];
			// LoadAll loads every asset in the bundle into memory, which can be costly for large
			// bundles.
			UnityEngine.Object[] resourceList = mBundle.LoadAll ();
			foreach(UnityEngine.Object resource in resourceList) {
				if(resource.GetType() == typeof(GameObject)) {
				}
			}
		}
	}

	//기본적인 세팅값 로딩
	public static IEnumerator LoadDefaultSettingXML()
	{
		// A zero-second wait still yields, so the defaults are filled no earlier than the next
		// frame.
		yield return new WaitForSeconds(0.0f);
		
		// Each default is added only when its key is missing, so an entry stored earlier under the
		// same key is kept.
		if(!tblDefaultSetting.ContainsKey("patch")) {
			DefaultSetting st = new DefaultSetting();
			st.sServerIp 	= "http://patch.example/mobile";
			st.nPortNumber 	= 0;
			st.sFolderName 	= "0_patch_android";
			tblDefaultSetting.Add("patch", st);
		}

		if(!tblDefaultSetting.ContainsKey("version")) {
			DefaultSetting st = new DefaultSetting();
			st.sServerIp 	= "203.0.113.140";
			st.nPortNumber 	= 8003;
			st.sFolderName 	= string.Empty;
			tblDefaultSetting.Add("version", st);
		}

		if(!tblDefaultSetting.ContainsKey("chat")) {
			DefaultSetting st = new DefaultSetting();
			st.sServerIp 	= "127.0.0.1";
			st.nPortNumber 	= 8801;
			st.sFolderName 	= string.Empty;
			tblDefaultSetting.Add("chat", st);
		}

		bAutoLoadVersion = true;
	}

	//버전 관련 세팅 로딩
	public static IEnumerator DownLoadVersionPathXML() {

		string localFilePath_Prev 	= sLocalFilePathPrev;
		string localFilePath 		= sLocalFilePath;
		// Reset first, so if neither the saved list nor the server list sets ResetPatchTime the
		// code stays "0".
		sCurrentVersionCode 		= "0";

		// Rotates the saved list: the old previous copy is deleted and the last run's list becomes
		// the previous one. Any I/O error is swallowed and the coroutine goes on.
		try {
			if(File.Exists (localFilePath_Prev)) {
				File.Delete(localFilePath_Prev);
			}
			if(File.Exists(localFilePath)) {
				File.Move(localFilePath, localFilePath_Prev);
			}
		} catch(Exception exception) {
		}

		UnityEngine.Debug.Log(Application.persistentDataPath);
		#region Local
		// When no previous copy exists, tblPreviousUpdateInfo stays as it was, and
		// CheckThisFileDownload's version comparison finds no earlier entry.
		if(File.Exists(localFilePath_Prev))
		{
			XmlDocument 	xmlDoc 		= new XmlDocument();
			xmlDoc.XmlResolver			= null;
			String 			_webData 	= System.IO.File.ReadAllText(localFilePath_Prev);
			xmlDoc.LoadXml(_webData);
			LoadVersionPath(xmlDoc, ref sCurrentVersionCode, ref nBundleVersionCountMax, ref tblPreviousUpdateInfo);
		} else {
			if(File.Exists(sLocalFilePath)) {
				File.Delete(sLocalFilePath);
			}
		}
		#endregion

		// Any failure here sets _bgetVersionFailed instead of _bgetVersionComplete, which is how
		// callers tell success from failure.
		using(WWW www = new WWW(sAddressPath + "/" + defaultSettingFileName))
		{
			yield return www;

			try {
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.XmlResolver = null;
				String _webData50 = www.text;
				// Parsing happens before the bytes are written, so a response that is not valid
				// XML throws before the local file is created.
				xmlDoc.LoadXml(_webData50);
				
				using (var file = System.IO.File.Create(localFilePath)) {
					byte[] data = www.bytes;
					file.Write(data, 0, data.Length);
				}

				// tblUpdateInfo is not cleared first, so on a second run entries from the first
				// are still present; a repeated key makes Add throw, and the catch then sets the
				// failed flag.
				LoadVersionPath(xmlDoc, ref sCurrentVersionCode, ref nBundleVersionCountMax, ref tblUpdateInfo);
				_bgetVersionComplete = true;
			} catch(Exception exception) {
				_bgetVersionFailed = true;
				yield break;
			}
		}
	}

	//버전 정보 로딩 후 분석
	public static void LoadVersionPath(XmlDocument xml, ref string currentVerion, ref int patchVersion, ref Dictionary<stUpdateInfo.e_Type, Dictionary<string, stUpdateInfo>> tblUpdateVersion)
	{
		// Expects a root element whose children are either a "version" element or "patch",
		// "scene", "xml" and "file" groups of entry elements; other element names are skipped.
		XmlElement xmlElement = xml.DocumentElement;
		XmlNodeList nodeList = xmlElement.ChildNodes;

		XmlAttributeCollection attributeList;
		string optionalKeyName 	= string.Empty;

		for(int actualNumber = 0; actualNumber < nodeList.Count; actualNumber++) {
			switch(nodeList[actualNumber].Name) {
				#region Version
			case "version":
				attributeList	= null;
				optionalKeyName	= string.Empty;
				attributeList 	= nodeList[actualNumber].Attributes;

				optionalKeyName = "version";
				// A "version" element without a non-empty version attribute is skipped entirely,
				// so its ResetPatchTime is ignored as well.
				if(attributeList[optionalKeyName] == null) continue;
				if(attributeList[optionalKeyName].Value == string.Empty) continue;

				optionalKeyName = "version";
				if(attributeList[optionalKeyName] != null) {
					if(attributeList[optionalKeyName].Value != string.Empty) {
						// int.Parse throws FormatException on a non-numeric value, and the
						// exception reaches the caller.
						patchVersion 			= int.Parse(attributeList[optionalKeyName].Value);
					}
				}

				optionalKeyName = "ResetPatchTime";
				if(attributeList[optionalKeyName] != null) {
					if(attributeList[optionalKeyName].Value != string.Empty) {
						// The ResetPatchTime value is stored through the ref parameter that
						// callers pass as the current version code.
						currentVerion 		= attributeList[optionalKeyName].Value;
					}
				}

				break;
				#endregion
				#region patch/scene/xml/file
			case "patch":
			case "scene":
			case "xml":
			case "file":
				XmlNodeList nodeList_2 	= nodeList[actualNumber].ChildNodes;
				XmlAttributeCollection attributeList_2 = null;
				optionalKeyName = string.Empty;

				for(int intCount = 0; intCount < nodeList_2.Count; intCount++) {
					attributeList_2 	= nodeList_2[intCount].Attributes;

					optionalKeyName 	= "version";
					// Entries without a non-empty version attribute are dropped. Any missing
					// optional attribute keeps its default: empty strings, zero numbers, and
					// cashing none.
					if(attributeList_2[optionalKeyName] == null) continue;
					if(attributeList_2[optionalKeyName].Value == string.Empty) continue;

					stUpdateInfo mInfo 	= new stUpdateInfo();
					mInfo.key			= string.Empty;
					mInfo.fileName		= string.Empty;
					mInfo.addressName	= string.Empty;
					mInfo.completeName	= string.Empty;
					mInfo.time			= string.Empty;

					optionalKeyName		= "buildVersion";
					if(attributeList_2[optionalKeyName] != null) {
						if(attributeList_2[optionalKeyName].Value != string.Empty) {
							mInfo.buildVersion	= int.Parse(attributeList_2[optionalKeyName].Value);
						}
					}
					optionalKeyName		= "version";
					if(attributeList_2[optionalKeyName] != null) {
						if(attributeList_2[optionalKeyName].Value != string.Empty) {
							mInfo.version	= int.Parse(attributeList_2[optionalKeyName].Value);
						}
					}
					optionalKeyName		= "key";
					if(attributeList_2[optionalKeyName] != null) {
						if(attributeList_2[optionalKeyName].Value != string.Empty) {
							mInfo.key	= attributeList_2[optionalKeyName].Value;
						}
					}
					optionalKeyName		= "fileName";
					if(attributeList_2[optionalKeyName] != null) {
						if(attributeList_2[optionalKeyName].Value != string.Empty) {
							mInfo.fileName	= attributeList_2[optionalKeyName].Value;
						}
					}
					optionalKeyName		= "fileSize";
					if(attributeList_2[optionalKeyName] != null) {
						if(attributeList_2[optionalKeyName].Value != string.Empty) {
							mInfo.fileSize	= long.Parse(attributeList_2[optionalKeyName].Value);
						}
					}
					optionalKeyName		= "addressName";
					if(attributeList_2[optionalKeyName] != null) {
						if(attributeList_2[optionalKeyName].Value != string.Empty) {
							mInfo.addressName	= attributeList_2[optionalKeyName].Value;
						}
					}
					optionalKeyName		= "addressSize";
					if(attributeList_2[optionalKeyName] != null) {
						if(attributeList_2[optionalKeyName].Value != string.Empty) {
							mInfo.addressSize	= long.Parse(attributeList_2[optionalKeyName].Value);
						}
					}
					optionalKeyName		= "completeName";
					if(attributeList_2[optionalKeyName] != null) {
						if(attributeList_2[optionalKeyName].Value != string.Empty) {
							mInfo.completeName	= attributeList_2[optionalKeyName].Value;
						}
					}
					optionalKeyName		= "completeSize";
					if(attributeList_2[optionalKeyName] != null) {
						if(attributeList_2[optionalKeyName].Value != string.Empty) {
							mInfo.completeSize	= long.Parse(attributeList_2[optionalKeyName].Value);
						}
					}
					optionalKeyName		= "time";
					if(attributeList_2[optionalKeyName] != null) {
						if(attributeList_2[optionalKeyName].Value != string.Empty) {
							mInfo.time	= attributeList_2[optionalKeyName].Value;
						}
					}
					optionalKeyName		= "cashing";
					if(attributeList_2[optionalKeyName] != null) {
						if(attributeList_2[optionalKeyName].Value != string.Empty) {
							// The value is parsed as a byte and cast, so "0" gives none and "1"
							// gives cashing; other numbers give values outside the two named
							// members.
							mInfo.cashing = (e_Cashing)byte.Parse(attributeList_2[optionalKeyName].Value);
						}
					}
					mInfo.type 			= stUpdateInfo.e_Type.patch;
					// The entry's type comes from its parent element's name, so an item inside
					// <scene> becomes a scene entry.
					switch(nodeList[actualNumber].Name) {
					case "patch": mInfo.type = stUpdateInfo.e_Type.patch;break;
					case "scene": mInfo.type = stUpdateInfo.e_Type.scene;break;
					case "xml": mInfo.type = stUpdateInfo.e_Type.xml;break;
					case "file": mInfo.type = stUpdateInfo.e_Type.file;break;
					}
					if(!tblUpdateVersion.ContainsKey(mInfo.type))
						tblUpdateVersion.Add(mInfo.type, new Dictionary<string, stUpdateInfo>());
					// Keys must be unique within a type; a duplicate throws ArgumentException.
					// Entries without a key attribute share the empty key, so a second one throws.
					tblUpdateVersion[mInfo.type].Add(mInfo.key, mInfo);
				}
				break;
				#endregion
			}
		}
		// Empties the caller's XmlDocument; the null assignment below only clears the local
		// parameter.
		xml.RemoveAll();
		xml = null;
	}

	//현재 버전정보와 패치정보를 비교해 다운로드 해야할 번들이 있는지 조사함
	private static bool CheckThisFileDownload(ResourceSwitcher.stUpdateInfo updateInfo) {
		// Cashing entries are always fetched, since they live in Unity's cache rather than as
		// files the size check could inspect.
		if(updateInfo.cashing == e_Cashing.cashing) return true;

		// A change in the saved version code makes every entry download, whatever its file state.
		if(CSingleton<CGlobalUI>.Instance.strSavedGoogleAssetBundleVersionCode != GetCurrentVersionCode()) {	
			return true;
		}
		// For example, an entry with completeSize 2048 whose local file has 2000 bytes is
		// downloaded; one with a matching size and an unchanged previous version is not.
		FileInfo mInfo = new FileInfo(sPersistentDataPath + updateInfo.completeName);
		if(!mInfo.Exists) 
			return true;
		if(updateInfo.completeSize != mInfo.Length)
			return true;

		// Entries absent from the previous list pass this check, so a new entry whose file already
		// exists with the right size is not downloaded.
		if(tblPreviousUpdateInfo.ContainsKey(updateInfo.type) && tblPreviousUpdateInfo[updateInfo.type].ContainsKey(updateInfo.key) == true ) {
			if(tblPreviousUpdateInfo[updateInfo.type][updateInfo.key].version != updateInfo.version) 
				return true;
		}
		return false;
	}

	//버전패치
	public static IEnumerator DownloadPatch()
	{
		int mDownLoadFileCount 	= 0;
		List<stUpdateInfo> lst 	= new List<stUpdateInfo>();
		long mTotalFileSize		= 0;
		long mCurrentFileSize	= 0;

		// The download count and total size are summed during selection, before any request
		// starts.
		foreach (stUpdateInfo.e_Type key1 in tblUpdateInfo.Keys ) {
			foreach (string key2 in tblUpdateInfo[key1].Keys ) {
				if(CheckThisFileDownload(tblUpdateInfo[key1][key2])) {
					lst.Add(tblUpdateInfo[key1][key2]);
					mDownLoadFileCount++;
					mTotalFileSize += tblUpdateInfo[key1][key2].completeSize;
				}
			}
		}
		string taget = "파일 없음";
		foreach (stUpdateInfo theFile in lst) {
			// Entries of type file are selected but never requested in this loop.
			if(theFile.type == stUpdateInfo.e_Type.file) continue;
			string _targetPath 		= sAddressPath + "/" + theFile.addressName;
			string _filePath 		= sPersistentDataPath + theFile.addressName;
			// _strId exposes "key version" of the bundle being fetched, for the UI to show.
			taget = theFile.key + " " + theFile.version;
			_strId = taget;

			UnityEngine.Caching.CleanCache();
			using(WWW www = WWW.LoadFromCacheOrDownload(_targetPath, theFile.version))
			{
				yield return www;
				// The first failed request stops the whole patch: later bundles are not fetched
				// and _bdoneDownloadPatch stays false.
				if(www.error != null) {
					_bPatchFailed = true;
					yield break;
				}
				continue;
			}
		}

		lst.Clear();
		lst 					= null;
		// Adopting the saved code means the next CheckThisFileDownload no longer forces every
		// entry on that condition.
		sCurrentVersionCode 	= CSingleton<CGlobalUI>.Instance.strSavedGoogleAssetBundleVersionCode;
		_bdoneDownloadPatch = true;
	}

	//씬 이름을 입력받아 에셋번들 목록에 존재하는지 조사 미 다운로드 번들기술씨 다운로드를 함.(즉시)
	public static void CheckSceneInvalid(string sceneName) {
		// Returns silently when the version list had no scene entries, which includes the
		// Resources mode case where no list was loaded.
		if(!tblUpdateInfo.ContainsKey(stUpdateInfo.e_Type.scene)) return;
		if(eModeValue == eMode.eAssetbundle)
		{
			stUpdateInfo theSceneInfo = GetSceneUpdateInfo(sceneName);
			if(string.IsNullOrEmpty(theSceneInfo.key)) 
				return;
			// Bundles built for a different build version than GetBuildVersion are left unloaded.
			if(theSceneInfo.buildVersion != GetBuildVersion()) 
				return;
			// Only entries not marked cashing are opened, and synchronously from the completed
			// file in the persistent folder; AddAssetBundle ignores a null result when the file
			// cannot be opened.
			if(theSceneInfo.cashing == e_Cashing.none && !mAssetBundles.ContainsKey(theSceneInfo.key) ) {
				AssetBundle theBundle	= AssetBundle.CreateFromFile(sPersistentDataPath + theSceneInfo.completeName);
				AddAssetBundle(theSceneInfo, theBundle);
			}
		}
	}

	//프리팹 이름을 입력받아 에셋번들 목록에 존재하는지 조사 미 다운로드 번들기술씨 다운로드를 함.(즉시)
	public static string CheckPrefabInvalid(string fullPrefabName) {
		// The returned key is what Load uses to find the bundle in mAssetBundles; empty means no
		// bundle applies.
		if(!tblUpdateInfo.ContainsKey(stUpdateInfo.e_Type.patch)) return string.Empty;
		if(eModeValue == eMode.eAssetbundle)
		{
			stUpdateInfo theSceneInfo = GetPrefabUpdateInfo(fullPrefabName);
			if(string.IsNullOrEmpty(theSceneInfo.key)) 
				return string.Empty;
			if(theSceneInfo.cashing == e_Cashing.none && !mAssetBundles.ContainsKey(theSceneInfo.key) ) {
				AssetBundle theBundle	= AssetBundle.CreateFromFile(sPersistentDataPath + theSceneInfo.completeName);
				AddAssetBundle(theSceneInfo, theBundle);
			}
			return theSceneInfo.key;
		} else {
			return string.Empty;
		}
	}

	//씬 이름을 입력받아 UpdateInfo를 반환합니다.
	public static stUpdateInfo GetSceneUpdateInfo(string sceneName) {
		// Indexes the scene table directly, so it throws KeyNotFoundException when the list had no
		// scene entries; CheckSceneInvalid checks this first. An unknown name returns a default
		// struct with a null key.
		if(tblUpdateInfo[stUpdateInfo.e_Type.scene].ContainsKey(sceneName)) {
			return tblUpdateInfo[stUpdateInfo.e_Type.scene][sceneName];
		} else {
			return new stUpdateInfo();
		}
	}

	//xml 이름을 입력받아 UpdateInfo를 반환합니다.
	public static stUpdateInfo GetXmlUpdateInfo(string fileName) {
		// Same lookup for xml entries, with no guard: the list must contain an xml group or this
		// throws.
		if(tblUpdateInfo[stUpdateInfo.e_Type.xml].ContainsKey(fileName)) {
			return tblUpdateInfo[stUpdateInfo.e_Type.xml][fileName];
		} else {
			return new stUpdateInfo();
		}
	}

	//프리팹 이름을 입력받아 UpdateInfo를 반환합니다.
	public static stUpdateInfo GetPrefabUpdateInfo(string fullPrefabName) {
		if(!tblUpdateInfo.ContainsKey(stUpdateInfo.e_Type.patch))
			return new stUpdateInfo();
		// Builds the bundle key from the folder part and the name of the last folder. For
		// "Prefabs/zSound/Hit" the loop yields "Prefabs/zSound/", then "zSound" is appended,
		// giving "Prefabs/zSound/zSound". The path needs at least one slash, or mName.Length-2 is
		// out of range.
		string[] mName 	= fullPrefabName.Split('/');
		string mTemp	= string.Empty;
		for(int i = 0; i < mName.Length - 1; i++) {
			mTemp	+= mName[i] + "/";
		}
		
		mTemp	+=mName[mName.Length-2];

		if(tblUpdateInfo[stUpdateInfo.e_Type.patch].ContainsKey(mTemp)) {
			return tblUpdateInfo[stUpdateInfo.e_Type.patch][mTemp];
		} else {
			return new stUpdateInfo();
		}
	}
	
	//다운로드한 에셋번들을 팩토리에 삽입 합니다.
	public static void AddAssetBundle(stUpdateInfo target_updateInfo, AssetBundle assetBundle) {
		// The first bundle stored under a key is kept. A later bundle with the same key is not
		// stored. Each patch bundle's materials get their shaders looked up again by name.
		if(assetBundle == null) return;
		if(!mAssetBundles.ContainsKey(target_updateInfo.key)) {
			mAssetBundles.Add(target_updateInfo.key, assetBundle);
		}
		if(target_updateInfo.type == stUpdateInfo.e_Type.patch) {
			//현재 프로젝트에서 사용하는 shader 형식에 의해 재할당 합니다. Findshader로 재 할당 하지 않으면 렌더 순서 정렬 오류가 발생합니다.
			UnityEngine.Object[]	assetMaterialObject = assetBundle.LoadAll(typeof(Material));
			// LoadAll with typeof(Material) returns only materials, so each element casts to
			// Material. This refresh also runs when the bundle itself was not stored because its
			// key was already present.
			foreach(Material mat in assetMaterialObject) {
				string matShader = mat.shader.name;
				Shader updatedShader = Shader.Find(matShader);
				if (updatedShader != null)
					mat.shader = updatedShader;
				else {
					Debug.LogWarning("unable to refresh shader: " + matShader + " in material "+mat.name);
				}
			}
		}
	}

	//캐싱했던 번들을 다운로드 합니다.
	public static IEnumerator DownLoadAssetBundleOnce(stUpdateInfo updateInfo) {
		ResourceSwitcher.stUpdateInfo theTag;
		
		// Entries without a key, such as the defaults returned by the Get...UpdateInfo methods,
		// end the coroutine at once.
		if(updateInfo.key == string.Empty) {
			yield break;
		}
		
		theTag = updateInfo;

		Debug.Log("Bundle Information");
		Debug.Log("Name : " + theTag.key);
		Debug.Log("FileName : " + theTag.fileName);
		Debug.Log("Version : " + theTag.version.ToString());
		Debug.Log("completeName : " + theTag.completeName);
		Debug.Log("FileAddress : " + sAddressPath + "/" + theTag.addressName);

		// The version picks the cache entry, as in DownloadAndCacheVersion: a cached version loads
		// locally, another version is downloaded.
		WWW www = WWW.LoadFromCacheOrDownload(sAddressPath + "/" + theTag.addressName, theTag.version);
		yield return www;
		UnityEngine.AssetBundle tempDataBundle = www.assetBundle;

		// A failed download ends the coroutine without setting m_bAssetbunndleDownLoadLevelsOK, so
		// callers waiting on that flag keep waiting.
		if(tempDataBundle == null) yield break;

		// Non-cashing bundles are only fetched to fill the cache and are unloaded right away.
		// Cashing bundles stay loaded but are not added to mAssetBundles here.
		if(theTag.cashing == e_Cashing.none) {
			//받은 첫번째 번들 네트워크 삭제
			tempDataBundle.Unload(true);
		}
		m_bAssetbunndleDownLoadLevelsOK = true;
	}
	#region Property Setting
	/// <summary>
	/// Plain flag storage; nothing in this class reads or sets it besides the accessor.
	/// </summary>
	public static bool BuikdUpdateStart {
		set {
			bBuikdUpdateStart = value;
		}
		get {
			return bBuikdUpdateStart;
		}
	}

	public static bool BuikdUpdateComplete {
		set {
			bBuikdUpdateComplete = value;
		}
		get {
			return bBuikdUpdateComplete;
		}
	}

	public static bool Restart {
		set {
			bRestart = value;
		}
		get {
			return bRestart;
		}
	}

	/// <summary>
	/// Read-only; sServerIp is private and this class never assigns it, so the value stays at its
	/// initial empty string.
	/// </summary>
	public static string ServerIp {
		get {
			return sServerIp;
		}
	}

	public static string ServerPath {
		get {
			return sPatchPath;
		}
	}

	/// <summary>
	/// Read-only progress values with no assignment in this class, so they stay 0 unless changed
	/// elsewhere in it.
	/// </summary>
	public static float CompletedProccessValue {
		get {
			return fCompletedProccessValue;
		}
	}

	public static float TotalProccessValue {
		get {
			return fTotalProccessValue;
		}
	}

	/// <summary>
	/// Flags for callers to mark the version check and the patch download as running; the
	/// coroutines here do not touch them.
	/// </summary>
	public static bool Processing_CheckPatchVersion {
		set {
			bProcessing_CheckPatchVersion = value;
		}
		get {
			return bProcessing_CheckPatchVersion;
		}
	}

	public static bool Processing_PatchDownload {
		set {
			bProcessing_PatchDownload = value;
		}
		get {
			return bProcessing_PatchDownload;
		}
	}
	#endregion

	#region Method
	/// <summary>
	/// Returns null for keys that LoadDefaultSettingXML has not added, namely anything other than
	/// "patch", "version" and "chat" unless added earlier.
	/// </summary>
	public static DefaultSetting GetDefaultSetting(string key) {
		if(tblDefaultSetting.ContainsKey(key)) {
			return tblDefaultSetting[key];
		}
		return null;
	}

	/// <summary>
	/// Fixed value compared with each scene entry's buildVersion in CheckSceneInvalid.
	/// </summary>
	public static int GetBuildVersion() {
		return 2;
	}

	public static string GetCurrentVersionName() {
		return sCurrentVersionName;
	}

	public static void SetCurrentVersionName(string versionName) {
		sCurrentVersionName = versionName;
	}

	/// <summary>
	/// Compared by CheckThisFileDownload with the code saved on CGlobalUI; a mismatch forces every
	/// entry to download.
	/// </summary>
	public static string GetCurrentVersionCode() {
		return sCurrentVersionCode;
	}

	public static void SetCurrentVersionCode(string versionCode) {
		sCurrentVersionCode = versionCode;
	}

	public static string GetPackageName() {
		return sPackageName;
	}

	public static void SetPackageName(string packageName) {
		sPackageName = packageName;
	}

	/// <summary>
	/// Replaces the base URL for all later requests. Init in asset bundle mode assigns the address
	/// too, so a value set before Init is overwritten there.
	/// </summary>
	public static void SetAddress(string value) {
		sAddressPath = value;
	}

	/// <summary>
	/// Changing the mode switches how Load resolves assets at once, but the paths computed in Init
	/// stay as they were.
	/// </summary>
	public static eMode Mode {
		set {
			eModeValue = value;
		}
		get {
			return eModeValue;
		}
	}

	#endregion
	#region Inner Class
	/// <summary>
	/// Describes one entry of the version list. key names it in tblUpdateInfo and mAssetBundles,
	/// addressName is its remote path under sAddressPath, completeName is its local file under
	/// sPersistentDataPath, completeSize is the size that file must have, and version is the Unity
	/// cache version used for download.
	/// </summary>
	public struct stUpdateInfo {
		public enum e_Type {
			patch,
			scene,
			xml,
			file,
			max
		}
		public e_Type type;
		public int buildVersion;
		public int version;
		public string key;
		public string fileName;
		public long fileSize;
		public string addressName;
		public long addressSize;
		public string completeName;
		public long completeSize;
		public string time;
		public e_Cashing cashing;
	}

	/// <summary>
	/// Entries marked cashing are served through Unity's bundle cache and always fetched in
	/// DownloadPatch. Entries marked none are read from their completed file in the persistent
	/// folder.
	/// </summary>
	public enum e_Cashing {
		none,
		cashing
	}
	#endregion
	#region Enum
	/// <summary>
	/// eResources loads everything through Resources.Load. eAssetbundle loads "Prefabs/zSound"
	/// paths from bundles and everything else from Resources.
	/// </summary>
	public enum eMode {
		eResources,
		eAssetbundle,
	}

	#endregion
}
