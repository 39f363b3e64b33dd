/*
 * Keeps a registry of spawned Unity effect and model objects, each wrapped in a CVisual and keyed
 * by a short index, and exposes animation, transform, particle, renderer, material and socket
 * operations that callers address by that index. Objects come in through AddNotUseVisual or
 * PreLoadVisual, which reuse an idle entry with the same path before loading and instantiating a
 * new one. Nearly every per-index method first calls SetVisual, which resolves the index into the
 * shared Visual field and then works on that cached entry. Entries are marked used or unused and
 * later destroyed in bulk by the idle-time or unit-body sweeps, or all at once in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 비쥬얼 관리
/// </summary>
public class CVisualManager : CManager
{	
	/// <summary>
	/// Cache of the entry most recently resolved by SetVisual; every per-index method reads it
	/// right after that call, so any nested call that resolves another index replaces it.
	/// </summary>
	private CVisual						Visual						= null;

	/// <summary>
	/// Every live entry, keyed by its nVisualIndex; the key always equals the entry's own
	/// nVisualIndex field because AddVisual inserts it under that value.
	/// </summary>
	private Dictionary<short, CVisual> visual = null;

public Dictionary<short, CVisual> dicVisual
{
get { return visual; }
set { visual = value; }
}
	/// <summary>
	/// Counter used to hand out new keys; the constructor starts it at 1 and each AddVisual
	/// advances it past the value it assigns.
	/// </summary>
	private short						VisualIndex					= 0;
	
	/// <summary>
	/// Builds an empty registry, so the first entry created by AddVisual gets key 1 unless that key
	/// is already present.
	/// </summary>
	public CVisualManager(CManager.EManagerID eID, float fCoolTime) : base(eID, fCoolTime)
	{
		visual = new Dictionary<short, CVisual>();
		VisualIndex = 1;
	}
	
	/// <summary>
	/// Destroys every entry and then drops the dictionary, so any method called afterwards throws
	/// on the null dictionary.
	/// </summary>
	public override void OnDestroy()
	{
		ClearVisual();
		visual = null;
	}
	
	/// <summary>
	/// Keys are copied into a list first because removing from a Dictionary while enumerating it
	/// with foreach throws; each entry then has its GameObject destroyed and its own OnDestroy run.
	/// </summary>
	private void ClearVisual()
	{
		List<short> listIndex = new List<short>();
		foreach (short index in visual.Keys)
		{
			listIndex.Add(index);
		}

		for (short i=0;i<listIndex.Count;i++)
		{
			UnityEngine.Object.Destroy((UnityEngine.Object)visual[listIndex[i]].m_fxRoot);
			visual[listIndex[i]].OnDestroy();
			visual[listIndex[i]] = null;
			visual.Remove(listIndex[i]);
		}
		visual.Clear();
		listIndex.Clear();
		listIndex =null;
		// The cache is cleared so SetVisual cannot hand back an entry that has just been
		// destroyed.
		Visual=null;
	}
	
	public override void Init()
	{
	}
	
	/// <summary>
	/// Coroutine that waits one frame and then reports to the game-main manager that this manager
	/// has finished loading.
	/// </summary>
	public override IEnumerator LoadFromFile()
	{
		yield return null;
		
		CGameMain cGameMain = (CGameMain)Manager(EManagerID.MI_GAME_MAIN);
		cGameMain.AddManagerLoadComplete();
	}
	
	/// <summary>
	/// Runs once per frame through the manager update loop.
	/// </summary>
	public override void Update()
	{
		UpdateTrailRenderer();
	}
	
	/// <summary>
	/// Re-enables the trail renderers of each entry that passes the timing test against
	/// m_fLastCreateTime.
	/// </summary>
	private void UpdateTrailRenderer()
	{
		CVisual cVisual = null;
		foreach (short visualIndex in visual.Keys)
		{
			cVisual = visual[visualIndex];
			if (cVisual != null && Time.time + 0.2f < cVisual.m_fLastCreateTime)
			{
				if (cVisual.m_aTrailRenderer != null)
				{
					for (int i = 0; i < cVisual.m_aTrailRenderer.Length; ++i)
					{
						cVisual.m_aTrailRenderer[i].enabled = true;
					}
				}				
			}
		}
	}
	
	/// <summary>
	/// 일정시간이 지난 data 모델을 Remove 한다.
	/// </summary>
	public void UpdateNotUseTimeRemoveVisual(float fTime)
	{
		// Removes entries that are not in use and whose m_fLastCreateTime is more than fTime
		// seconds old, together with their dynamic UI under the root object's name. Example: fTime
		// 30, created at 100, Time.time 131 gives 130 < 131, so the entry is removed.
		CUIManager cUIManager = (CUIManager)Manager(EManagerID.MI_UI_MANAGER);

		// Matching keys are collected first and destroyed after the loop, since DestroyVisual
		// removes from the dictionary being enumerated.
		List<short> listIndex = new List<short>();
		CVisual cVisual = null;
		foreach(short visualIndex in visual.Keys)
		{
			cVisual = visual[visualIndex];
			if (cVisual != null && !cVisual.GetUse() && cVisual.m_fLastCreateTime + fTime < Time.time)
			{
				cUIManager.m_clUIInfo.RemoveDynamicUI(cVisual.m_fxRoot.name);
				listIndex.Add(visualIndex);
			}
		}
		
		for (int i = 0; i < listIndex.Count; ++i)
		{
			DestroyVisual(listIndex[i]);
		}		
		
		listIndex.Clear();
		listIndex = null;
		
		// After the destroys, unused assets are unloaded and a full garbage collection is forced,
		// which makes this call heavy; it suits a loading point more than a per-frame call.
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	
	/// <summary>
	/// GameObject 를 추가한다.
	/// </summary>
	private CVisual AddVisual(GameObject objData)
	{
		// Moves the counter forward while the key just above it is occupied, and the current
		// counter value then becomes the new key.
		while (visual.ContainsKey((short)(VisualIndex+1)))
			VisualIndex++;

		CVisual cVisual = new CVisual();
		cVisual.m_fxRoot = objData;
		cVisual.m_fxTransform = objData.transform;
		cVisual.nVisualIndex = VisualIndex++;
		
		visual.Add(cVisual.nVisualIndex, cVisual);
		
		return cVisual;
	}
	
	/// <summary>
	/// 파일이름으로 GameObject를 추가한다.
	/// </summary>
	private CVisual AddVisual(string strVisualName, Vector3 v3Position=new Vector3(), Quaternion qtRotation=new Quaternion())
	{
		// Same key search as the GameObject overload, done before the load so that a failed load
		// returns null without changing the dictionary.
		while (visual.ContainsKey((short)(VisualIndex+1)))
			VisualIndex++;

		// Loads the prefab through ResourceSwitcher and instantiates it at the given pose; a
		// missing resource yields null and adds nothing.
		UnityEngine.Object pObject = ResourceSwitcher.Load(strVisualName);
		if (pObject == null)
			return null;

		
		CVisual cVisual = new CVisual();
		cVisual.m_fxRoot = (GameObject)UnityEngine.Object.Instantiate(pObject, v3Position, qtRotation);
		cVisual.m_fxTransform = cVisual.m_fxRoot.transform;
		cVisual.nVisualIndex = VisualIndex++;
		
		visual.Add(cVisual.nVisualIndex, cVisual);
		
		return cVisual;
	}	
	
	/// <summary>
	/// 사용 하지 않는 Visual 모델이면 사용
	/// </summary>
	/// <returns>CVisual visual model</returns>
	public CVisual AddNotUseVisual(string strPath, bool bUpdateAnimation=false, Vector3 v3Position=new Vector3(), Quaternion qtRotation=new Quaternion(), bool bElementary = false)
	{
		// Pool lookup: an idle entry with the same m_strName and the same elementary flag is
		// reactivated and moved instead of being loaded again; otherwise a new instance is
		// created. Returns null for an empty path or a failed load.
		if (string.IsNullOrEmpty(strPath))
			return null;

		CVisual cVisual = null;
		foreach (short visualIndex in visual.Keys)
		{
			cVisual = visual[visualIndex];
			if (cVisual != null && !cVisual.GetUse() && cVisual.m_strName == strPath && cVisual.bIsElementary == bElementary)
			{
				// SetUseVisual marks the entry used and enables it before Init runs; returning
				// from inside the foreach is allowed because nothing has been added to or removed
				// from the dictionary.
				SetUseVisual(visualIndex, true);
				cVisual.Init(strPath, bUpdateAnimation, bElementary);
				// bResourceHave is true for a reused pooled entry and false for a freshly
				// instantiated one.
				cVisual.bResourceHave = true;
				cVisual.m_fxTransform.position = v3Position;
				cVisual.m_fxTransform.rotation = qtRotation;
				return cVisual;
			}
		}

		cVisual = AddVisual(strPath, v3Position, qtRotation);
		if (cVisual != null)
		{
			cVisual.bIsElementary = bElementary;
			cVisual.Init(strPath, bUpdateAnimation, bElementary);
			cVisual.bResourceHave = false;
		}
		return cVisual;
	}
	
	/// <summary>
	/// 미리 데이터 리소스를 로딩한다.
	/// </summary>
	public CVisual PreLoadVisual(string strPath, GameObject objParent, bool bIsUIObject=false, bool bElementary=false)
	{
		// Instantiates at the origin, leaves the object unused and disabled, and parents it under
		// objParent, which must not be null. A later AddNotUseVisual with the same path can then
		// take it from the pool.
		if (string.IsNullOrEmpty(strPath))
			return null;

		CVisual cVisual = AddVisual(strPath, Vector3.zero, Quaternion.identity);
		if (cVisual == null)
			return null;
		
		cVisual.Init(strPath, bIsUIObject, bElementary);
		cVisual.SetUse(false);
		cVisual.Enable(false, false);
		cVisual.m_fxTransform.parent = objParent.transform;
		return cVisual;
	}	

	/// <summary>
	/// 데이터를 파괴한다.
	/// </summary>
	public bool DestroyVisual(short nVisualIndex)
	{
		// Returns false when the index is unknown or its root is already gone; in that case
		// nothing is removed from the dictionary.
		if ( !SetVisual(nVisualIndex) )
			return false;
		
		// The Unity object is scheduled for destruction, CVisual.OnDestroy runs, and the cache is
		// cleared before the key is removed, so later lookups of this index fail.
		UnityEngine.Object.Destroy((UnityEngine.Object)Visual.m_fxRoot);
		Visual.OnDestroy();
		Visual = null;
		
		visual.Remove(nVisualIndex);
		
		return true;
	}
	
	/// <summary>
	/// Sets both the use flag and the enabled state to the same value; unknown indices are ignored.
	/// </summary>
	public void SetUseVisual(short nVisualIndex, bool bUse)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		Visual.SetUse(bUse);
		Visual.Enable(bUse, false);
	}	
	
	/// <summary>
	/// Release pool
	/// </summary>
	public void ClearUseUnitBody()
	{
		// Only clears the use flag of unit-body entries; it neither hides nor destroys them, which
		// NoneUnitRenderer or NoneUnitDestroy can do afterwards.
		CVisual cVisual = null;		
		foreach (short visualIndex in visual.Keys)
		{
			if (visual.ContainsKey(visualIndex))
			{
				cVisual = visual[visualIndex];
				if (cVisual.bIsUnitBody)
				{
					cVisual.SetUse(false);
				}
			}
		}
	}
	
	/// <summary>
	/// 담겨 있지 않은 리소스들은 렌더링을 끈다.
	/// </summary>
	public void NoneUnitRenderer(bool bOnlyEnemy)
	{
		// Hides and deactivates unit-body entries that are not in use; bOnlyEnemy is not read.
		// RendererEnable and Active resolve the index again through SetVisual, which replaces the
		// cache but does not change the dictionary being enumerated.
		CVisual cVisual = null;		
		foreach (short visualIndex in visual.Keys)
		{
			if (visual.ContainsKey(visualIndex))
			{
				cVisual = visual[visualIndex];
				if (cVisual.bIsUnitBody && (!cVisual.GetUse()))
				{
					RendererEnable(cVisual.nVisualIndex, false);
					Active(cVisual.nVisualIndex, false);
				}
			}
		}		
	}
	
	public void NoneUnitDestroy(bool bOnlyEnemy)
	{		
		// Collects unused unit-body keys first and destroys them after the loop, because
		// DestroyVisual removes from the dictionary.
		List<short> listVidx = new List<short>();
		CVisual cVisual = null;
		foreach (short visualIndex in visual.Keys)
		{
			if (visual.ContainsKey(visualIndex))
			{
				cVisual = visual[visualIndex];
				if (cVisual.bIsUnitBody && (!cVisual.GetUse()))
				{
					listVidx.Add(visualIndex);
				}
			}
		}

		for (int i=0; i<listVidx.Count; i++)
		{
			DestroyVisual(listVidx[i]);
		}
		
		listVidx.Clear();
		listVidx = null;
	}

	/// <summary>
	/// 데이터 담겨 있는 Visual 을 찾는다.
	/// </summary>
	public CVisual GetVisual(short nVisualIndex)
	{
		// Returns the cached entry after resolving it, or null when the index is unknown or its
		// root object is gone.
		if ( !SetVisual(nVisualIndex) )
			return null;
		return Visual;
	}		
	
	/// <summary>
	/// 현재 설정된 Visual index 의 setup
	/// </summary>
	public bool SetVisual(short nVisualIndex)
	{
		// Fast path when the requested index is already cached. The == null test uses Unity's
		// overloaded equality, so a root that has been destroyed also counts as null and the call
		// fails.
		if (Visual != null && Visual.nVisualIndex == nVisualIndex)
		{
			if (Visual.m_fxRoot == null || Visual.m_fxRoot.gameObject == null)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		// The cache is cleared before the lookup, so after a failed call Visual is either null or
		// the entry whose root is missing.
		Visual = null;
		if (visual.ContainsKey(nVisualIndex))
		{
			Visual = visual[nVisualIndex];
			if (Visual.m_fxRoot == null || Visual.m_fxRoot.gameObject == null)
			{
				return false;
			}
			else
			{
				return true;
			}			
		}
		return false;
	}		
	
	#region ======================================== animation function ========================================
	/// <summary>
	/// Play errors are caught and logged, but the name is still recorded: m_Anim is reset to hold
	/// just this name and m_strAniName is set, whether or not playback started.
	/// </summary>
	public void AnimationPlay(short nVisualIndex, string strAnimationName)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		try
		{
			Visual.m_Animation.Play(strAnimationName);
		}
		catch(Exception e)
		{
			CDefine.DebugLog(strAnimationName + ", " + e.Message);
		}
		Visual.m_Anim.Clear();
		Visual.m_Anim.Add(strAnimationName);
		Visual.m_strAniName = strAnimationName;
	}
	
	/// <summary>
	/// Sets the state's speed first and then plays the clip through AnimationPlay, so the new speed
	/// applies and the name is recorded. The nested SetVisual call hits the cache for the same
	/// index.
	/// </summary>
	public void AnimationSpeed(short nVisualIndex, string strAnimationName, float fSpeed)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		try
		{
			Visual.m_Animation[strAnimationName].speed = fSpeed;
		}
		catch(Exception e)
		{
			CDefine.DebugLog(strAnimationName + ", " + e.Message);
		}
		AnimationPlay(nVisualIndex, strAnimationName);
	}
	
	/// <summary>
	/// Queues the clip after the current one; unlike AnimationPlay it leaves m_Anim and
	/// m_strAniName unchanged.
	/// </summary>
	public void AnimationPlayQueued(short nVisualIndex, string strAnimationName)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		try
		{
			Visual.m_Animation.PlayQueued(strAnimationName);
		}
		catch(Exception e)
		{
			CDefine.DebugLog(strAnimationName + ", " + e.Message);
		}		
	}
	
	public void AnimationStop(short nVisualIndex, string strAnimationName)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		// The name passes through the shared static CDefine.strCommonText, which other code can
		// overwrite.
		CDefine.strCommonText = strAnimationName;
		Visual.m_Animation.Stop(CDefine.strCommonText);
	}
	
	/// <summary>
	/// Matches by substring, so asking for "run" is true when the recorded name is "run_fast";
	/// after AnimationPlay the list holds only the last played name.
	/// </summary>
	public bool IsAnimationInList(short nVisualIndex, string strAnimationName)
	{
		if ( !SetVisual(nVisualIndex) )
			return false;
		
		CDefine.strCommonText = strAnimationName;
		for (int i = 0; i < Visual.m_Anim.Count; ++i)
		{
			if (Visual.m_Anim[i].Contains(CDefine.strCommonText))
			{
				return true;
			}
		}
		return false;
	}
	
	public void AnimationRewind(short nVisualIndex, string strAnimationName)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		CDefine.strCommonText = strAnimationName;
		Visual.m_Animation.Rewind(CDefine.strCommonText);
	}
	
	/// <summary>
	/// Returns 0 when the index cannot be resolved; otherwise it reads the clip length from the
	/// named animation state.
	/// </summary>
	public float AnimationLength(short nVisualIndex, string strAnimationName)
	{
		if ( !SetVisual(nVisualIndex) )
			return 0.0f;
		
		CDefine.strCommonText = strAnimationName;
		return Visual.m_Animation[CDefine.strCommonText].length;
	}
	
	#endregion ======================================== animation function ========================================
	

	#region ======================================== transform function ========================================
	public void SetPosition(short nVisualIndex, Vector3 v3Position)
	{
		if ( !SetVisual(nVisualIndex) )
			return;

		Visual.m_fxTransform.position = v3Position;
	}
	
	public void SetLocalPosition(short nVisualIndex, Vector3 v3Position)
	{
		if ( !SetVisual(nVisualIndex) )
			return;

		Visual.m_fxTransform.localPosition = v3Position;
	}	

	public Vector3 GetLocalPosition( short nVisualIndex)
	{
		if ( !SetVisual(nVisualIndex) )
			return Vector3.zero;
		
		return Visual.m_fxTransform.localPosition;
	}
	
	public void SetPositionY(short nVisualIndex, float fPositionY)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		Vector3 v3Position = Visual.m_fxTransform.position;
		
		v3Position.y = fPositionY;
		Visual.m_fxTransform.position = v3Position;
	}
	
	public Vector3 GetPosition(short nVisualIndex)
	{
		if ( !SetVisual(nVisualIndex) )
			return Vector3.zero;
		

		return Visual.m_fxTransform.position;
	}
	
	/// <summary>
	/// Applies the Euler angles as a relative Rotate on top of the current rotation, unlike the
	/// Quaternion overload, which replaces the rotation.
	/// </summary>
	public void SetRotation(short nVisualIndex, Vector3 v3Rotation)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		Visual.m_fxTransform.Rotate(v3Rotation);
	}
	
	public void SetRotation(short nVisualIndex, Quaternion qtRotation)
	{
		if ( !SetVisual(nVisualIndex) )
			return;

		Visual.m_fxTransform.rotation = qtRotation;
	}
	
	public Quaternion GetRotation(short nVisualIndex)
	{
		if ( !SetVisual(nVisualIndex) )
			return Quaternion.identity;

		return Visual.m_fxTransform.rotation;
	}
	
	public void ResetRotation(short nVisualIndex)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		Visual.m_fxTransform.rotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Uses the object's own current position as the source of the look direction.
	/// </summary>
	public void LookRotation(short nVisualIndex, Vector3 v3Position)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		LookRotation(nVisualIndex, v3Position, Visual.m_fxTransform.position);
	}
	
	public void LookRotation(short nVisualIndex, Vector3 v3Position, Vector3 vSrc)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		// Turns only part of the way toward the target each call: at 60 fps deltaTime is about
		// 0.0167, so t is about 0.117 and the object covers about 12% of the remaining angle per
		// frame. It has to be called every frame to finish the turn.
		Vector3 v3dir = (v3Position - vSrc);
		Quaternion quat = Quaternion.LookRotation(v3dir);		
		Visual.m_fxTransform.rotation = Quaternion.Slerp(Visual.m_fxTransform.rotation, quat, Time.deltaTime * 7f);
	}
	
	/// <summary>
	/// Sizes are always computed from the baseline in m_dicParticleSystem, so repeated calls do not
	/// compound: base 2 with rate 1.5 gives 3 on every call, and rate 0 restores 2. Particles
	/// without a baseline entry are left as they are.
	/// </summary>
	public void SetParticleScale(short nVisualIndex, float fRate)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		if (Visual.m_aParticleSystem != null)
		{
			ParticleSystem pParticle = null;
			for (int i = 0; i < Visual.m_aParticleSystem.Length; ++i)
			{
				pParticle = Visual.m_aParticleSystem[i];
				if (pParticle != null)
				{
					if (Visual.m_dicParticleSystem.ContainsKey(pParticle.name))
					{
						if (fRate == 0)
						{
							pParticle.startSize = Visual.m_dicParticleSystem[pParticle.name].fStartSize;						
						}
						else
						{
							pParticle.startSize = Visual.m_dicParticleSystem[pParticle.name].fStartSize * fRate;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Clears the existing particles before playing, so each call restarts every system from empty.
	/// </summary>
	public void SetParticlePlay(short nVisualIndex)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		if (Visual.m_aParticleSystem != null)
		{
			ParticleSystem pParticle = null;
			for (int i = 0; i < Visual.m_aParticleSystem.Length; ++i)
			{
				pParticle = Visual.m_aParticleSystem[i];
				if (pParticle != null)
				{
					pParticle.Clear();
					pParticle.Play();
				}
			}
		}
	}
	
	public void RevertParticleScale(short nVisualIndex)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		if (Visual.m_aParticleSystem != null)
		{
			ParticleSystem pParticle = null;
			for (int i = 0; i < Visual.m_aParticleSystem.Length; ++i)
			{
				pParticle = Visual.m_aParticleSystem[i];
				if (pParticle != null && Visual.m_dicParticleSystem.ContainsKey(pParticle.name))
				{			
					pParticle.startSize = Visual.m_dicParticleSystem[Visual.m_aParticleSystem[i].name].fStartSize;
				}
			}
		}
	}	
	
	/// <summary>
	/// Halves emission relative to the stored baseline for systems whose baseline rate is above 1
	/// (10 becomes 5, a rate of 1 stays), and turns every trail renderer off. Because it starts
	/// from the baseline, calling it twice still gives half.
	/// </summary>
	public void SetLowGraphicParticle(short nVisualIndex)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		if (Visual.m_aParticleSystem != null)
		{
			ParticleSystem pParticle = null;
			for (int i = 0; i < Visual.m_aParticleSystem.Length; ++i)
			{
				pParticle = Visual.m_aParticleSystem[i];
				if (pParticle != null && Visual.m_dicParticleSystem.ContainsKey(pParticle.name))
				{
					if (1.0f < Visual.m_dicParticleSystem[pParticle.name].fEmissionRate)
					{
						pParticle.emissionRate = Visual.m_dicParticleSystem[pParticle.name].fEmissionRate * 0.5f;
					}
				}
			}
		}
		if (Visual.m_aTrailRenderer != null)
		{
			TrailRenderer rnTrail = null;
			for (int i = 0; i < Visual.m_aTrailRenderer.Length; ++i)
			{
				rnTrail = Visual.m_aTrailRenderer[i];
				if (rnTrail != null)
				{
					rnTrail.enabled = false;
				}
			}
		}
	}	
	
	/// <summary>
	/// Returns the longest startDelay plus duration over all systems, or 0 when there are none.
	/// Example: (0.5, 2) and (0, 2.2) give 2.5.
	/// </summary>
	public float GetParticleDurationTime(short nVisualIndex)
	{
		if ( !SetVisual(nVisualIndex) )
			return 0.0f;
		
		float fDuration = 0.0f;
		if (Visual.m_aParticleSystem != null)
		{
			ParticleSystem pParticle = null;
			for (int i=0; i<Visual.m_aParticleSystem.Length; ++i)
			{
				pParticle = Visual.m_aParticleSystem[i];
				if (pParticle != null && fDuration < pParticle.startDelay + pParticle.duration)
				{
					fDuration = pParticle.startDelay + pParticle.duration;
				}
			}
		}
		return fDuration;
	}

	public void SetScale(short nVisualIndex, Vector3 v3Scale)
	{
		if ( !SetVisual(nVisualIndex) )
			return;

		Visual.m_fxTransform.localScale = v3Scale;
	}
	
	public void SetScale(short nVisualIndex, float fScale)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		// Fills the shared static CDefine.v3TempScale with the same value on all axes; assigning
		// it to localScale copies the struct, so later reuse of the static does not change this
		// object.
		CDefine.v3TempScale.x = CDefine.v3TempScale.y = CDefine.v3TempScale.z = fScale;
		Visual.m_fxTransform.localScale = CDefine.v3TempScale;
	}
	
	public void EnableCollider(short nVisualIndex, bool bEnable)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		// Searches inactive children as well and toggles the Collider on each object that carries
		// a CCollisionProcess component.
		CCollisionProcess[] pCP = Visual.m_fxRoot.GetComponentsInChildren<CCollisionProcess>(true);
		foreach (CCollisionProcess pIter in pCP)
			pIter.GetComponent<Collider>().enabled = (bEnable);
	}

	public void Active(short nVisualIndex, bool bActive)
	{
		if ( !SetVisual(nVisualIndex) )
			return;

		Visual.m_fxRoot.SetActive(bActive);
	}
	
	public bool GetActive(short nVisualIndex)
	{
		if ( !SetVisual(nVisualIndex) )
			return false;

		// activeInHierarchy is false when any parent is inactive, even if the root itself is set
		// active.
		return Visual.m_fxRoot.gameObject.activeInHierarchy;
	}
	
	public bool IsRendererEnable(short nVisualIndex)
	{
		if ( !SetVisual(nVisualIndex) )
			return false;
		
		// A Renderer on the root decides the result; otherwise the first non-null skinned mesh not
		// named "arrow" decides it, and false is returned when none exists.
		if (Visual.m_fxRoot.GetComponent<Renderer>())
		{
			return Visual.m_fxRoot.GetComponent<Renderer>().enabled;
		}
		else
		{
			if(Visual.m_SkinnedMeshRenderers != null)
			{
				foreach (SkinnedMeshRenderer skinnedMesh in Visual.m_SkinnedMeshRenderers)
				{
					if (null != skinnedMesh && skinnedMesh.name != "arrow")
					{
						return skinnedMesh.GetComponent<Renderer>().enabled;
					}
				}
			}		
		}
		return false;
	}
	
	public void RendererEnable(short nVisualIndex, bool bUse)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		// Sets the root Renderer, when present, and every skinned mesh renderer to the same state.
		if (Visual.m_fxRoot.GetComponent<Renderer>())
		{
			Visual.m_fxRoot.GetComponent<Renderer>().enabled = (bUse);
		}
		// skinned mesh renderer
		if(Visual.m_SkinnedMeshRenderers != null)
		{
			for (int i = 0; i < Visual.m_SkinnedMeshRenderers.Length; ++i)
			{
				if(Visual.m_SkinnedMeshRenderers[i] != null)
				{
					Visual.m_SkinnedMeshRenderers[i].GetComponent<Renderer>().enabled = (bUse);
				}
			}
		}
		
	}
	
	public void RendererEnable(short nVisualIndex, string strName, bool bUse)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		// skinned mesh renderer
		if(Visual.m_SkinnedMeshRenderers != null)
		{
			// Changes only the first skinned mesh whose transform name matches exactly.
			for (int i = 0; i < Visual.m_SkinnedMeshRenderers.Length; ++i)
			{
				if(Visual.m_SkinnedMeshRenderers[i] != null && Visual.m_SkinnedMeshRenderers[i].transform.name == strName)
				{
					Visual.m_SkinnedMeshRenderers[i].GetComponent<Renderer>().enabled = (bUse);
					break;
				}
			}
		}
	}



	/// <summary>
	/// Puts back the textures recorded by SetMonsterPartTexture, slot by slot for each part,
	/// skipping slots with no recorded texture, and then empties the record so a second call does
	/// nothing.
	/// </summary>
	public void RestoreMonsterPartTexture(short nVisualIndex)
	{
		if (!SetVisual(nVisualIndex))
			return;

		if (Visual.m_dicTextureAnimations == null)
			return;

		if (Visual.m_SkinnedMeshRenderers != null)
		{
			for (int i = 0; i < Visual.m_SkinnedMeshRenderers.Length; ++i)
			{
				if (Visual.m_SkinnedMeshRenderers[i] != null && Visual.m_dicTextureAnimations.ContainsKey(Visual.m_SkinnedMeshRenderers[i].name))
				{
					string strPartName = Visual.m_SkinnedMeshRenderers[i].name;
					if ( Visual.m_SkinnedMeshRenderers[i].materials != null )
					{
						for ( int j=0; j<Visual.m_SkinnedMeshRenderers[i].materials.Length; ++j )
						{
							Texture tex = null;
							if (j < Visual.m_dicTextureAnimations[strPartName].Count)
							{
								tex = Visual.m_dicTextureAnimations[strPartName][j];
							}

							if (tex == null)
								continue;
							
							// Renderer.materials returns per-renderer material instances, so the
							// texture changes affect only this object.
							Visual.m_SkinnedMeshRenderers[i].materials[j].SetTexture("_MainTex", tex);
						}
					}
				}
			}
		}
		Visual.m_dicTextureAnimations.Clear();
	}

	/// <summary>
	/// Swaps _MainTex per material slot from the path list of each part named in dicTextureList,
	/// skipping the shadow mesh and empty paths. The texture being replaced is recorded first so
	/// RestoreMonsterPartTexture can put it back.
	/// </summary>
	public void SetMonsterPartTexture(short nVisualIndex, Dictionary<string, List<string>> dicTextureList)
	{
		if (dicTextureList == null)
			return;
		
		if ( !SetVisual(nVisualIndex) )
			return;

		// A new record replaces any previous one, so calling this twice without a restore in
		// between loses the textures recorded by the first call.
		Visual.m_dicTextureAnimations = new Dictionary<string, List<Texture>>();

		if (Visual.m_SkinnedMeshRenderers != null)
		{
			for (int i = 0; i < Visual.m_SkinnedMeshRenderers.Length; ++i)
			{
				if (Visual.m_SkinnedMeshRenderers[i] != null )
				{
					if (Visual.m_SkinnedMeshRenderers[i].name == "FX_blackshadow")
						continue;
					
					if (dicTextureList.ContainsKey(Visual.m_SkinnedMeshRenderers[i].name))
					{
						string strPartName = Visual.m_SkinnedMeshRenderers[i].name;
						if ( Visual.m_SkinnedMeshRenderers[i].materials != null )
						{
							for ( int j=0; j<Visual.m_SkinnedMeshRenderers[i].materials.Length; ++j )
							{
								string strTextureResPath = string.Empty;
								if (j < dicTextureList[strPartName].Count)
								{
									strTextureResPath = dicTextureList[strPartName][j];
								}
								


								
								if (strTextureResPath == string.Empty)
									continue;
								
								Texture2D tTexture = (Texture2D)ResourceSwitcher.Load(strTextureResPath, typeof(Texture2D));
								

								if (tTexture != null)
								{
									if (!Visual.m_dicTextureAnimations.ContainsKey(strPartName))
									{
										Visual.m_dicTextureAnimations.Add(strPartName, new List<Texture>());
									}
							
									// A slot's old texture is recorded only while the part's list
									// is still shorter than the slot number, so at most one
									// texture is stored per slot position.
									if(Visual.m_dicTextureAnimations[strPartName].Count <= j)
									{
										Visual.m_dicTextureAnimations[strPartName].Add(Visual.m_SkinnedMeshRenderers[i].materials[j].GetTexture("_MainTex"));
									}
									
									Visual.m_SkinnedMeshRenderers[i].materials[j].SetTexture("_MainTex", tTexture);
								}
							}
						}
					}
				}
			}
		}
	}
	
	

	/// <summary>
	/// Returns the cached alpha kept by SetSkinnedMeshTextureAlpha and RestoreShader, or 1 when the
	/// index cannot be resolved.
	/// </summary>
	public float GetSkinnedMeshTextureAlpha(short nVisualIndex)
	{
		if ( !SetVisual(nVisualIndex) )
			return 1f;
		
		return Visual.fTextureAlpgaSkinnedMesh;
	}
	

	public void SetSkinnedMeshTextureAlpha(short nVisualIndex, string strProperties, float fAlpha)
	{
		if ( !SetVisual(nVisualIndex) )
			return;

		// Exits when the alpha has not changed, which avoids reloading every shader on each call.
		if (Visual.fTextureAlpgaSkinnedMesh == fAlpha)
			return;

		Visual.fTextureAlpgaSkinnedMesh = fAlpha;

		if (Visual.uLookSlaveSet != null)
		{
			Visual.uLookSlaveSet.fAlpha = fAlpha;
		}

		if(Visual.m_SkinnedMeshRenderers != null)
		{
			for (int i = 0; i < Visual.m_SkinnedMeshRenderers.Length; ++i)
			{
				if (Visual.m_SkinnedMeshRenderers[i] != null && Visual.m_SkinnedMeshRenderers[i].materials != null)
				{
					for ( int j=0; j<Visual.m_SkinnedMeshRenderers[i].materials.Length; ++j )
					{
						// Alpha 1 restores each material's shader from m_dicShader, looked up by
						// material name; each material name must be a key there, or the Dictionary
						// indexer throws. Any other alpha switches to Transparent/Diffuse.
						if (fAlpha == 1.0f)
						{
							Visual.m_SkinnedMeshRenderers[i].materials[j].shader = (Shader)ResourceSwitcher.Load(Visual.m_dicShader[Visual.m_SkinnedMeshRenderers[i].materials[j].name], typeof(Shader));
						}
						else
						{
							Visual.m_SkinnedMeshRenderers[i].materials[j].shader = (Shader)ResourceSwitcher.Load("Transparent/Diffuse", typeof(Shader));
						}
						
						if (Visual.m_SkinnedMeshRenderers[i].materials[j].HasProperty(strProperties))
						{
							Color color = Visual.m_SkinnedMeshRenderers[i].materials[j].GetColor(strProperties);

							// Materials whose names contain "body" or "Body" get half the alpha
							// while faded: 0.6 gives 0.3 for those and 0.6 for the rest.
							if (fAlpha != 1.0f &&
							    (Visual.m_SkinnedMeshRenderers[i].materials[j].name.Contains("body") ||
							 	Visual.m_SkinnedMeshRenderers[i].materials[j].name.Contains("Body") ))
							{
								color.a = fAlpha*0.5f;
							}
							else
							{
								color.a = fAlpha;
							}							
							Visual.m_SkinnedMeshRenderers[i].materials[j].SetColor(strProperties, color);
						}						
					}
				}
			}
		}
	}

	/// <summary>
	/// Acts only on the first material whose name contains strSearchName, then returns. It neither
	/// updates the cached alpha nor halves body materials.
	/// </summary>
	public void SetSkinnedMeshTextureAlpha(short nVisualIndex, string strProperties, string strSearchName, float fAlpha)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		if(Visual.m_SkinnedMeshRenderers != null)
		{
			for (int i = 0; i < Visual.m_SkinnedMeshRenderers.Length; ++i)
			{
				if (Visual.m_SkinnedMeshRenderers[i] != null && Visual.m_SkinnedMeshRenderers[i].materials != null)
				{
					for ( int j=0; j<Visual.m_SkinnedMeshRenderers[i].materials.Length; ++j )
					{							
						if (Visual.m_SkinnedMeshRenderers[i].materials[j].name.Contains(strSearchName))
						{
							if (fAlpha == 1.0f)
							{
								Visual.m_SkinnedMeshRenderers[i].materials[j].shader = (Shader)ResourceSwitcher.Load(Visual.m_dicShader[Visual.m_SkinnedMeshRenderers[i].materials[j].name], typeof(Shader));
							}
							else
							{
								Visual.m_SkinnedMeshRenderers[i].materials[j].shader = (Shader)ResourceSwitcher.Load("Transparent/Diffuse", typeof(Shader));
							}
							
							if (Visual.m_SkinnedMeshRenderers[i].materials[j].HasProperty(strProperties))
							{
								Color color = Visual.m_SkinnedMeshRenderers[i].materials[j].GetColor(strProperties);
								color.a = fAlpha;
								Visual.m_SkinnedMeshRenderers[i].materials[j].SetColor(strProperties, color);
							}
							return ;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Loads the named shader onto every material of every skinned mesh except the shadow mesh.
	/// </summary>
	public void ChangeShader(short nVisualIndex, string strShader)
	{
		if ( !SetVisual(nVisualIndex) )
			return;

		if(Visual.m_SkinnedMeshRenderers != null)
		{
			for (int i = 0; i < Visual.m_SkinnedMeshRenderers.Length; ++i)
			{
				if (Visual.m_SkinnedMeshRenderers[i] != null)
				{
					if (Visual.m_SkinnedMeshRenderers[i].name == "FX_blackshadow")
						continue;		

					if(Visual.m_SkinnedMeshRenderers[i].materials != null)
					{
						for ( int j=0; j<Visual.m_SkinnedMeshRenderers[i].materials.Length; ++j )
						{
							Visual.m_SkinnedMeshRenderers[i].materials[j].shader = (Shader)ResourceSwitcher.Load(strShader, typeof(Shader));
						}						
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the colour from the first material, skipping the shadow mesh, that has the property,
	/// or white when there is none.
	/// </summary>
	public Color GetShaderColor(short nVisualIndex, string strProperty)
	{
		if ( !SetVisual(nVisualIndex) )
			return Color.white;
		
		if(Visual.m_SkinnedMeshRenderers != null)
		{
			for (int i = 0; i < Visual.m_SkinnedMeshRenderers.Length; ++i)
			{
				if (Visual.m_SkinnedMeshRenderers[i] != null)
				{
					if (Visual.m_SkinnedMeshRenderers[i].name == "FX_blackshadow")
						continue;		
					
					if(Visual.m_SkinnedMeshRenderers[i].materials != null)
					{
						for ( int j=0; j<Visual.m_SkinnedMeshRenderers[i].materials.Length; ++j )
						{
							if (Visual.m_SkinnedMeshRenderers[i].materials[j].HasProperty(strProperty))
							{
								return Visual.m_SkinnedMeshRenderers[i].materials[j].GetColor(strProperty);
							}
						}						
					}
				}
			}
		}
		return Color.white;
	}
	/// <summary>
	/// Applies the shader and then up to three properties, each set only on materials that have
	/// that property; the second and third properties are optional and default to an empty name.
	/// </summary>
	public void ChangeShaderColor(short nVisualIndex, string strShader, string strProperty, Color hdrColor, string strProperty1 = "", Color hdrColor1 = new Color(), string strProperty2 = "", float strValue = 0)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		if(Visual.m_SkinnedMeshRenderers != null)
		{
			for (int i = 0; i < Visual.m_SkinnedMeshRenderers.Length; ++i)
			{
				if (Visual.m_SkinnedMeshRenderers[i] != null)
				{
					if (Visual.m_SkinnedMeshRenderers[i].name == "FX_blackshadow")
						continue;
					
					if(Visual.m_SkinnedMeshRenderers[i].materials != null)
					{
						for ( int j=0; j<Visual.m_SkinnedMeshRenderers[i].materials.Length; ++j )
						{
							Visual.m_SkinnedMeshRenderers[i].materials[j].shader = (Shader)ResourceSwitcher.Load(strShader, typeof(Shader));
							
							if (Visual.m_SkinnedMeshRenderers[i].materials[j].HasProperty(strProperty))
							{
								Visual.m_SkinnedMeshRenderers[i].materials[j].SetColor(strProperty, hdrColor);
							}
							
							if (Visual.m_SkinnedMeshRenderers[i].materials[j].HasProperty(strProperty1))
							{
								Visual.m_SkinnedMeshRenderers[i].materials[j].SetColor(strProperty1, hdrColor1);
							}
							
							if (Visual.m_SkinnedMeshRenderers[i].materials[j].HasProperty(strProperty2))
							{
								Visual.m_SkinnedMeshRenderers[i].materials[j].SetFloat(strProperty2, strValue);
							}
						}
					}
				}
			}
		}
	}
	
	public void RestoreShader(short nVisualIndex)
	{
		if ( !SetVisual(nVisualIndex) )
			return;

		// Resets the cached alpha and the look set's alpha to 1 so they match the restored opaque
		// shaders; _Color is set back to white.
		Visual.fTextureAlpgaSkinnedMesh = 1.0f;
		if (Visual.uLookSlaveSet != null)
		{
			Visual.uLookSlaveSet.fAlpha = 1.0f;
		}
		
		if(Visual.m_SkinnedMeshRenderers != null)
		{
			for (int i = 0; i < Visual.m_SkinnedMeshRenderers.Length; ++i)
			{
				if (Visual.m_SkinnedMeshRenderers[i] != null)
				{
					if (Visual.m_SkinnedMeshRenderers[i].name == "FX_blackshadow")
						continue;

					if(Visual.m_SkinnedMeshRenderers[i].materials != null)
					{
						for ( int j=0; j<Visual.m_SkinnedMeshRenderers[i].materials.Length; ++j )
						{
							// Shaders come from m_dicShader by material name, the same lookup
							// SetSkinnedMeshTextureAlpha uses for alpha 1.
							Visual.m_SkinnedMeshRenderers[i].materials[j].shader = (Shader)ResourceSwitcher.Load(Visual.m_dicShader[Visual.m_SkinnedMeshRenderers[i].materials[j].name], typeof(Shader));
							Visual.m_SkinnedMeshRenderers[i].materials[j].SetColor("_Color", Color.white);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the shader name of the first non-null material found, or an empty string.
	/// </summary>
	public string GetShaderName(short nVisualIndex)
	{
		if (false == SetVisual(nVisualIndex))
		{
			return string.Empty;
		}

		// skinned mesh renderer
		if (Visual.m_SkinnedMeshRenderers != null)
		{
			for (int i = 0; i < Visual.m_SkinnedMeshRenderers.Length; ++i)
			{
				if (Visual.m_SkinnedMeshRenderers[i] != null)
				{
					if (Visual.m_SkinnedMeshRenderers[i].materials != null)
					{
						for (int j = 0; j < Visual.m_SkinnedMeshRenderers[i].materials.Length; ++j)
						{
							if (Visual.m_SkinnedMeshRenderers[i].materials[j] != null)
							{
								return Visual.m_SkinnedMeshRenderers[i].materials[j].shader.name;
							}							
						}
					}
				}
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Parents the target entry under a named transform of this entry and zeroes its local
	/// position, rotation and scale so it sits exactly on the socket. Both entries are held in
	/// locals because each GetVisual call replaces the shared cache.
	/// </summary>
	public bool Attach(short nVisualIndex, short nTarget, string strTargetName)
	{
		CVisual This = GetVisual(nVisualIndex);
		if (This == null)
		{
			return false;
		}

		CVisual Target  = GetVisual(nTarget);
		if(Target == null)
		{
			return false;
		}

		// Cached sockets are used directly; otherwise all descendants, inactive ones included, are
		// searched by exact name and a hit is added to m_dicSocket for later calls.
		if (This.m_dicSocket.ContainsKey(strTargetName))
		{
			Target.m_fxTransform.parent = This.m_dicSocket[strTargetName];
			Target.m_fxTransform.localPosition = Vector3.zero;
			Target.m_fxTransform.localRotation = Quaternion.identity;
			Target.m_fxTransform.localScale = Vector3.one;
			return true;
		}

		Transform[] pFindTr = This.m_fxRoot.GetComponentsInChildren<Transform>(true);
		foreach (Transform tr in pFindTr)
		{
			if (tr.name == strTargetName)
			{
				if (!This.m_dicSocket.ContainsKey(tr.name))
				{
					This.m_dicSocket.Add(tr.name, tr);
				}
				Target.m_fxTransform.parent = This.m_dicSocket[strTargetName];
				Target.m_fxTransform.localPosition = Vector3.zero;
				Target.m_fxTransform.localRotation = Quaternion.identity;
				Target.m_fxTransform.localScale = Vector3.one;
				return true;
			}
		}
		// False when no descendant has that name; the target is then left where it was.
		return false;
	}

	public bool Detach(short nVisualIndex)
	{
		CVisual This = GetVisual(nVisualIndex);
		if (This == null)
		{
			return false;
		}

		// Setting parent keeps the world pose, so the object stays in place in the scene after
		// detaching.
		This.m_fxTransform.parent = null;
		return true;
	}
	
	public Vector3 GetPositionBip(short nVisualIndex, string strBipName)
	{
		if ( !SetVisual(nVisualIndex) )
			return Vector3.zero;

	 	// Uses the socket cache when it exists, otherwise the first descendant whose name contains
	 	// strBipName; Vector3.zero when nothing matches.
	 	if ((Visual.m_dicSocket != null) && Visual.m_dicSocket.ContainsKey(strBipName))
		{
			return Visual.m_dicSocket[strBipName].position;
		}

		Transform[] pFindTr = Visual.m_fxRoot.GetComponentsInChildren<Transform>(true);
		foreach (Transform tr in pFindTr)
		{
			if (tr.name.Contains(strBipName))
			{
				return tr.position;
			}
		}		
		return Vector3.zero;
	}	

	public void SetPositionBip(short nVisualIndex, string strBipName, Vector3 v3Position)
	{
		if ( !SetVisual(nVisualIndex) )
			return;

		// Moves the cached socket and then also every descendant whose name contains strBipName,
		// so more than one transform can move.
		if ((Visual.m_dicSocket != null) && Visual.m_dicSocket.ContainsKey(strBipName))
		{
			Visual.m_dicSocket[strBipName].position = v3Position;
		}
		
		Transform[] pFindTr = Visual.m_fxRoot.GetComponentsInChildren<Transform>(true);
		foreach (Transform tr in pFindTr)
		{
			if (tr.name.Contains(strBipName))
			{
				tr.position = v3Position;
			}
		}		
	}	
	
	public Vector3 GetRotationBip(short nVisualIndex, string strBipName)
	{
		if ( !SetVisual(nVisualIndex) )
			return Vector3.zero;
		
		// Reads only the socket cache and does not search descendants, so a name never cached by
		// Attach returns zero.
		if (Visual.m_dicSocket.ContainsKey(strBipName))
		{
			Vector3 v3Rotation = Visual.m_dicSocket[strBipName].rotation.eulerAngles;
			return v3Rotation;
		}
		return Vector3.zero;
	}
	
	
	public Transform GetParent(short nVisualIndex)
	{
		if ( !SetVisual(nVisualIndex) )
			return null;
		
		return Visual.m_fxTransform.parent;
	}

	/// <summary>
	/// Entries without a Projector are ignored.
	/// </summary>
	public void SetProjectorOthographicSize(short nVisualIndex, float fValue)
	{
		if ( !SetVisual(nVisualIndex) )
			return;
		
		if (Visual.m_Projector == null)
			return;

		Visual.m_Projector.orthographicSize = fValue;
	}
	
	#endregion ======================================== transform function ========================================
}
