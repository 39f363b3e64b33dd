/*
 * Keeps a name-keyed cache of Unity AudioSources and plays, stops, mutes and sets volume on them
 * by name. It also rotates background music according to the game state and holds a per-id table
 * of character and monster sound names read from XML. Every playback method first resolves a name
 * through GetAudioSource, which fills the shared curAudioSource field from the cache or by
 * instantiating a prefab under Prefabs/zSound, and then acts on that field, so the lookup must
 * come right before the use. Update loads the root sound prefab, drives the BGM rotation for the
 * current state and plays delayed sounds whose deadline has passed. Name prefixes decide which
 * tracked BGM or ambient sound a new one replaces, and name substrings decide which mute and
 * volume groups a source belongs to.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class CSoundControl : CControl
{
    /// <summary>
    /// A sound queued by Play(name, delayTime) and played later by Update.
    /// </summary>
    public class CDelaySound
    {
        public string soundName;
        /// <summary>
        /// An absolute Time.time deadline rather than a duration. Play(name, 2) called at Time.time
        /// 10.5 stores 12.5.
        /// </summary>
        public float delay;
    }

    /// <summary>
    /// The scene object named "AudioSource" that freshly instantiated sources are parented under.
    /// It is looked up lazily in SetAudioSource and reset by RemoveFile.
    /// </summary>
    private GameObject audioSource_Root = null;

    /// <summary>
    /// Shared cursor set by GetAudioSource and read right after by the caller. Stop, StopLastBGM,
    /// StopLastFan and RemoveFile reset it to null, which forces the next lookup to go through the
    /// map.
    /// </summary>
    private AudioSource curAudioSource = null;

    /// <summary>
    /// Set only after the root prefab loads. Until then Update skips all BGM and delayed-sound
    /// work.
    /// </summary>
    private bool isLoadSoundRoot = false;

    private List<CDelaySound> list_DelaySound = new List<CDelaySound>();

    /// <summary>
    /// When true, Update neither starts action BGM nor map BGM during gameplay.
    /// </summary>
    public bool _SoundEffectControl = false;

    /// <summary>
    /// Keyed by GameObject name. A null value means the Unity object was destroyed or the entry was
    /// dropped, and lookups evict such entries.
    /// </summary>
    public Dictionary<string, AudioSource> dicAudioSource_Map = new Dictionary<string, AudioSource>();

    /// <summary>
    /// Names of the currently tracked BGM and ambient sound. SaveLastBGM_fan stops the old one
    /// before recording a new one.
    /// </summary>
    private string last_BGM = string.Empty;

    private string last_fan = string.Empty;

    /// <summary>
    /// Each rotation cursor starts at the last title, so the first rotation step wraps to index 0.
    /// This indexing requires each CDefine title array to be non-empty when the object is
    /// constructed.
    /// </summary>
    private string curLoginBGM = CDefine.loginBGMTitle[CDefine.loginBGMTitle.Length - 1];

    private string curBGM_Name = CDefine.mainBGMTitle[CDefine.mainBGMTitle.Length - 1];

    private string strGamePlayBGM = string.Empty;

    private string str_actionBGM = string.Empty;

    private string curResultBGM = CDefine.resultBGMTitle[CDefine.resultBGMTitle.Length - 1];

    /// <summary>
    /// Sound names per id, filled by LoadSoundTable from the "index" attribute of each row.
    /// </summary>
    private Dictionary<int, stSoundTable> dic_soundTable = new Dictionary<int, stSoundTable>();

    public CSoundControl(EControlID id, float initializeTime) : base(id, initializeTime) { }

    /// <summary>
    /// The game's current state, as the number the BGM rotation compares with.
    /// </summary>
    private int curUpdateState
    {
        get { return (int)CSingleton<CState>.Instance.GameState; }
    }

    /// <summary>
    /// The order matters: Clear and ClearSound use the list and the map, so they must run before
    /// those fields are nulled. Any call on this object after OnDestroy would hit the null fields.
    /// </summary>
    public override void OnDestroy()
    {
        Clear();
        list_DelaySound = null;
        ClearSound();
        dicAudioSource_Map = null;
    }

    /// <summary>
    /// The keys are copied first because removing from a Dictionary while enumerating its Keys
    /// throws InvalidOperationException. The map is emptied but the AudioSource objects themselves
    /// are left alone.
    /// </summary>
    private void ClearSound()
    {
        List<string> ListString = new List<string>();
        foreach (string key_ in dicAudioSource_Map.Keys)
        {
            ListString.Add(key_);
        }

        for (int i = 0; i < ListString.Count; ++i)
        {
            dicAudioSource_Map[ListString[i]] = null;
            dicAudioSource_Map.Remove(ListString[i]);
        }

        dicAudioSource_Map.Clear();
        ListString.Clear();
        ListString = null;
    }

    public override void Init() { }

    /// <summary>
    /// Reads the sound table shipped in StreamingAssets.
    /// </summary>
    public override System.Collections.IEnumerator LoadFromFile()
    {
        // Hands LoadSoundTable to the inherited LoadStreamingTable together with the table name
        // "sound".
        return LoadStreamingTable("sound", LoadSoundTable);
    }

    /// <summary>
    /// Reads the children of the root element. Only "pc" and "mon" sections are parsed, and every
    /// other element name is ignored. Each row in a section becomes one stSoundTable entry that
    /// maps attribute names to sound names.
    /// </summary>
    void LoadSoundTable(XmlDocument doc_)
    {
        XmlElement xmlRoot = doc_.DocumentElement;
        XmlNodeList childNodes = xmlRoot.ChildNodes;
        for (int i = 0; i < childNodes.Count; i++)
        {
            string sElementName = childNodes[i].Name;
            switch (sElementName)
            {
                case "pc":
                    {
                        XmlNodeList nodelist__ = childNodes[i].ChildNodes;
                        XmlAttributeCollection attrlist__ = null;
                        string sAttribute__ = string.Empty;
                        for (int j = 0; j < nodelist__.Count; j++)
                        {
                            attrlist__ = nodelist__[j].Attributes;

                            // Rows without a non-empty index are skipped entirely. int.Parse below
                            // throws on a non-numeric index, and that ends the whole load.
                            sAttribute__ = "index";
                            if (attrlist__[sAttribute__] == null ||
                                attrlist__[sAttribute__].Value == string.Empty)
                                continue;

                            stSoundTable info = new stSoundTable();
                            info.dicSNDfile = new Dictionary<string, string>();

                            sAttribute__ = "index";
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty)
                                info.iID = int.Parse(attrlist__[sAttribute__].Value);
                            // Each fixed attribute that is present and non-empty is stored under
                            // its own attribute name. That name is the key GetMotionSound later
                            // looks up.
                            sAttribute__ = "name";
                            if (attrlist__[sAttribute__] != null &&
                            attrlist__[sAttribute__].Value != string.Empty &&
                        info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "조준";
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "발사";
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "타격";
                            if (attrlist__[sAttribute__] != null && 
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "걷기";
                            if (attrlist__[sAttribute__] != null && 
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "달리기";
                            if (attrlist__[sAttribute__] != null && 
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);


                            sAttribute__ = "회피";
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "시작대사";
                            if (attrlist__[sAttribute__] != null && 
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "피격";
                            if (attrlist__[sAttribute__] != null && 
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "사망";
                            if (attrlist__[sAttribute__] != null && 
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "사망직전";
                            if (attrlist__[sAttribute__] != null && 
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "PVP시작1";
                            if (attrlist__[sAttribute__] != null && 
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "PVP시작2";
                            if (attrlist__[sAttribute__] != null && 
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "PVP파이트";
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            // When an index repeats, the first row wins. Later rows with the same
                            // index are built but never stored.
                            if (dic_soundTable.ContainsKey(info.iID) == false)
                                dic_soundTable.Add(info.iID, info);

                            // The numbered attack attributes are read after the entry is stored.
                            // They still show up through the table because they go into the same
                            // dicSNDfile dictionary object. Numbering starts at 1 and stops at the
                            // first missing or empty number: with 1 and 2 present and 3 absent,
                            // two keys are added; with 1 absent, none are added, even if 2 exists.
                            byte bindex = 1;
                            sAttribute__ = "공격" + bindex;
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty)
                            {
                                while (attrlist__[sAttribute__] != null && attrlist__[sAttribute__].Value != string.Empty)
                                {
                                    info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                                    sAttribute__ = "공격" + (bindex += 1);
                                }
                            }
                        }
                    }
                    break;
                // Monster rows follow the same rules as pc rows, with a different fixed set of
                // attribute names and the same numbered attack keys.
                case "mon":
                    {
                        XmlNodeList nodelist__ = childNodes[i].ChildNodes;
                        XmlAttributeCollection attrlist__ = null;
                        string sAttribute__ = string.Empty;
                        for (int j = 0; j < nodelist__.Count; j++)
                        {
                            attrlist__ = nodelist__[j].Attributes;

                            sAttribute__ = "index";
                            if (attrlist__[sAttribute__] == null ||
                                attrlist__[sAttribute__].Value == string.Empty)
                                continue;

                            stSoundTable info = new stSoundTable();
                            info.dicSNDfile = new Dictionary<string, string>();

                            sAttribute__ = "index";
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty)
                                info.iID = int.Parse(attrlist__[sAttribute__].Value);

                            sAttribute__ = "name";
                            if (attrlist__[sAttribute__] != null && 
                                attrlist__[sAttribute__].Value != string.Empty && 
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "생성";
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "사망";
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "피격";
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "걷기";
                            if (attrlist__[sAttribute__] != null && 
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "달리기";
                            if (attrlist__[sAttribute__] != null && 
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "기상";
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "소환";
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "충돌";
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "도망";
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "점프시작";
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            sAttribute__ = "점프끝";
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty &&
                                info.dicSNDfile.ContainsKey(sAttribute__) == false)
                                info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                            // Duplicate indexes are shared across both sections: a monster row
                            // whose index is already used by a pc row is not stored.
                            if (dic_soundTable.ContainsKey(info.iID) == false)
                                dic_soundTable.Add(info.iID, info);

                            byte bindex = 1;
                            sAttribute__ = "공격" + bindex;
                            if (attrlist__[sAttribute__] != null &&
                                attrlist__[sAttribute__].Value != string.Empty)
                            {
                                while (attrlist__[sAttribute__] != null && attrlist__[sAttribute__].Value != string.Empty)
                                {
                                    info.dicSNDfile.Add(sAttribute__, attrlist__[sAttribute__].Value);

                                    sAttribute__ = "공격" + (bindex += 1);
                                }
                            }
                        }
                    }
                    break;
            }
        }
    }

	/// <summary>
	/// Runs on every Update until it succeeds. A missing prefab leaves the flag false, so the load
	/// is retried each frame.
	/// </summary>
	public void LoadSoundRoot()
	{
        if (isLoadSoundRoot == false)
        {
            string resFullPath__ = "Prefabs/zSound/Sound_Root";
            Object prefab = ResourceSwitcher.Load(resFullPath__);
            if (prefab == null)
                return;

            GameObject soundRoot__ = Object.Instantiate(prefab) as GameObject;
            Object.DontDestroyOnLoad(soundRoot__);	// 자동 삭제 되지 않도록한다

            // Inactive children are included. Only exact AudioSource types are registered, and the
            // first source with a given name wins over later duplicates.
            AudioSource[] arrAudioSource__ = soundRoot__.GetComponentsInChildren<AudioSource>(true);
            for (int i = 0; i < arrAudioSource__.Length; ++i)
            {
                if (IsAudioSourceType(arrAudioSource__[i]) == false)
                    continue;

                if (dicAudioSource_Map.ContainsKey(arrAudioSource__[i].name) == true)
                    continue;

                dicAudioSource_Map.Add(arrAudioSource__[i].name, arrAudioSource__[i]);
            }

            isLoadSoundRoot = true;
        }
	}

    /// <summary>
    /// Registers the exact AudioSources of another prefab the same way LoadSoundRoot does, without
    /// replacing names already in the map.
    /// </summary>
    public void AddFile(GameObject prefab)
    {
        AudioSource[] arrAudioSource__ = prefab.GetComponentsInChildren<AudioSource>(true);
        for (int i = 0; i < arrAudioSource__.Length; ++i)
        {
            if (IsAudioSourceType(arrAudioSource__[i]) == false)
                continue;

            if (dicAudioSource_Map.ContainsKey(arrAudioSource__[i].name) == true)
                continue;

            dicAudioSource_Map.Add(arrAudioSource__[i].name, arrAudioSource__[i]);
        }

        // Asks the option control to InitVolume after registration, so the new sources are in the
        // map when that runs.
        COptionControl pc__ = (COptionControl)CSingleton<CClient>.Instance.Control(EControlID.CI_OPTION_CONTROL);
        pc__.InitVolume();

    }

    /// <summary>
    /// Only drops the map entries and destroys nothing; names that are not in the map are ignored.
    /// </summary>
    public void RemoveFile(List<string> files)
    {
        for (int i = 0; i < files.Count; ++i)
        {
            if (dicAudioSource_Map.ContainsKey(files[i]) == false)
                continue;
            dicAudioSource_Map[files[i]] = null;
            dicAudioSource_Map.Remove(files[i]);
        }

        // Resets both cursors so the next lookup re-resolves the source and re-finds the parent
        // object by name.
        curAudioSource = null;
        audioSource_Root = null;
    }

    /// <summary>
    /// Does nothing until the root prefab has loaded. BGM is chosen only after the client reports
    /// that its default settings are loaded.
    /// </summary>
    public override void Update()
    {
        LoadSoundRoot();

        if (isLoadSoundRoot == false)
            return;

        // 환경음, BGM 관리를 한다
        if ((CSingleton<CClient>.Instance != null) && CSingleton<CClient>.Instance.IsLoadDefaultSettingComplete() == true)
        {
            // DUNGEON_SELECT_STATE (only when GameState is above 1) and SLOT_STATE rotate title
            // BGM. GAMEPLAY_STATE with an initialized CGamePlay prefers action BGM, and falls back
            // to map BGM only when the map has no action BGM. Every other state except LOGIN_STATE
            // rotates main BGM, and LOGIN_STATE gets nothing here.
            if ((curUpdateState == (int)CDefine.DUNGEON_SELECT_STATE) ||
                (curUpdateState == (int)CDefine.SLOT_STATE))
            {
                if (curUpdateState == (int)CDefine.DUNGEON_SELECT_STATE && (1 < (int)CSingleton<CState>.Instance.GameState))
                {
                    UpdateTitleBGM();
                }
                else if (curUpdateState == (int)CDefine.SLOT_STATE)
                {
                    UpdateTitleBGM();
                }
            }
            else if (curUpdateState == (int)CDefine.GAMEPLAY_STATE && (CSingletonMono<CGamePlay>.Instance != null) && CSingletonMono<CGamePlay>.Instance.IsInit() == true)
            {
                // 액션 효과가 있는 맵은 우선순위를 높게준다 ( 맵 브금과 별개 )
                if (_SoundEffectControl == false && UpdateActionBGM() == false)
                    UpdateGamePlayBGM();
            }
            else if (curUpdateState != (int)CDefine.LOGIN_STATE)
            {
                UpdateMainBGM();
            }
        }

        //동기화를 위한 딜레이 사운드 밎 임시 사운드 재생
        CDelaySound tempDelay = null;
        // The index advances only when nothing was removed, because RemoveAt shifts the next entry
        // into the current slot. Null entries, which the public Dic_DelaySound setter can supply,
        // are stepped over and left in place.
        int Count__ = 0;
        while (Count__ < list_DelaySound.Count)
        {
            tempDelay = list_DelaySound[Count__];
            if (tempDelay != null)
            {
                // A due sound plays through Play(name). That call re-runs SaveLastBGM_fan and the
                // mute check at play time, not at queue time.
                if (tempDelay.delay <= Time.time)
                {
                    Play(tempDelay.soundName);

                    list_DelaySound[Count__] = null;
                    list_DelaySound.RemoveAt(Count__);
                }
                else
                    ++Count__;
            }
            else
                ++Count__;
        }
    }

    public void Clear()
    {
        ClearDelaySound();
    }

    /// <summary>
    /// list_DelaySound.Clear() at the end empties whatever the loop left behind, so the list is
    /// always empty on return.
    /// </summary>
    public void ClearDelaySound()
    {
        for (int i = 0; i < list_DelaySound.Count; ++i)
        {
            list_DelaySound.RemoveAt(i);
        }
        list_DelaySound.Clear();
    }

    /// <summary>
    /// Removes every queued delayed entry with this exact name and leaves sounds that are already
    /// playing untouched.
    /// </summary>
    public void Delete(string soundName)
    {
        CDelaySound tempDelay = null;
        int Count__ = 0;
        while (Count__ < list_DelaySound.Count)
        {
            tempDelay = list_DelaySound[Count__];
            if (tempDelay != null)
            {
                if (tempDelay.soundName == soundName)
                {
                    list_DelaySound[Count__] = null;
                    list_DelaySound.RemoveAt(Count__);
                }
                else
                    ++Count__;
            }
            else
                ++Count__;
        }
    }

    /// <summary>
    /// 사운드 파일인가 체크한다
    /// </summary>
    public bool IsAudioSourceType(AudioSource audioSource_)
    {
        // The comparison needs the exact type, so subclasses of AudioSource are rejected.
        System.Object clsObj__ = audioSource_;
        System.Type stType__ = clsObj__.GetType();

        if (stType__ == typeof(AudioSource))
            return true;

        return false;
    }

	/// <summary>
	/// Returns null when the name is empty or its prefab cannot be loaded. On success the returned
	/// source is also left in curAudioSource for the caller.
	/// </summary>
	public AudioSource GetAudioSource(string audioSourceName)
	{
        if (SetAudioSource(audioSourceName))
        {
            return curAudioSource;
        }
        return null;
	}
	
	/// <summary>
	/// Resolution order: the current cursor, then the map cache, then instantiating
	/// Prefabs/zSound/&lt;name&gt;. A destroyed source found in the map is evicted and rebuilt from
	/// its prefab.
	/// </summary>
	bool SetAudioSource(string audioSourceName)
	{
        if (string.IsNullOrEmpty(audioSourceName) == true)
			return false;

        // Fast path for repeated calls on the same name, which skips the dictionary lookup.
        if (curAudioSource != null && curAudioSource.name == audioSourceName)
            return true;

        curAudioSource = null;

        /// 캐시 데이터 체크
        if (dicAudioSource_Map.ContainsKey(audioSourceName) == true)
        {
            curAudioSource = dicAudioSource_Map[audioSourceName];
            // Unity's overloaded == reports destroyed objects as null, so this catches sources
            // whose GameObject was destroyed, for example with its scene.
            if (curAudioSource == null)
            {
                dicAudioSource_Map.Remove(audioSourceName);
            }
            else
                return true;
        }

        /// 프리팹에서 데이터 만들기
        string resFullPath__ = "Prefabs/zSound/" + audioSourceName;
        Object prefab = ResourceSwitcher.Load(resFullPath__);
        if (prefab == null)
            return false;

        // The clone is renamed to the requested name so later cursor and map checks match. It is
        // parented under "AudioSource" only when an object with that name exists in the scene.
        GameObject clone = Object.Instantiate(prefab) as GameObject;

        AudioSource audioSource = clone.GetComponent(typeof(AudioSource)) as AudioSource;
        if (audioSource == null)
            return false;

        audioSource.name = audioSourceName;

        dicAudioSource_Map.Add(audioSourceName, audioSource);

        // 캐시를 만들었으면 반드시 cur에 등록시키도록 하자
        if (dicAudioSource_Map.ContainsKey(audioSourceName) == true)
        {
            curAudioSource = dicAudioSource_Map[audioSourceName];

            if (audioSource_Root == null)
                audioSource_Root = GameObject.Find("AudioSource");

            if (audioSource_Root != null)
                curAudioSource.gameObject.transform.parent = audioSource_Root.transform;

            return true;
        }

        return false;
    }

    /// <summary>
    /// 사운드 프로세스 - 이되네는 하나의 사운드만 재생할 수 있다. 
    /// </summary>
    /// <param name="audioSourceName_">파일 이름</param>
    public void AudioSourceSinglePlay(string audioSourceName_)
    {
        if (audioSourceName_ == null)
            return;

        if (audioSourceName_ == string.Empty)
            return;

        // Reaches this block only when GetAudioSource could not resolve the name. It then repeats
        // the prefab load under the same path and returns when that load also fails.
        if (GetAudioSource(audioSourceName_) == default(AudioSource))
        {
            /// 프리팹에서 데이터 만들기
            string resFullPath__ = "Prefabs/zSound/" + audioSourceName_;
            Object prefab = ResourceSwitcher.Load(resFullPath__);
            if (prefab == null)
                return;

            GameObject clone = Object.Instantiate(prefab) as GameObject;
            AudioSource audioSource = clone.GetComponent(typeof(AudioSource)) as AudioSource;
            if (audioSource == null)
                return;
            audioSource.name = audioSourceName_;

            dicAudioSource_Map.Add(audioSourceName_, audioSource);

            // 캐시를 만들었으면 반드시 cur에 등록시키도록 하자
            if (dicAudioSource_Map.ContainsKey(audioSourceName_) == true)
            {
                curAudioSource = dicAudioSource_Map[audioSourceName_];
            }
        }

        // A muted name returns before the GameObject is activated, so nothing starts.
        if (IsMute(audioSourceName_))
            return;

        curAudioSource.gameObject.SetActive(true);
        curAudioSource.Play();
    }

    /// <summary>
    /// Decides muting from the option control's BGM and FX switches and the name: the listed
    /// casings of "bgm" count as BGM, and any casing of "fx" counts as FX. A name matching neither
    /// is never muted here.
    /// </summary>
    bool IsMute(string audioSourceName_)
    {
        COptionControl cc = (COptionControl)CSingleton<CClient>.Instance.Control(EControlID.CI_OPTION_CONTROL);

        ///BGM 음소거 체크
        if (!cc.GetBGMSoundOn())
        {
            if (audioSourceName_.Contains("bgm") ||
                audioSourceName_.Contains("Bgm") ||
                audioSourceName_.Contains("BGm") ||
                audioSourceName_.Contains("BGM") ||
                audioSourceName_.Contains("bGM") ||
                audioSourceName_.Contains("bgM") ||
                audioSourceName_.Contains("bGm"))
                return true;
        }

        ///FX 음소거 체크
        if (!cc.GetFXSoundOn())
        {
            if (audioSourceName_.Contains("fx") ||
                audioSourceName_.Contains("Fx") ||
                audioSourceName_.Contains("fX") ||
                audioSourceName_.Contains("FX"))
                return true;
        }

        return false;
    }
    
    /// <summary>
    /// 사운드 라이브러리 - 겸사겸사.. 이사운드 플레이 중인지 체크
    /// </summary>
    public bool IsPlaying(string audioSourceName_)
    {
        // Also returns false when the source cannot be resolved, which the BGM rotation treats the
        // same as "finished".
        if (GetAudioSource(audioSourceName_) == default(AudioSource))
            return false;

        return curAudioSource.isPlaying;
    }
    
    /// <summary>
    /// 사운드 라이브러리 - 겸사겸사.. 이 사운드 길이
    /// </summary>
    public float GetSoundLength(string soundName)
    {
        // Returns 0 when the name cannot be resolved, otherwise the clip length in seconds.
        if (GetAudioSource(soundName) == default(AudioSource))
            return 0;

        return curAudioSource.clip.length;
    }

    /// <summary>
    /// 사운드 라이브러리 - bcast 재생 종료
    /// </summary>
    public void StopBcast()
    {
        // Only sources whose names contain "bcast" or "bcomm" are stopped.
        foreach (string name in dicAudioSource_Map.Keys)
        {
            if (name.Contains("bcast") || name.Contains("bcomm"))
            {
                // A destroyed source plays nothing; looking it up would evict and rebuild it
                // inside this enumeration.
                if (dicAudioSource_Map[name] == null)
                    continue;
                Stop(name);

            }

        }
    }
    /// <summary>
    /// 사운드 라이브러리 - bcast 재생 중인지 체크
    /// </summary>
    public bool IsBcastPlaying()
    {
        // Returns true at the first live broadcast source that is playing, and false when there is
        // none.
        foreach (string name in dicAudioSource_Map.Keys)
        {
            if (name.Contains("bcast") || name.Contains("bcomm"))
            {
                if (dicAudioSource_Map[name] == null)
                    continue;
                if (IsPlaying(name) == true)
                    return true; 
                
            }
            
        }
        return false;
    }

    #region 환경음,BGM 체크
    /// <summary>
    /// SaveLastBGM_fan must run before the lookup, because its Stop call clears curAudioSource.
    /// Replaying the current BGM name stops that source first and restarts it from the beginning.
    /// </summary>
    public void Play(string audioSourceName_)
    {
        SaveLastBGM_fan(audioSourceName_);

        if (GetAudioSource(audioSourceName_) == default(AudioSource))
            return;

        if (IsMute(audioSourceName_))
            return;

        curAudioSource.gameObject.SetActive(true);
        curAudioSource.Play();
    }

    /// <summary>
    /// With chk_ true, a source that is already playing is left alone. With chk_ false this behaves
    /// like Play(name).
    /// </summary>
    public void Play(string audioSourceName_, bool chk_)
    {
        if (GetAudioSource(audioSourceName_) == default(AudioSource))
            return;

        if (chk_ == true && curAudioSource.isPlaying == true)
            return;

        Play(audioSourceName_);
    }

    /// <summary>
    /// Follows the same steps as Play(string): track the BGM or ambient name, resolve, check mute,
    /// activate, play.
    /// </summary>
    public void PlayBGM(string audioSourceName_)
    {
        SaveLastBGM_fan(audioSourceName_);

        if (GetAudioSource(audioSourceName_) == default(AudioSource))
            return;

        if (IsMute(audioSourceName_))
            return;

        curAudioSource.gameObject.SetActive(true);
        curAudioSource.Play();
    }

    /// <summary>
    /// The name is tracked right away, so a previous BGM or ambient sound stops at queue time, and
    /// the new one is played by Update once Time.time reaches the deadline. Unresolvable names are
    /// not queued.
    /// </summary>
    public void Play(string audioSourceName_, float delayTime)
    {
        SaveLastBGM_fan(audioSourceName_);

        if (GetAudioSource(audioSourceName_) == default(AudioSource))
            return;

        CDelaySound tempDelay = new CDelaySound();
        tempDelay.soundName = audioSourceName_;
        tempDelay.delay = delayTime + Time.time;
        list_DelaySound.Add(tempDelay);
    }

    /// <summary>
    /// Leaves curAudioSource set, so a following call on the same name takes the fast path.
    /// </summary>
    public void Pause(string audioSourceName_)
    {
        if (GetAudioSource(audioSourceName_) == default(AudioSource))
            return;

        curAudioSource.Pause();
    }

    /// <summary>
    /// Clears the cursor after stopping, so the next call resolves from the map again.
    /// </summary>
    public void Stop(string audioSourceName_)
    {
        if (GetAudioSource(audioSourceName_) == default(AudioSource))
            return;

        curAudioSource.Stop();
        curAudioSource = null;
    }

    /// <summary>
    /// Returns without stopping anything when no BGM has been tracked yet, because an empty name
    /// fails to resolve.
    /// </summary>
    public void StopLastBGM()
    {
        if (GetAudioSource(last_BGM) == default(AudioSource))
            return;

        curAudioSource.Stop();
        curAudioSource = null;
    }

    /// <summary>
    /// Stops the last tracked ambient sound; does nothing if none was tracked.
    /// </summary>
    public void StopLastFan()
    {
        if (GetAudioSource(last_fan) == default(AudioSource))
            return;

        curAudioSource.Stop();
        curAudioSource = null;
    }


    /// <summary>
    /// Plays the source's own clip once through PlayOneShot. It skips both the IsMute check and the
    /// SetActive call that Play makes.
    /// </summary>
    public void PlayOneShot(string audioSourceName_)
    {
        SaveLastBGM_fan(audioSourceName_);

        if (GetAudioSource(audioSourceName_) == default(AudioSource))
            return;

        curAudioSource.PlayOneShot(curAudioSource.clip);
    }



    /// <summary>
    /// Unity plays the clip on a temporary object at pos_, so this source's mute and volume
    /// settings are not applied.
    /// </summary>
    public void PlayClipAtPoint(string audioSourceName_, Vector3 pos_)
    {
        SaveLastBGM_fan(audioSourceName_);

        if (GetAudioSource(audioSourceName_) == default(AudioSource))
            return;

        AudioSource.PlayClipAtPoint(curAudioSource.clip, pos_);
    }

    /// <summary>
    /// Same as the overload above, with volume_ passed on to the temporary player.
    /// </summary>
    public void PlayClipAtPoint(string audioSourceName_, Vector3 pos_, float volume_)
    {
        SaveLastBGM_fan(audioSourceName_);

        if (GetAudioSource(audioSourceName_) == default(AudioSource))
            return;

        AudioSource.PlayClipAtPoint(curAudioSource.clip, pos_, volume_);
    }

    #endregion

    /// <summary>
    /// Classifies a name by its case-sensitive prefix and stops the previous sound of the same
    /// class before recording the new one. Names shorter than three characters are ignored.
    /// </summary>
    private void SaveLastBGM_fan(string soundName)
    {
        if (string.IsNullOrEmpty(soundName))
            return;

        if (soundName.Length < 3)
            return;

        // "N_BGM_x" fails the three-character test because it starts with "N_B", then passes the
        // five-character "N_BGM" test, so it is tracked as BGM.
        if (soundName.Substring(0, 3).Equals("BGM") || (soundName.Length >= 5 && soundName.Substring(0, 5).Equals("N_BGM")))
        {
            Stop(last_BGM);
            last_BGM = soundName;
        }
        else if (soundName.Substring(0, 3).Equals("fan") || soundName.Substring(0, 3).Equals("ENV") ||
            soundName.Substring(0, 3).Equals("fan") || soundName.Substring(0, 3).Equals("ENV") ||
            soundName.Substring(0, 3).Equals("che") || soundName.Substring(0, 3).Equals("sig"))
        {
            Stop(last_fan);

            last_fan = soundName;
        }
    }
	
    #region 전체 사운드 IO 처리
    /// <summary>
    /// Applies the mute flag to every live source in the map. Sources loaded later keep their
    /// prefab setting.
    /// </summary>
    public void SoundMute(bool muted_)
    {
        foreach (AudioSource audioSource_ in dicAudioSource_Map.Values)
        {
            if(audioSource_ == null)
                continue;
            
            audioSource_.mute = muted_;
        }
    }
    #endregion


    #region 타입별 IO 처리
    /// <summary>
    /// Matches only names containing "BGM" in upper case, unlike BGMMute, which accepts several
    /// casings.
    /// </summary>
    public void BGMVolume(float vol)
    {
        foreach (AudioSource audioSource_ in dicAudioSource_Map.Values)
        {
            if (audioSource_ == null)
                continue;

            if (audioSource_.name.Contains("BGM"))
            {
                audioSource_.volume = vol;
            }
        }
    }

    /// <summary>
    /// Toggles the mute flag on sources whose names contain one of the listed casings of "bgm".
    /// </summary>
    public void BGMMute(bool muted_)
    {
        foreach (AudioSource audioSource_ in dicAudioSource_Map.Values)
        {
            if (audioSource_ == null)
                continue;

            if (audioSource_.name.Contains("bgm") ||
                audioSource_.name.Contains("Bgm") ||
                audioSource_.name.Contains("BGm") ||
                audioSource_.name.Contains("BGM") ||
                audioSource_.name.Contains("bGM") ||
                audioSource_.name.Contains("bgM") ||
                audioSource_.name.Contains("bGm"))
            {
                audioSource_.mute = muted_;
            }
        }
    }
    /// <summary>
    /// Toggles the mute flag on sources whose names contain any casing of "fx".
    /// </summary>
    public void FXMute(bool muted_)
    {
        foreach (AudioSource audioSource_ in dicAudioSource_Map.Values)
        {
            if (audioSource_ == null)
                continue;

            if (audioSource_.name.Contains("fx") ||
                audioSource_.name.Contains("Fx") ||
                audioSource_.name.Contains("fX") ||
                audioSource_.name.Contains("FX"))
            {
                audioSource_.mute = muted_;
            }
        }
    }
    /// <summary>
    /// Only the "fx" and "Fx" casings match here. A name that also contains "running" gets 30%, so
    /// vol 0.8 becomes 0.24.
    /// </summary>
    public void FXVolume(float vol)
    {
        foreach (AudioSource audioSource_ in dicAudioSource_Map.Values)
        {
            if (audioSource_ == null)
                continue;

            if (audioSource_.name.Contains("fx") ||
                audioSource_.name.Contains("Fx"))
            {
                if (audioSource_.name.Contains("running"))
                    audioSource_.volume = vol * 0.3f;
                else 
                    audioSource_.volume = vol;

            }
        }
    }
    /// <summary>
    /// Toggles the mute flag on sources whose names contain "bcast" or "bcomm".
    /// </summary>
    public void BroadCastMute(bool muted_)
    {
        foreach (AudioSource audioSource_ in dicAudioSource_Map.Values)
        {
            if (audioSource_ == null)
                continue;

            if (audioSource_.name.Contains("bcast") ||
                audioSource_.name.Contains("bcomm"))
            {
                audioSource_.mute = muted_;
            }
        }
    }
    /// <summary>
    /// Sets the volume of sources whose names contain "ENV".
    /// </summary>
    public void ENVVolume(float vol)
    {
        foreach (AudioSource audioSource_ in dicAudioSource_Map.Values)
        {
            if (audioSource_ == null)
                continue;

            if (audioSource_.name.Contains("ENV"))
            {
                audioSource_.volume = vol;
            }
        }
    }
    /// <summary>
    /// Sets the volume of sources whose names contain "bcast" or "bcomm".
    /// </summary>
    public void BroadCastVolume(float vol)
    {
        foreach (AudioSource audioSource_ in dicAudioSource_Map.Values)
        {
            if (audioSource_ == null)
                continue;

            if (audioSource_.name.Contains("bcast") ||
                audioSource_.name.Contains("bcomm"))
            {
                audioSource_.volume = vol;
            }
        }
    }
    #endregion

    #region BGM 엔진
    /// <summary>
    /// Advances to the next title when the current one is not playing, wrapping at the end. With
    /// titles A, B, C and the cursor starting at C, the first call plays A, and B follows once A
    /// ends. A cursor not found in the array plays nothing.
    /// </summary>
    public void UpdateMainBGM()
    {
        // When the BGM option is off, PlayBGM plays nothing, so this stays false and the cursor
        // advances on every call.
        if (IsPlaying(curBGM_Name) == false)
        {
            for (int i = 0; i < CDefine.mainBGMTitle.Length; ++i)
            {
                if (CDefine.mainBGMTitle[i] == curBGM_Name)
                {
                    if ((CDefine.mainBGMTitle.Length - 1) == i)
                        curBGM_Name = CDefine.mainBGMTitle[0];
                    else
                        curBGM_Name = CDefine.mainBGMTitle[i + 1];

                    PlayBGM(curBGM_Name);

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same rotation as UpdateMainBGM, over the login titles.
    /// </summary>
    public void UpdateTitleBGM()
    {
        if (IsPlaying(curLoginBGM) == false)
        {
            for (int i = 0; i < CDefine.loginBGMTitle.Length; ++i)
            {
                if (CDefine.loginBGMTitle[i] == curLoginBGM)
                {
                    if ((CDefine.loginBGMTitle.Length - 1) == i)
                        curLoginBGM = CDefine.loginBGMTitle[0];
                    else
                        curLoginBGM = CDefine.loginBGMTitle[i + 1];

                    PlayBGM(curLoginBGM);

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Rotates through the current map's BGM list, with the map id read from CGlobalUI. Maps
    /// without BGM play nothing.
    /// </summary>
    public void UpdateGamePlayBGM()
    {
        if (IsPlaying(curGamePlayBGM) == false)
        {
            CMapControl cc = (CMapControl)CSingleton<CClient>.Instance.Control(EControlID.CI_START_INIT);
            stMapInfo mapInfo = cc.GetMapInfo(CSingleton<CGlobalUI>.Instance.m_nCurrentPlayerGameMapID);
            if (mapInfo.listBGM.Count == 0)
                return;

            // An empty cursor gets a random start, and the loop below then advances past it: with
            // X, Y, Z and Y picked, Z plays first. A leftover name from another map matches
            // nothing, and nothing plays until it is set back to empty.
            if (curGamePlayBGM == string.Empty)
                curGamePlayBGM = mapInfo.listBGM[UnityEngine.Random.Range(0, mapInfo.listBGM.Count)];

            for (int i = 0; i < mapInfo.listBGM.Count; ++i)
            {
                if (mapInfo.listBGM[i] == curGamePlayBGM)
                {
                    if ((mapInfo.listBGM.Count - 1) == i)
                        curGamePlayBGM = mapInfo.listBGM[0];
                    else
                        curGamePlayBGM = mapInfo.listBGM[i + 1];

                    PlayBGM(curGamePlayBGM);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns true whenever the map manager lists any action BGM, even when a track is already
    /// playing. That makes Update skip map BGM for the whole time such a list exists. Rotation and
    /// random start work as in UpdateGamePlayBGM.
    /// </summary>
    public bool UpdateActionBGM()
    {
        // 맵에서만 작동중
        CMapManager mapManager = (CMapManager)CSingletonMono<CGamePlay>.Instance.Manager(CManager.EManagerID.MI_MAP_MANAGER);
        if (mapManager.GetActionBGM().Count == 0)
            return false;

        if (IsPlaying(cur_actionBGM) == false)
        {
            if (cur_actionBGM == string.Empty)
                cur_actionBGM = mapManager.GetActionBGM()[UnityEngine.Random.Range(0, mapManager.GetActionBGM().Count)];

            for (int i = 0; i < mapManager.GetActionBGM().Count; ++i)
            {
                if (mapManager.GetActionBGM()[i] == cur_actionBGM)
                {
                    if ((mapManager.GetActionBGM().Count - 1) == i)
                        cur_actionBGM = mapManager.GetActionBGM()[0];
                    else
                        cur_actionBGM = mapManager.GetActionBGM()[i + 1];

                    PlayBGM(cur_actionBGM);
                    break;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Same rotation as UpdateMainBGM, over the result titles.
    /// </summary>
    public void UpdateResultBGM()
    {
        if (IsPlaying(curResultBGM) == false)
        {
            for (int i = 0; i < CDefine.resultBGMTitle.Length; ++i)
            {
                if (CDefine.resultBGMTitle[i] == curResultBGM)
                {
                    if ((CDefine.resultBGMTitle.Length - 1) == i)
                        curResultBGM = CDefine.resultBGMTitle[0];
                    else
                        curResultBGM = CDefine.resultBGMTitle[i + 1];

                    PlayBGM(curResultBGM);

                    break;
                }
            }
        }
    }
    #endregion
    
    /// <summary>
    /// Exposes the live delay queue, not a copy. Whatever is assigned must not be null, because
    /// Update, Clear and Delete index into it.
    /// </summary>
    public List<CDelaySound> Dic_DelaySound
    {
        get { return list_DelaySound; }
        set { list_DelaySound = value; }
    }

    /// <summary>
    /// Stops sources whose names contain "BGM", "ENV" or "fan" without changing last_BGM or
    /// last_fan.
    /// </summary>
    public void StopCheerAll()
    {
        foreach (AudioSource audioSource_ in dicAudioSource_Map.Values)
        {
            if (audioSource_ == null)
                continue;

            if (audioSource_.name.Contains("BGM") ||
                audioSource_.name.Contains("ENV") ||
                audioSource_.name.Contains("fan"))
            {
                audioSource_.Stop();
            }
        }
    }

    /// <summary>
    /// The map BGM rotation cursor. Setting it to empty makes the next UpdateGamePlayBGM pick a
    /// random start.
    /// </summary>
    public string curGamePlayBGM
    {
        get { return strGamePlayBGM; }
        set { strGamePlayBGM = value; }
    }

    /// <summary>
    /// The action BGM rotation cursor, with the same empty-string rule as curGamePlayBGM.
    /// </summary>
    public string cur_actionBGM
    {
        get { return str_actionBGM; }
        set { str_actionBGM = value; }
    }

    /// <summary>
    /// Looks up the sound name stored under an attribute key for a table id. Unknown ids and keys
    /// both give an empty string.
    /// </summary>
    public string GetMotionSound(int id_, string motionName_)
    {
        if (dic_soundTable.ContainsKey(id_) == false)
            return string.Empty;

        if (dic_soundTable[id_].dicSNDfile.ContainsKey(motionName_) == false)
            return string.Empty;

        return dic_soundTable[id_].dicSNDfile[motionName_];
    }

    public stSoundTable GetSoundTable(int id_)
    {
        // Unknown ids give default(stSoundTable), so callers must check for that before reading
        // dicSNDfile.
        if (dic_soundTable.ContainsKey(id_) == false)
            return default(stSoundTable);

        return dic_soundTable[id_];
    }

    public bool IsNextPlayingPlayerBGM;
}
