/*
 * Produces a trail of ghost copies of a unit. On a fixed interval it poses the next of the unit's
 * prepared after-effect animators in the same animation state and time as the unit. It then
 * freezes that copy in place, shows it, and schedules it to hide again. Start sizes two parallel
 * per-copy arrays from the unit's AfterEffectList. Each Update runs the freeze loop before the
 * spawn step. OnDestroy cancels pending hide triggers and releases the copies' visuals. The copy
 * count is fixed at Start.
 */
using UnityEngine;
using System.Collections.Generic;

/***********************************************************************************************
 * Desc      : Trigger - 환각(블러지는 환각 효과)
 * Date      : 2013.12.02
 ***********************************************************************************************/
public class CTriggerAfterEffect : CTrigger
{
    /// <summary>
    /// Pairs a copy's visual, whose nVisualIndex drives the renderer and visual-pool calls, with
    /// the Animator that plays the copied pose.
    /// </summary>
    public class cAfterEffect
    {
        public CVisual      m_cEffect = null;
        public Animator     m_Animator = null;

        public cAfterEffect(CVisual _cEffect, Animator _Animator)
        {
            m_cEffect   = _cEffect;
            m_Animator  = _Animator;
        }
    }

    /// <summary>
    /// Number of copies handled, fixed at Start. It stays zero when the unit was missing then, so
    /// Update and OnDestroy loop over nothing.
    /// </summary>
    private int                 m_nInstanceCount    = 0;
    /// <summary>
    /// Round-robin index of the next copy to pose. It advances only when a copy was actually posed,
    /// so a busy slot is retried on the next interval.
    /// </summary>
    private int                 m_nAnimatorIndex    = 0;
    /// <summary>
    /// Time of the last spawn attempt. Starting at 0 makes the first Update spawn at once.
    /// </summary>
    private float               m_fKeepTime         = 0.0f;

    /// <summary>
    /// Per copy: the time it was frozen, or 0 while it is free.
    /// </summary>
    private List<float>         m_arrayWaits        = new List<float>();
    /// <summary>
    /// Per copy: the state name hash it was told to play and is waiting to freeze on, or 0 when
    /// nothing is pending.
    /// </summary>
    private List<int>           m_arrayAfterEffect  = new List<int>(); 

    /// <summary>
    /// The minimum gap between spawns. It is also how long a frozen copy holds its slot before the
    /// slot can be reused.
    /// </summary>
    private float               m_fFadeTime         = 0.1f;
    /// <summary>
    /// How long after freezing a copy its renderer is switched off by a CTriggerRendererEnable.
    /// </summary>
    private float               m_fWaitTime         = 0.5f;
	
    public CTriggerAfterEffect( float _fStartTime, float _fEndTime, int _nTargetID, float _fFadeTime = 0.1f, float _fWaitTime = 0.5f) 
        : base(_fStartTime, _fEndTime, _nTargetID)
    {
        m_fFadeTime         = _fFadeTime;
        m_fWaitTime         = _fWaitTime;
    }
	
    public override void Start()
    {
        CUnitManager _cUnitManager  = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CUnit        _cUnit         = _cUnitManager.GetUnit(m_iID);

        if(_cUnit != null)
        {
            m_nInstanceCount    = _cUnit.AfterEffectList.Count;

            for(int i = 0; i < _cUnit.AfterEffectList.Count; i++)
            {
                m_arrayWaits.Add(0.0f);
                m_arrayAfterEffect.Add(0);
            }
        }
    }
	
    public override void OnDestroy()
    {
        CUnitManager    _cUnitManager   = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CVisualManager  _cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        CTriggerManager _cTriggerManager    = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

        CUnit           _cUnit              = _cUnitManager.GetUnit(m_iID);

        if(_cUnit != null)
        {
            for(int i = 0; i < m_nInstanceCount; i++)
            {
                // Cancels hide triggers still pending for each copy before marking its visual
                // unused.
                _cTriggerManager.RemoveTrigger(_cUnit.AfterEffectList[i].m_cEffect.nVisualIndex, typeof(CTriggerRendererEnable));
                _cVisualManager.SetUseVisual(_cUnit.AfterEffectList[i].m_cEffect.nVisualIndex, false);
            }
        }
    }
	
    public override void Update()
    {
        CUnitManager    _cUnitManager   = (CUnitManager)Manager(CManager.EManagerID.MI_UNIT_MANAGER);
        CVisualManager  _cVisualManager = (CVisualManager)Manager(CManager.EManagerID.MI_START_INIT);

        CUnit _cUnit = _cUnitManager.GetUnit(m_iID);

        if(_cUnit != null)
        {
            Animator _sourceAnimator = _cUnit.AnimatorController.GetAnimator();
            
            if(_sourceAnimator == null)
            {
                return;
            }

            for(int _instantAnimatorCount = 0; _instantAnimatorCount < m_nInstanceCount; _instantAnimatorCount++)
            {
                // Frees a slot once its freeze is older than m_fFadeTime. Example with the
                // defaults 0.1 and 0.5: a copy frozen at t=3.0 is reusable after t=3.1, while it
                // stays visible until about t=3.5.
                if(m_arrayWaits[_instantAnimatorCount] != 0.0f && m_arrayWaits[_instantAnimatorCount] + m_fFadeTime < Time.time)
                {
                    m_arrayWaits[_instantAnimatorCount] = 0.0f;
                    m_arrayAfterEffect[_instantAnimatorCount] = 0;
                }

                if(m_arrayAfterEffect[_instantAnimatorCount] == 0)
                {
                    continue;
                }

                Animator _animator = _cUnit.AfterEffectList[_instantAnimatorCount].m_Animator;

                if(_animator == null)
                {
                    continue;
                }

                // Only layer 0 of the source unit is compared. A zero hash means no usable state,
                // so the copy keeps waiting.
                AnimatorStateInfo _animatorStateInfo = _sourceAnimator.GetCurrentAnimatorStateInfo(0);
                if(0 == _animatorStateInfo.nameHash)
                {
                    continue;
                }

                // The copy freezes only while the source is in the state the copy was told to
                // play. Otherwise the slot stays pending until the source matches or the spawn
                // step poses the slot again.
                if(_animatorStateInfo.nameHash == m_arrayAfterEffect[_instantAnimatorCount])
                {
                    m_arrayAfterEffect[_instantAnimatorCount] = 0;
                    // Speed 0 holds the pose, and snapping to the source transform places the
                    // ghost exactly where the unit is now.
                    _animator.speed                 = 0.0f;
                    m_arrayWaits[_instantAnimatorCount]  = Time.time;
                    _animator.gameObject.transform.position = _sourceAnimator.gameObject.transform.position;
                    _animator.gameObject.transform.rotation = _sourceAnimator.gameObject.transform.rotation;

                    CTriggerManager _cTriggerManager    = (CTriggerManager)Manager(CManager.EManagerID.MI_TRIGGER_MANAGER);

                    _cVisualManager.RendererEnable(_cUnit.AfterEffectList[_instantAnimatorCount].m_cEffect.nVisualIndex, true);
                    // Any earlier hide trigger for this visual is removed first, so only the new
                    // one, due at now + m_fWaitTime, turns the renderer off.
                    _cTriggerManager.RemoveTrigger(_cUnit.AfterEffectList[_instantAnimatorCount].m_cEffect.nVisualIndex, typeof(CTriggerRendererEnable));
                    _cTriggerManager.CreateTrigger(new CTriggerRendererEnable(Time.time + m_fWaitTime, 0.0f, _cUnit.AfterEffectList[_instantAnimatorCount].m_cEffect.nVisualIndex, false));
                }
            }

            // Spawns at most one copy per m_fFadeTime interval. The interval is measured from the
            // last attempt, even when no copy was free.
            if(m_fKeepTime + m_fFadeTime < Time.time)
            {
                m_fKeepTime = Time.time;

                AnimatorStateInfo _animatorStateInfo = _sourceAnimator.GetCurrentAnimatorStateInfo(0);

                if(m_nAnimatorIndex < m_nInstanceCount && m_arrayWaits[m_nAnimatorIndex] == 0.0f)
                {
                    Animator _animator = _cUnit.AfterEffectList[m_nAnimatorIndex].m_Animator;

                    if(_animator != null)
                    {
                        // These named parameters are copied so that the copy's controller takes
                        // the same transitions as the source.
                        _animator.SetInteger("iState", _sourceAnimator.GetInteger("iState"));
                        _animator.SetFloat("fSubState", _sourceAnimator.GetFloat("fSubState"));
                        _animator.SetFloat("fMotionIndex", _sourceAnimator.GetFloat("fMotionIndex"));
                        _animator.SetFloat("fMoveSpeed", _sourceAnimator.GetFloat("fMoveSpeed"));
                        _animator.SetFloat("fMoveX", _sourceAnimator.GetFloat("fMoveX"));
                        _animator.SetFloat("fMoveY", _sourceAnimator.GetFloat("fMoveY"));
                        _animator.SetFloat("fMoveZ", _sourceAnimator.GetFloat("fMoveZ"));

                        // Jumps straight into the source's current state at the same normalized
                        // time. The hash is recorded so the freeze loop can catch it.
                        _animator.Play(_animatorStateInfo.nameHash, 0, _animatorStateInfo.normalizedTime);
                        m_arrayAfterEffect[m_nAnimatorIndex] = _animatorStateInfo.nameHash;

                        m_nAnimatorIndex++;

                        // Wraps back to the first copy after the last one.
                        if(m_nInstanceCount <= m_nAnimatorIndex)
                        {
                            m_nAnimatorIndex = 0;
                        }
                    }
                }
            }
        }
    }
}
