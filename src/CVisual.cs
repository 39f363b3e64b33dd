/*
 * CVisual wraps one GameObject hierarchy (m_fxRoot), which must be assigned before Init. The first
 * Init caches the hierarchy's particle, trail, renderer, socket and shader data, and later Init
 * calls only reset the per-use fields. Enable and SetUse switch the visual on and off, restoring
 * trail settings from the cache. AttachParts, ActiveParts and MoveChildBip01 assemble skinned-mesh
 * parts. Generate then merges the active parts into the renderer whose name contains "body" and
 * destroys the rest.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CVisual
{
	public GameObject m_fxRoot;
	public Transform m_fxTransform;
	
	public string m_strName = string.Empty;

	public short nVisualIndex;
	
	public short m_nMotionCounter = 0;
	
	private bool m_bInit;
	
	private bool m_bVisual = false;
	
	/// <summary>
	/// Returns null when there is no live CGamePlay singleton instance, because Unity objects test
	/// false once destroyed.
	/// </summary>
	public CManager Manager( CManager.EManagerID eManager ) { return CSingletonMono<CGamePlay>.Instance ? CSingletonMono<CGamePlay>.Instance.Manager( eManager ) : null; }
	
	public class CTrailRenderer
	{
		public float fTime;
		public float fStartWidth;
		public float fEndWidth;
	}
	
	/// <summary>
	/// One settings object serves every trail. InitTrailRenderer overwrites it for each trail, so
	/// the last trail's values win: trails with time 0.5 and 1.0 are both restored to 1.0.
	/// </summary>
	public CTrailRenderer m_stTrailRenderer;
	public TrailRenderer[] m_aTrailRenderer;

	public struct stParticleSystem
	{
		public string		m_strName;
		public float		fStartSize;
		public float		fEmissionRate;
		public float		fStartDelay;
		
		public stParticleSystem( string strName, float _fStartSize, float _fEmissionRate, float _fStartDelay )
		{
			m_strName = strName;
			fStartSize = _fStartSize;
			fEmissionRate = _fEmissionRate;
			fStartDelay = _fStartDelay;
		}
	}
	
	/// <summary>
	/// Keyed by the particle system's GameObject name. Only the first system with a given name is
	/// recorded, and later duplicates are skipped.
	/// </summary>
	public Dictionary<string,stParticleSystem>	m_dicParticleSystem = new Dictionary<string, stParticleSystem>();

	public List<string> m_Anim;

    public String m_strAniName;
    public String m_strPreAniName;
	
	public Animation m_Animation;

	public Renderer[] m_Renderers;
	public SkinnedMeshRenderer[] m_SkinnedMeshRenderers;

	public Dictionary<string, Transform> m_dicSocket;
	
	public bool m_bRemoveColliderForObserve = false;

	public Dictionary<string, string> m_dicShader = null;

	public bool m_bPeriod		= false;

	public bool m_bShadow		= false;

	/// <summary>
	/// Stays 1 unless Init finds a collider. Then it becomes the length of the bounds' diagonal, so
	/// bounds of 1x2x2 give 3.
	/// </summary>
	float m_fPeriodTime = 1;
	
	public float m_fPlayTime = 0;
	
	public Vector3 m_vecDefaultLocalScale;
	
	public ParticleSystem[] m_aParticleSystem;
	
	public float m_fLastCreateTime = 0;
	public float m_fDestroyTime = 0;

	public Dictionary<string, List<Texture> > m_dicTextureAnimations;
	public Projector m_Projector;

	public UISprite m_Sprite;

	public bool bIsUnitBody = false;			// 유닛 몸체 (풀 해제 대상)
	public bool bIsElementary = false;
	public bool bResourceHave = false;			// 풀에서 재사용됨
	public float fTextureAlpgaSkinnedMesh = 1f;

	/// <summary>
	/// Parts that follow the body's alpha when it fades.
	/// </summary>
	public class cLookSlaveSet
	{
		public float fAlpha = 1f;
	}
	public cLookSlaveSet uLookSlaveSet;

	/// <summary>
	/// Shows or hides the visual; bTrailRenderer also switches its trails.
	/// </summary>
	public void Enable( bool bEnable, bool bTrailRenderer )
	{
		m_fxRoot.SetActive( bEnable );
		// Trails are touched only on request and only after InitTrailRenderer has filled the
		// array, which happens in the first Init.
		if( bTrailRenderer && m_aTrailRenderer != null )
			TrailRendererEnable( bEnable );
	}
	
	public void SetUse( bool bUse ) { m_bVisual = bUse; }
	public bool GetUse() { return m_bVisual; }
	
	/// <summary>
	/// Drops the animation list, socket map and trail settings. SetBipSocket recreates the socket
	/// map if it is called again.
	/// </summary>
	public void OnDestroy()
	{
		if( m_Anim != null ) { m_Anim.Clear(); m_Anim = null; }
		if( m_dicSocket != null ) { m_dicSocket.Clear(); m_dicSocket = null; }
		m_stTrailRenderer = null;
	}
	
	void InitTrailRenderer()
	{
		// Without inactive children included. With no trails the array is empty and
		// m_stTrailRenderer stays null.
		m_aTrailRenderer = m_fxRoot.GetComponentsInChildren<TrailRenderer>();
		for( int iChild = 0; iChild < m_aTrailRenderer.Length; iChild++ )
		{
			m_stTrailRenderer = new CVisual.CTrailRenderer();
			m_stTrailRenderer.fTime = m_aTrailRenderer[iChild].time;
			m_stTrailRenderer.fStartWidth = m_aTrailRenderer[iChild].startWidth;
			m_stTrailRenderer.fEndWidth = m_aTrailRenderer[iChild].endWidth;
		}
	}
	
	void TrailRendererEnable( bool bEnable )
	{
		for( int iChild = 0; iChild < m_aTrailRenderer.Length; iChild++ )
		{
			// Set inside the loop, so the play time only updates when at least one trail exists.
			m_fPlayTime = Time.time;
			
			if( bEnable )
			{
				m_aTrailRenderer[iChild].time = m_stTrailRenderer.fTime;
				m_aTrailRenderer[iChild].startWidth = m_stTrailRenderer.fStartWidth;
				m_aTrailRenderer[iChild].endWidth = m_stTrailRenderer.fEndWidth;
			}
			else
			{
				// Hiding zeroes the time and widths instead of disabling the component. Enabling
				// copies the cached values back.
				m_aTrailRenderer[iChild].time = 0;
				m_aTrailRenderer[iChild].startWidth = 0;
				m_aTrailRenderer[iChild].endWidth = 0;
			}
		}
	}
	
	/// <summary>
	/// Runs on every reuse. Name, use flag, shadow and collider flags and the create time reset
	/// each call, while the component caching below runs only once per instance.
	/// </summary>
	public void Init( string strName, bool bShadowCaster = false, bool bRemoveColliderForObserve = false )
	{
		m_fLastCreateTime = Time.time;
		
		m_strName = strName;
		SetUse( true );
		m_bShadow = bShadowCaster;
		m_bRemoveColliderForObserve = bRemoveColliderForObserve;
		
		if( m_bInit == false )
		{
			m_bInit = true;
			
			m_fxTransform = m_fxRoot.transform;
			m_vecDefaultLocalScale = m_fxTransform.localScale;
			
			// Passing true includes inactive children. The trail and animation lookups below use
			// the default, which skips inactive ones.
			m_aParticleSystem = m_fxRoot.GetComponentsInChildren<ParticleSystem>( true );
			if( m_aParticleSystem != null ) {
				for( int iLoop = 0; iLoop < m_aParticleSystem.Length; iLoop++ )
				    {
					if (!m_dicParticleSystem.ContainsKey(m_aParticleSystem[iLoop].name))
					    {
						// Stores each system's starting size, emission rate and delay as baseline
						// values, captured once.
						m_dicParticleSystem.Add( m_aParticleSystem[iLoop].name, new stParticleSystem( m_aParticleSystem[iLoop].name, m_aParticleSystem[iLoop].startSize, m_aParticleSystem[iLoop].emissionRate, m_aParticleSystem[iLoop].startDelay ) );
					    }
				}
			}
			
			InitTrailRenderer();

			m_Animation = m_fxRoot.GetComponentInChildren<Animation>();
			m_Anim = new List<string>();



            // Only the first collider found in the hierarchy sets the period time.
            Collider collider = (Collider)m_fxRoot.GetComponentInChildren(typeof(Collider));
            if (collider != null)
                m_fPeriodTime = collider.bounds.size.magnitude;

            m_Projector = (Projector)m_fxRoot.GetComponentInChildren(typeof(Projector));

			// m_Renderers is used as scratch here. The final array lists mesh renderers first,
			// then skinned mesh renderers, inactive ones included.
			List<Renderer> lstRenderer = new List<Renderer>();
			m_Renderers = m_fxRoot.GetComponentsInChildren<MeshRenderer>( true );
			lstRenderer.AddRange( m_Renderers );
			m_Renderers = m_fxRoot.GetComponentsInChildren<SkinnedMeshRenderer>( true );
			lstRenderer.AddRange( m_Renderers );
			
			m_Renderers = lstRenderer.ToArray();
			// Kept separately because AttachParts, ActiveParts and Generate work only on skinned
			// meshes.
			m_SkinnedMeshRenderers = m_fxRoot.GetComponentsInChildren<SkinnedMeshRenderer>( true );
			
			SetBipSocket();
			// Must follow the renderer collection, since the shader map is built from m_Renderers.
			SetDicShader();
			
			// This sits inside the first-time block, so the flag strips components only on an
			// instance's first Init. Later calls with the flag set change nothing here.
			if( m_bRemoveColliderForObserve )
			    {
				Collider[] arrCollider = m_fxRoot.GetComponentsInChildren<Collider>();
				for( int nCounter = 0; nCounter < arrCollider.Length; nCounter++ )
				    {
					UnityEngine.Object.Destroy( arrCollider[nCounter] );
				    }
				
				CCollisionProcess[] arrCCollisionProcess = m_fxRoot.GetComponentsInChildren<CCollisionProcess>();
				for( int nCounter = 0; nCounter < arrCCollisionProcess.Length; nCounter++ )
				    {
					UnityEngine.Object.Destroy( arrCCollisionProcess[nCounter] );
				    }
                Projector[] arrCProjector = m_fxRoot.GetComponentsInChildren<Projector>();
                for (int nCounter = 0; nCounter < arrCProjector.Length; nCounter++)
                {
                    UnityEngine.Object.Destroy(arrCProjector[nCounter]);
                }
				
				// NavMeshAgent and CAnimatorController are looked up on the root object only, not
				// on its children.
				NavMeshAgent pNavMeshAgent = (NavMeshAgent)(m_fxRoot.GetComponent(typeof( NavMeshAgent ) ) );
				UnityEngine.Object.Destroy( pNavMeshAgent );
				
				CAnimatorController pScriptAnimatorController = (CAnimatorController)m_fxRoot.GetComponent(typeof( CAnimatorController ) );
				UnityEngine.Object.Destroy( pScriptAnimatorController );
			    }
		}
	}

	public void SetBipSocket()
	{
		// Rebuilt from scratch on each call, inactive transforms included. With duplicate names,
		// the first transform in hierarchy order wins.
		Transform[] arrTransform = m_fxRoot.GetComponentsInChildren<Transform>( true );
		if( m_dicSocket == null ) { m_dicSocket = new Dictionary<string, Transform>(); }
		m_dicSocket.Clear();
		
		foreach( Transform transform in arrTransform )
		{
			if (!m_dicSocket.ContainsKey(transform.name))
			    {
				m_dicSocket.Add( transform.name, transform );
			    }
		}
	}
	
	/// <summary>
	/// Maps each material name to its shader name, keeping the first entry per name.
	/// Renderer.materials gives per-renderer material instances in Unity.
	/// </summary>
	public void SetDicShader()
	{
		if( m_dicShader == null ) { m_dicShader = new Dictionary<string, string>(); }
		m_dicShader.Clear();
		if( m_Renderers != null )
		{
			for( int i = 0, iMax = m_Renderers.Length; i < iMax; i++ )
			{
				if( m_Renderers[i] != null )
				{
					for( int j = 0, jMax = m_Renderers[i].materials.Length; j < jMax; j++ )
					{
						if (!m_dicShader.ContainsKey(m_Renderers[i].materials[j].name))
						    {
							m_dicShader.Add(m_Renderers[i].materials[j].name, m_Renderers[i].materials[j].shader.name);
						    }
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Loads a prefab through ResourceSwitcher and returns null when nothing loads. Otherwise it
	/// places an instance under fxRoot with identity local position, rotation and scale.
	/// </summary>
	public GameObject AttachParts( GameObject fxRoot, string strName, bool bAtOnce )
	{
		UnityEngine.Object objectMesh = ResourceSwitcher.Load( strName, typeof( GameObject ) );
		if( objectMesh != null ) {
			GameObject partsObject = (GameObject)UnityEngine.Object.Instantiate( objectMesh );
			partsObject.transform.parent			= fxRoot.transform;
			partsObject.transform.localPosition		= Vector3.zero;
			partsObject.transform.localRotation		= Quaternion.identity;
			partsObject.transform.localScale		= Vector3.one;
			
			// With bAtOnce the skinned renderer list is refreshed from fxRoot at once, so
			// ActiveParts and Generate see the new part. Without it, the list still lacks the
			// part.
			if( bAtOnce ) {
				m_SkinnedMeshRenderers = fxRoot.GetComponentsInChildren<SkinnedMeshRenderer>( true );
			}
			
			return partsObject;
		}
		return null;
	}

	/// <summary>
	/// Matches by substring and toggles only the first hit, so "hair" switches "hair_01" but not
	/// "hair_02". Entries nulled by Generate are skipped.
	/// </summary>
	public void ActiveParts( string strName, bool bActive )
	{
		for( int i = 0; i < m_SkinnedMeshRenderers.Length; i++ )
		{
			if( m_SkinnedMeshRenderers[i] != null && m_SkinnedMeshRenderers[i].name.Contains( strName ) )
			{
				m_SkinnedMeshRenderers[i].gameObject.SetActive( bActive );
				break;
			}
		}
	}

	/// <summary>
	/// Reparents the first transform named exactly "Bip01" under mom with an identity local
	/// transform. A null child returns at once, and mom must not be null.
	/// </summary>
	public void MoveChildBip01( GameObject mom, GameObject child )
	{
		if( child == null ) { return; }
		Transform[] arrTransform = child.GetComponentsInChildren<Transform>( true );
		foreach( Transform transform in arrTransform )
		{
			if( transform.name == "Bip01" )
			{
				transform.transform.parent = mom.transform;
				transform.transform.localPosition = Vector3.zero;
				transform.transform.localRotation = Quaternion.identity;
				transform.transform.localScale = Vector3.one;
				break;
			}
		}
	}
	
	/// <summary>
	/// Works in three passes and needs an active renderer whose name contains "body"; otherwise
	/// parentMeshRenderer stays null. Example: body(A), hair1(B), hair2(B), hat(C). Pass two merges
	/// body, hair1 and hair2 into one submesh with material A. Pass three combines that result with
	/// hat, giving submeshes [A, C]. The hair and hat objects are then destroyed.
	/// </summary>
	public GameObject Generate( GameObject parentObject )
	{
		// Counts active renderers per material name. Every active renderer gets an entry, so the
		// lookups in later passes always find their key.
		Dictionary<string, int> dicMaterialDuplicate = new Dictionary<string, int>();
		for( int i = 0; i < m_SkinnedMeshRenderers.Length; i++ )
		{
			if( m_SkinnedMeshRenderers[i] != null )
			{
				if( m_SkinnedMeshRenderers[i].gameObject.activeInHierarchy )
				{
					if( dicMaterialDuplicate.ContainsKey( m_SkinnedMeshRenderers[i].material.name ) ) dicMaterialDuplicate[m_SkinnedMeshRenderers[i].material.name]++;
					else dicMaterialDuplicate.Add( m_SkinnedMeshRenderers[i].material.name, 1 );
				}
				else
				{
					// Inactive parts are destroyed and nulled, so later passes and ActiveParts
					// skip them.
					UnityEngine.Object.Destroy( m_SkinnedMeshRenderers[i].gameObject );
					m_SkinnedMeshRenderers[i] = null;
				}
			}
		}

		SkinnedMeshRenderer parentMeshRenderer = null;

		List<CombineInstance> combinesDup = new List<CombineInstance>();
		List<Material> materialsDup = new List<Material>();
		List<Transform> bonesDup = new List<Transform>();
		for( int i = 0; i < m_SkinnedMeshRenderers.Length; i++ )
		{
			if( m_SkinnedMeshRenderers[i] != null )
			{
				if( m_SkinnedMeshRenderers[i].gameObject.activeInHierarchy )
				{
					SkinnedMeshRenderer meshRenderer = m_SkinnedMeshRenderers[i];
					if( meshRenderer.name.Contains( "body" ) || 1 < dicMaterialDuplicate[m_SkinnedMeshRenderers[i].material.name] )
					{
						// If several renderers contain "body", the last one becomes the merge
						// target.
						if( meshRenderer.name.Contains( "body" ) )
						{
							parentMeshRenderer = meshRenderer;
							materialsDup.AddRange( meshRenderer.materials );	// dup
						}
						
						for( int j = 0; j < meshRenderer.sharedMesh.subMeshCount; j++ )
						{
							CombineInstance combine = new CombineInstance();
							combine.mesh			= meshRenderer.sharedMesh;
							combine.subMeshIndex	= j;
							combinesDup.Add( combine );
						}
						bonesDup.AddRange( meshRenderer.bones );	// dup
					}
				}
				else
				{
					UnityEngine.Object.Destroy( m_SkinnedMeshRenderers[i].gameObject );
					m_SkinnedMeshRenderers[i] = null;
				}
			}
		}
		
		parentMeshRenderer.sharedMesh = new Mesh();
		// mergeSubMeshes true collapses every input into one submesh. useMatrices false takes the
		// vertices in each mesh's own space.
		parentMeshRenderer.sharedMesh.CombineMeshes( combinesDup.ToArray(), true, false ); // merge sub mesh to same material
		parentMeshRenderer.bones  = bonesDup.ToArray(); // setting bone
		parentMeshRenderer.materials = materialsDup.ToArray(); // setting material
		
		
		List<CombineInstance> combines = new List<CombineInstance>();
		List<Material> materials = new List<Material>();
		List<Transform> bones = new List<Transform>();
		for( int i = 0; i < m_SkinnedMeshRenderers.Length; i++ )
		{
			if( m_SkinnedMeshRenderers[i] != null )
			{
				if( m_SkinnedMeshRenderers[i].gameObject.activeInHierarchy )
				{
					SkinnedMeshRenderer meshRenderer = m_SkinnedMeshRenderers[i];
					// The body now carries the pass-two mesh, materials and bones. Re-adding it
					// here keeps the shared-material merge in the final mesh.
					if( meshRenderer.name.Contains( "body" ) || 1 == dicMaterialDuplicate[m_SkinnedMeshRenderers[i].material.name] )
					{
						materials.AddRange( meshRenderer.materials );
						for( int j = 0; j < meshRenderer.sharedMesh.subMeshCount; j++ )
						{
							CombineInstance combine = new CombineInstance();
							combine.mesh			= meshRenderer.sharedMesh;
							combine.subMeshIndex	= j;
							combines.Add( combine );
						}
						bones.AddRange( meshRenderer.bones );
					}
				}
				else
				{
					UnityEngine.Object.Destroy( m_SkinnedMeshRenderers[i].gameObject );
					m_SkinnedMeshRenderers[i] = null;
				}
			}
		}
		
		parentMeshRenderer.sharedMesh = new Mesh();
		// mergeSubMeshes false keeps one submesh per input, in the same order as the materials
		// list, so submesh i draws with materials[i].
		parentMeshRenderer.sharedMesh.CombineMeshes( combines.ToArray(), false, false );
		parentMeshRenderer.bones  = bones.ToArray(); // setting bone
		parentMeshRenderer.materials = materials.ToArray(); // setting material



		// Every surviving renderer without "body" in its name has been folded into the body mesh,
		// so its GameObject is destroyed.
		for( int i = 0; i < m_SkinnedMeshRenderers.Length; i++ )
		{
			if( m_SkinnedMeshRenderers[i] != null )
			{
				SkinnedMeshRenderer meshRenderer = m_SkinnedMeshRenderers[i];
				if( !meshRenderer.name.Contains( "body" ) )
				{
					UnityEngine.Object.Destroy( m_SkinnedMeshRenderers[i].gameObject );
					m_SkinnedMeshRenderers[i] = null;
				}
			}
		}

		// The skinned list is re-read from parentObject, while m_Renderers below is rebuilt from
		// m_fxRoot in the same order as in Init.
		m_SkinnedMeshRenderers = parentObject.GetComponentsInChildren<SkinnedMeshRenderer>( true );
		
		
		List<Renderer> lstRenderer = new List<Renderer>();
		m_Renderers = m_fxRoot.GetComponentsInChildren<MeshRenderer>( true );
		lstRenderer.AddRange( m_Renderers );
		m_Renderers = m_fxRoot.GetComponentsInChildren<SkinnedMeshRenderer>( true );
		lstRenderer.AddRange( m_Renderers );
		
		m_Renderers = lstRenderer.ToArray();

		return parentObject;
	}
}
