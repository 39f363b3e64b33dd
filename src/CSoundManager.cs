/*
 * Wraps the sound control for the rest of the game and adds its own pool of overlapping effect
 * sounds. Init fetches the sound control, preloads every AudioSource under the hierarchy's sound
 * root and records their names so OnDestroy can unload them. Most public methods drop null or
 * empty keys and forward to the control. AddPlay is the exception: it keeps CAddSound entries so
 * the same effect can play several times at once, reusing an entry once UpdateAddSound, run every
 * frame from Update, sees its clip has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CSoundManager : CManager
{
    /// <summary>
    /// Set in Init; every other method dereferences it, so Init must run before any of them.
    /// </summary>
    private CSoundControl m_SoundControl = null;
    /// <summary>
    /// Names of the preloaded AudioSources, filled in Init and handed back to the control in
    /// OnDestroy.
    /// </summary>
    private List<string> m_SoundList = new List<string>(); // 최초 사운드 파일로딩시 저장용 리스트

    /// <summary>
    /// Parent object for the duplicate AudioSources that AddPlay creates; found by name in Init.
    /// </summary>
    private GameObject m_AudioSources = null;
    /// <summary>
    /// One entry per playing or idle instance made by AddPlay, possibly several per sound key.
    /// </summary>
    private List<CAddSound> m_AddSounds = new List<CAddSound>();
    
    public CSoundManager(EManagerID eManagerID, float fDepth) : base(eManagerID, fDepth)
    {

    }

    /// <summary>
    /// Unloads the preloaded sounds, destroys the objects of every AddPlay entry, then drops the
    /// name list.
    /// </summary>
    public override void OnDestroy()
    {
        // 프리로딩 사운드 로딩해제시에만 사용
        m_SoundControl.RemoveFile(m_SoundList); 

        ClearAddSound();
        m_SoundList.Clear();
        m_SoundList = null;
    }

    /// <summary>
    /// Order matters: the control must be fetched before AddFile, and the name list is built from
    /// the same root that was loaded.
    /// </summary>
    public override void Init()
    {
        m_SoundControl = (CSoundControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SOUND_CONTROL);

        // 최초 사운드파일 로딩,, 일단 파일단위 일괄로딩
        m_SoundControl.AddFile(CSingletonMono<CHierarchy>.Instance.m_SoundManager);
        
        // 프리로딩사운드는 따로 리스트를 만들어둔다. 이후 사운드 로드해제시에 사용된다.
        AudioSource[] sound_sources = CSingletonMono<CHierarchy>.Instance.m_SoundManager.GetComponentsInChildren<AudioSource>(true);
        // The true argument to GetComponentsInChildren includes inactive children, so disabled
        // sounds are recorded and unloaded too.
        for(int i=0; i< sound_sources.Length; ++i)
            m_SoundList.Add(sound_sources[i].name);

        // GameObject.Find returns only an active object with this exact name, or null if there is
        // none.
        m_AudioSources = GameObject.Find("AudioSource");
    }

    /// <summary>
    /// Waits one frame, then tells the game main manager that this manager has finished loading.
    /// </summary>
    public override IEnumerator LoadFromFile()
    {
        // 프리로딩 단계를 걸쳐서 로딩이나 초기화가 완료된후에는 빠르게 처리해준다.
        yield return null;

        CGameMain manager = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);
        manager.AddManagerLoadComplete();
    }

    public override void Update()
    {
        UpdateAddSound();
    }

    /// <summary>
    /// Marks an entry idle once its clip has run its length, so AddPlay can reuse it. For example,
    /// a 2.5 second clip started at Time.time 10.0 is marked idle from 12.5 on. Only the flag
    /// changes; the source and its object stay in place.
    /// </summary>
    void UpdateAddSound()
    {
        CAddSound add_sound = null;        

        for(int i = 0; i < m_AddSounds.Count; ++i)
        {
            add_sound = m_AddSounds[i];
            if(add_sound != null)
            {
                // Entries whose source or clip is missing are skipped and keep their current flag.
                if (add_sound.m_AudioSource != null && add_sound.m_AudioSource.clip != null)
                { // 사운드 재생이 끝나면 그냥 날라가는게 아니라 비활성화 된다.
                    if (add_sound.m_Play == true && add_sound.m_PlayTime + add_sound.m_AudioSource.clip.length <= Time.time &&
                        m_AddSounds[i].m_AudioSource != null && m_AddSounds[i].m_AudioSource.gameObject != null)
                    {
                        add_sound.m_Play = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys the GameObject behind each entry's AudioSource, then empties the list.
    /// </summary>
    public void ClearAddSound()
    {
        for (int i = 0; i < m_AddSounds.Count; ++i)
        {
            if (m_AddSounds[i].m_AudioSource != null && m_AddSounds[i].m_AudioSource.gameObject != null)
            {
                GameObject.Destroy(m_AddSounds[i].m_AudioSource.gameObject);  
            }
        }

        m_AddSounds.Clear();
    }

    /// <summary>
    /// Unlike ClearAddSound, this reaches only the control and leaves the AddPlay entries
    /// untouched.
    /// </summary>
    public void Clear()
    {
        m_SoundControl.Clear();
    }

    public void Delete(string sSoundKey)
    {
        m_SoundControl.Delete(sSoundKey);
    }

    /// <summary>
    /// A null or empty key returns false without asking the control.
    /// </summary>
    public bool IsPlaying(string sSoundKey)
    {
        if (sSoundKey == null || sSoundKey == string.Empty)
            return false;

        return m_SoundControl.IsPlaying(sSoundKey);
    }

    /// <summary>
    /// A null or empty key returns 0 without asking the control.
    /// </summary>
    public float GetSoundLength(string sSoundKey)
    {
        if (sSoundKey == null || sSoundKey == string.Empty)
            return 0.0f;        

        return m_SoundControl.GetSoundLength(sSoundKey);
    }

    public void StopBcast()
    {
        m_SoundControl.StopBcast();
    }

    public bool IsBcastPlaying()
    {
        return m_SoundControl.IsBcastPlaying();
    }

    /// <summary>
    /// Plays an effect so it can overlap with itself. It reuses the first idle entry for the key,
    /// or else adds a new entry. The first entry for a key uses the control's own AudioSource;
    /// later ones use a new copy.
    /// </summary>
    public void AddPlay(string sSoundKey)
    {
        if (sSoundKey == null || sSoundKey == string.Empty)
            return;

        // Only this method checks the effects-sound option; the other play methods leave that to
        // the control.
        COptionControl option_control = (COptionControl)(CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL));
        if (!option_control.GetFXSoundOn())
            return;        

        // A key the control cannot resolve plays nothing and adds no entry.
        AudioSource src = m_SoundControl.GetAudioSource(sSoundKey);
        if (src == null)
            return;        

        // iIdentity counts entries with this key seen before the first idle one. For example, with
        // two entries both playing it ends at 2 and idle_sound stays null, so a copy is made.
        int iIdentity = 0;
        CAddSound idle_sound = null;
        for (int i = 0; i < m_AddSounds.Count; ++i)
        {
            if (m_AddSounds[i].m_SoundKey == sSoundKey)
            {
                iIdentity++;

                if (!m_AddSounds[i].m_Play)
                {
                    idle_sound = m_AddSounds[i];
                    break;
                }
            }
        }

        // 해당 사운드가 없으면 생성한다.
        if (idle_sound == null)
        {
            AudioSource play_src = src;
            // When no entry exists yet (iIdentity is 0), the control's source is used directly.
            // Otherwise a new GameObject named after the key is made under m_AudioSources and
            // given a source with the original's settings, so the extra instance sounds the same.
            if (iIdentity != 0)
            {   // 이런사운드가 같이 이미 생성되어 있다. 옵션적용을 위해서 사운드 정보를 가져와서 복제한다.
                GameObject obj = new GameObject();
                obj.name = sSoundKey;
                obj.transform.parent = m_AudioSources.transform;

                AudioSource copy_src = (AudioSource)obj.AddComponent(typeof(AudioSource));
                copy_src.bypassEffects = src.bypassEffects;
                copy_src.clip = src.clip;
                copy_src.dopplerLevel = src.dopplerLevel;
                copy_src.ignoreListenerPause = src.ignoreListenerPause;
                copy_src.ignoreListenerVolume = src.ignoreListenerVolume;
                copy_src.loop = src.loop;
                copy_src.maxDistance = src.maxDistance;
                copy_src.minDistance = src.minDistance;
                copy_src.mute = src.mute;
                copy_src.pan = src.pan;
                copy_src.panLevel = src.panLevel;
                copy_src.pitch = src.pitch;
                copy_src.playOnAwake = src.playOnAwake;
                copy_src.priority = src.priority;
                copy_src.rolloffMode = src.rolloffMode;
                copy_src.spread = src.spread;
                copy_src.time = src.time;
                copy_src.timeSamples = src.timeSamples;
                copy_src.velocityUpdateMode = src.velocityUpdateMode;
                copy_src.volume = src.volume;
                play_src = copy_src;
            }
            idle_sound = new CAddSound();
            idle_sound.m_SoundKey = sSoundKey;
            idle_sound.m_AudioSource = play_src;
            m_AddSounds.Add(idle_sound);
        }

        // An AudioSource on an inactive GameObject will not play, so the object is activated
        // first.
        idle_sound.m_AudioSource.gameObject.SetActive(true);
        idle_sound.m_AudioSource.Play();
        // Recording the start time and flag is what lets UpdateAddSound later mark the entry idle.
        idle_sound.m_PlayTime = Time.time;
        idle_sound.m_Play = true;        
	}

    public void Play(string sSoundKey, bool loop = false)
    {
        if (sSoundKey == null || sSoundKey == string.Empty)
            return;

        m_SoundControl.Play(sSoundKey, loop);
    }

    /// <summary>
    /// Looks up the sound key for a class and motion name. A nonzero soundTime picks the timed Play
    /// overload and ignores loop.
    /// </summary>
    public void PlayMotionSound(int classId, string motionKey, bool loop = false, float soundTime = 0)
    {
        if (motionKey == null || motionKey == string.Empty)
            return;

        string sound_key = m_SoundControl.GetMotionSound(classId, motionKey);
        if (sound_key == null || sound_key == string.Empty)
            return;

        if (soundTime != 0)
            m_SoundControl.Play(sound_key, soundTime);
        else
            m_SoundControl.Play(sound_key, loop);
    }

    /// <summary>
    /// Turns an animator state into a motion name and plays the sound mapped to it. Class ids 1 and
    /// 2 use the first table and all other ids use the second. A state missing from the table
    /// leaves motion empty, and the lookup is still made with that empty name.
    /// </summary>
    public void PlayMotionSoundAtState(int classId, CAnimatorController.e_State motionState, bool loop = false)
    {
        if (motionState == CAnimatorController.e_State.None)
            return;

        string motion = string.Empty;
        switch(classId)
        {
            case 1:
            case 2:
                switch(motionState)
                {                    
                    case CAnimatorController.e_State.AttackReady:           motion = "조준"; break;
                    case CAnimatorController.e_State.AttackShoot:           motion = "발사"; break;
                    case CAnimatorController.e_State.Attack:                motion = "공격"; break;
                    case CAnimatorController.e_State.Walk:                  motion = "걷기"; break;
                    case CAnimatorController.e_State.Run:                   motion = "달리기"; break;
                    case CAnimatorController.e_State.Roll:                  motion = "회피"; break;
                    case CAnimatorController.e_State.Hit:                   motion = "피격"; break;
                    case CAnimatorController.e_State.Die:                   motion = "사망"; break;
                }
                break;

            default:
                switch (motionState)
                {
                    case CAnimatorController.e_State.Attack:                motion = "공격1"; break;
                    case CAnimatorController.e_State.Die:                   motion = "사망"; break;
                    case CAnimatorController.e_State.Hit:                   motion = "피격"; break;
                    case CAnimatorController.e_State.Walk:                  motion = "걷기"; break;
                    case CAnimatorController.e_State.mon_standing_108:      motion = "기상"; break;
                    case CAnimatorController.e_State.mon_crying:            motion = "소환"; break;
                    case CAnimatorController.e_State.mon_bounce_108:        motion = "충돌"; break;
                    case CAnimatorController.e_State.mon_jump_start:        motion = "점프시작"; break;
                    case CAnimatorController.e_State.mon_jump_end:          motion = "점프시작"; break;                    
                }
                break;
        }

        string sound_key = m_SoundControl.GetMotionSound(classId, motion);
        if (sound_key == null || sound_key == string.Empty)
            return;

        m_SoundControl.Play(sound_key, loop);
    }

    public void PlayBGM(string sSoundKey)
    {
        if (sSoundKey == null || sSoundKey == string.Empty)
            return;

        m_SoundControl.PlayBGM(sSoundKey);
    }

    public void Play(string sSoundKey, float fTime)
    {
        if (sSoundKey == null || sSoundKey == string.Empty)
            return;

        m_SoundControl.Play(sSoundKey, fTime);
    }

    public void Pause(string sSoundKey)
    {
        if (sSoundKey == null || sSoundKey == string.Empty)
            return;

        m_SoundControl.Pause(sSoundKey);
    }

    public void Stop(string sSoundKey)
    {
        if (sSoundKey == null || sSoundKey == string.Empty)
            return;

        m_SoundControl.Stop(sSoundKey);
    }

    public void StopMotionSound(int classId, string motionKey)
    {
        if (motionKey == null || motionKey == string.Empty)
            return;

        string sound_key = m_SoundControl.GetMotionSound(classId, motionKey);
        if (sound_key == null || sound_key == string.Empty)
            return;

        m_SoundControl.Stop(sound_key);
    }

    public void StopLastBGM()
    {
        m_SoundControl.StopLastBGM();
    }

    public void StopLastFan()
    {
        m_SoundControl.StopLastFan();
    }

    public void PlayOneShot(string sSoundKey)
    {
        if (sSoundKey == null || sSoundKey == string.Empty)
            return;

        m_SoundControl.PlayOneShot(sSoundKey);
    }

    public void PlayClipAtPoint(string sSoundKey, Vector3 point)
    {
        if (sSoundKey == null || sSoundKey == string.Empty)
            return;

        m_SoundControl.PlayClipAtPoint(sSoundKey, point);
    }

    public void PlayClipAtPoint(string sSoundKey, Vector3 point, float volume)
    {
        if (sSoundKey == null || sSoundKey == string.Empty)
            return;

        m_SoundControl.PlayClipAtPoint(sSoundKey, point, volume);
    }    

    /// <summary>
    /// The control holds the actual table of players, so muting is done there.
    /// </summary>
    public void SoundMute(bool bMute)
    {
        // AudioManager 에서 실제 플레이어 테이블을 갖고 control 하고 있으므로  control 에 뮤트요청을 던져준다.
        m_SoundControl.SoundMute(bMute);
    }

    public void BGMVolume(float volume)
    {
        m_SoundControl.BGMVolume(volume);
    }

    public void FXVolume(float volume)
    {
        m_SoundControl.FXVolume(volume);
    }

    public void BroadCastMute(bool bVoiceMute)
    {
        m_SoundControl.BroadCastMute(bVoiceMute);
    }

    public void StopCheerAll()
    {
        m_SoundControl.StopCheerAll();
    }

    /// <summary>
    /// One AddPlay instance: its source, the Time.time it was started, whether it is treated as
    /// playing, and the key that groups instances.
    /// </summary>
    public class CAddSound
    {
        public AudioSource m_AudioSource;
        public float m_PlayTime;
        public bool m_Play;
        public string m_SoundKey;
    }    
}
