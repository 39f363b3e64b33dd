/*
 * Holds scene-wide references (cameras, the sound manager object, the damage text object) and
 * caches unit bodies. Awake fills unset camera and sound manager references by name and prepares
 * one empty cache slot per E_BODY value. LoadBody hands out the first body of a type and clones it
 * on later calls. NoneUnitDestroy and OnDestroy release the prefabs.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CHierarchy : MonoBehaviour {

	public enum E_BODY
	{
		Unit01,
		Max
	}

	public Camera m_MainCamera;
	public Camera m_MinimapCamera;
	public Camera m_BackCamera;
	public Camera m_UICamera;
	public GameObject m_SoundManager;    // holds the stage's preloaded AudioSources
    public GameObject    m_DamageTextObject;

	private List<GameObject> CloneBody;
	/// <summary>
	/// One slot per E_BODY entry before Max, which is currently one slot.
	/// </summary>
	public  GameObject[]     m_UnitPrefabs  =  new GameObject[(byte)E_BODY.Max];



	void OnDestroy()
	{
        for (byte i = 0; i < (byte)m_UnitPrefabs.Length; ++i)
            if (m_UnitPrefabs[i] != null){
                Destroy(m_UnitPrefabs[i]);
                m_UnitPrefabs[i] = null;
            }


        m_UnitPrefabs  =  null;

        Destroy(m_DamageTextObject);
        System.GC.Collect();
	}
	// Use this for initialization
	void Awake ()
	{
		// References the scene did not set are taken from the scene's objects of the same role.
		if (m_MainCamera == null && GameObject.Find("Camera") != null)
			m_MainCamera = GameObject.Find("Camera").GetComponent<Camera>();
		if (m_UICamera == null && GameObject.Find("UI Camera") != null)
			m_UICamera = GameObject.Find("UI Camera").GetComponent<Camera>();
		if (m_SoundManager == null)
			m_SoundManager = GameObject.Find("SoundManager") ?? new GameObject("SoundManager");

		CloneBody  =  new List<GameObject>();
        	
		for(byte i=0; i<(byte)E_BODY.Max;i++)
		{
			GameObject Unit  =  null;
			CloneBody.Add(Unit);
		}
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	  	
	}
    public void NoneUnitDestroy()
    {
   		for (byte i = 0; i < (byte)m_UnitPrefabs.Length; ++i)
   		{
			// Destroys prefabs whose body was never requested through LoadBody, and leaves cached
			// ones in place.
			if(CloneBody[i] == null)
			{
				Destroy(m_UnitPrefabs[i]);
				m_UnitPrefabs[i] = null;
			}
		}
    }
	//유닛마다 페이지아웃시 문제가 생기기
	public GameObject LoadBody( E_BODY Body, bool isClone )
	{
		if(CloneBody[(byte)Body] == null)         
		{
			GameObject       Origin  =  m_UnitPrefabs[(byte)Body];
			if( Origin == null )
			{
				// With no prefab assigned, loads Prefabs/Player/ plus the enum name and
				// instantiates it.
				string szPath    =  "Prefabs/Player/" + Body.ToString();
				UnityEngine.Object obj  =  ResourceSwitcher.Load( szPath, typeof(GameObject) );
				Origin  =  (GameObject)GameObject.Instantiate( obj );
			}
			// The first call returns the cached object itself, not a copy, and later calls clone
			// that same object.
			return CloneBody[(byte)Body] = Origin;
		}
		else
			return (GameObject)GameObject.Instantiate(CloneBody[(byte)Body]);
	}
}
