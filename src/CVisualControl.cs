/*
 * Loads the "animation" streaming table into animation lookup tables, runs a timed screen capture
 * from Update and plays random lobby motion sequences. LoadAnimTable reads sections in document
 * order: A00table maps each animator state to motion names, A01anim and A02speed use those names
 * as attribute names to fill per-type index and speed tables, and A03lobbyMotion and
 * A04lobbyMotionTable hold lobby sequences and their steps. Init and OnDestroy both delete .png
 * files from the persistent data path, and Init also loads the numbered shader resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using NetworkCommon;

using LitJson;

public class CVisualControl : CControl
{
	/// <summary>
	/// Last texture built by GetScreenshot; it is destroyed in OnDestroy.
	/// </summary>
	private Texture2D m_textureScreenShot;

	/// <summary>
	/// Time.time deadline for the next capture; 0 means none is pending.
	/// </summary>
	private float m_fCaptureTime;
	/// <summary>
	/// Set on the frame the deadline passes; the capture itself runs on the following Update.
	/// </summary>
	private bool m_bCapture;
	/// <summary>
	/// Key of the current A04lobbyMotionTable step; 0 makes UpdateLobbyMotion draw a new sequence.
	/// </summary>
	private int m_nMotionType;
	/// <summary>
	/// Screenshot file names relative to the persistent data path; GetScreenshot loads the last
	/// one.
	/// </summary>
	private List<string> m_listCaptureName = new List<string>();	
	/// <summary>
	/// Keyed by animation type number; A01anim and A02speed rows sharing that number fill one
	/// CAnimInfo.
	/// </summary>
	private Dictionary<int, CAnimInfo> m_dicAnimInfo = new Dictionary<int, CAnimInfo>();
	/// <summary>
	/// Motion names per animator state from A00table; these names become attribute names in A01anim
	/// and A02speed.
	/// </summary>
	private Dictionary<CAnimatorController.e_State, CAnimInfo.stAnimMotion> m_dicAnimMotion = new Dictionary<CAnimatorController.e_State, CAnimInfo.stAnimMotion>();
	/// <summary>
	/// Lobby sequences by index, each spanning an inclusive range of m_dicLobbyMotionTable keys.
	/// </summary>
	private Dictionary<int, stLobbyMotion> m_dicLobbyMotion = new Dictionary<int, stLobbyMotion>();
	/// <summary>
	/// Lobby sequence steps by index, each with a duration, motion number and speed.
	/// </summary>
	private Dictionary<int, stLobbyMotionTable> m_dicLobbyMotionTable = new Dictionary<int, stLobbyMotionTable>();
	/// <summary>
	/// Seconds accumulated by UpdateLobbyMotion since the last ResetLobbyMotion.
	/// </summary>
	private float m_fAccumulateTime;
	/// <summary>
	/// Sequence currently playing; its m_nEnd bounds the step index.
	/// </summary>
	private stLobbyMotion m_stCurrentLobbyMotion;
	/// <summary>
	/// Value of m_fAccumulateTime when the current step began.
	/// </summary>
	private float m_fLastMotionTime;

	public CVisualControl (CControl.EControlID _eID, float _fLoadProgress) : base(_eID, _fLoadProgress)
	{
	}
	
	public override void OnDestroy()
	{
		UnityEngine.Object.Destroy(m_textureScreenShot);
		m_textureScreenShot = null;
		ClearScreenshot();
		m_listCaptureName = null;
	}

	void ClearScreenshot()
	{
		// Only the top level of the folder is scanned, and any file whose extension contains
		// ".png" is deleted.
		DirectoryInfo info = new DirectoryInfo(Application.persistentDataPath);
		if (false == info.Exists)
			return;
		
		FileInfo[] fileInfos = info.GetFiles();
		foreach( FileInfo fileInfo in fileInfos	) 
		{
			if (fileInfo.Extension.Contains(".png"))
			{
				fileInfo.Delete();
			}
		}
		
		info = null;
	}
	
	public override void Init()
	{
		// Deleting .png files at startup means screenshots from earlier sessions are not kept.
		ClearScreenshot();
		LoadGameShader();
	}
	
	public override IEnumerator LoadFromFile()
	{
		return LoadStreamingTable("animation", LoadAnimTable);
	}
	
	void LoadAnimTable( XmlDocument _xmlTable )
	{
		
		XmlElement root = _xmlTable.DocumentElement;
		XmlNodeList tableNodes = root.ChildNodes;
		
		// Reused across rows and sections; each A01anim or A02speed row either fetches the
		// existing CAnimInfo for its index or creates a new one.
		CAnimInfo info = null;
		
		// A00table must come before A01anim and A02speed in the document, because their
		// motion-name lookups read m_dicAnimMotion.
		for(int i = 0;i < tableNodes.Count;++i)
		{
			XmlNode node = tableNodes[i];
			
			switch(node.Name)
			{
			case "A00table":
				switch(node.Name)
				{
				case "A00table":
					{
						
						XmlNodeList childList = tableNodes[i].ChildNodes;
						XmlAttributeCollection attributes = null;
						
						string strName = System.String.Empty;
						for(int j = 0;j < childList.Count;++j)
						{
							attributes = childList[j].Attributes;
							
							// Rows without a non-empty index are skipped, and every section
							// applies the same check.
							strName = "index";
							//인덱스
							if (attributes[strName] == null || attributes[strName].Value == System.String.Empty)
								continue;
							
							CAnimInfo.stAnimMotion stAM = new CAnimInfo.stAnimMotion();
							stAM.list_Motion = new List<string>();
							strName = "index";
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								// The index is parsed as a byte and cast to the state enum, so it
								// must lie between 0 and 255.
								stAM.eState = (CAnimatorController.e_State)byte.Parse(attributes[strName].Value);
							}
							
							// Reads motion1, motion2, … until the first missing or empty
							// attribute; with motion1 and motion2 present and motion3 absent, the
							// list holds two names.
							byte bMotNum = 1;
							strName = "motion"+bMotNum;
							while (attributes[strName] != null && attributes[strName].Value != System.String.Empty )
							{
								stAM.list_Motion.Add (attributes[strName].Value);
								strName = "motion"+(++bMotNum);
							}
							
							// Dictionary.Add throws ArgumentException if a state index repeats.
							m_dicAnimMotion.Add( stAM.eState, stAM );
						}
						break;
					}
				}
				break;
			case "A01anim":
				switch(node.Name)
				{
				case "A01anim":
					{
						
						XmlNodeList childList = tableNodes[i].ChildNodes;
						XmlAttributeCollection attributes = null;
						
						string strName = System.String.Empty;
						for(int j = 0;j < childList.Count;++j)
						{
							attributes = childList[j].Attributes;
							
							strName = "index";
							//인덱스
							if (attributes[strName] == null || attributes[strName].Value == System.String.Empty)
								continue;
							
							// Reusing an existing CAnimInfo lets a later A02speed row with the
							// same index add its speeds to the object this section built.
							if (m_dicAnimInfo.ContainsKey(int.Parse(attributes[strName].Value)))
							{
								info = m_dicAnimInfo[int.Parse(attributes[strName].Value)];
							}
							else
							{
								info = new CAnimInfo();
							}
							
							// Gives each state from 0 to 119 an empty motion-name table, so
							// lookups by those states find a table even when the row sets nothing
							// for them.
							for (int k = 0; k < 120; k++)
							{
								info.dicAnimIndex.Add( (CAnimatorController.e_State)k, new Dictionary<string, int>() );
							}
							
							
							strName = "index";
							//인덱스
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								info.iNumber = int.Parse(attributes[strName].Value);
							}
							
							strName = "name";
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								info.strName = attributes[strName].Value;
							}
							
							// For every state listed in A00table, each of its motion names is
							// tried as an attribute of this row; if state 3 lists m1 and the row
							// has m1="7", dicAnimIndex[state 3]["m1"] becomes 7. Within a state,
							// the first value for a name is kept.
							for (int k = 0; k < 120; k++)
							{
								if (m_dicAnimMotion.ContainsKey((CAnimatorController.e_State)k))
								{
									for (int l = 0; l < m_dicAnimMotion[(CAnimatorController.e_State)k].list_Motion.Count; l++)
									{
										strName = m_dicAnimMotion[(CAnimatorController.e_State)k].list_Motion[l];
										if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
										{
											if (!info.dicAnimIndex[(CAnimatorController.e_State)k].ContainsKey(strName))
												info.dicAnimIndex[(CAnimatorController.e_State)k].Add(strName, int.Parse(attributes[strName].Value));
										}
									}
								}
							}
							
							// Remove followed by Add replaces the stored entry under the parsed
							// index.
							if (m_dicAnimInfo.ContainsKey(info.iNumber))
							{
								m_dicAnimInfo.Remove(info.iNumber);
							}
							m_dicAnimInfo.Add(info.iNumber, info);
						}
						break;
					}
				}
				break;
			case "A02speed":
				switch(node.Name)
				{
				case "A02speed":
					{
						
						XmlNodeList childList = tableNodes[i].ChildNodes;
						XmlAttributeCollection attributes = null;
						
						string strName = System.String.Empty;
						for(int j = 0;j < childList.Count;++j)
						{
							attributes = childList[j].Attributes;
							
							strName = "index";
							//인덱스
							if (attributes[strName] == null || attributes[strName].Value == System.String.Empty)
								continue;
							
							if (m_dicAnimInfo.ContainsKey(int.Parse(attributes[strName].Value)))
							{
								info = m_dicAnimInfo[int.Parse(attributes[strName].Value)];
							}
							else
							{
								info = new CAnimInfo();
							}
							
							// Adds speed tables for states 0 to 119 next to any index tables an
							// A01anim row left on the same object.
							for (int k = 0; k < 120; k++)
							{
								info.dicAnimSpeed.Add( (CAnimatorController.e_State)k, new Dictionary<string, float>() );
							}
							
							
							strName = "index";
							//인덱스
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								info.iNumber = int.Parse(attributes[strName].Value);
							}
							
							strName = "name";
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								info.strName = attributes[strName].Value;
							}
							
							// Same pass as in A01anim, but values are parsed as floats and stored
							// in dicAnimSpeed.
							for (int k = 0; k < 120; k++)
							{
								if (m_dicAnimMotion.ContainsKey((CAnimatorController.e_State)k))
								{
									for (int l = 0; l < m_dicAnimMotion[(CAnimatorController.e_State)k].list_Motion.Count; l++)
									{
										strName = m_dicAnimMotion[(CAnimatorController.e_State)k].list_Motion[l];
										if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
										{
											if (!info.dicAnimSpeed[(CAnimatorController.e_State)k].ContainsKey(strName))
												info.dicAnimSpeed[(CAnimatorController.e_State)k].Add(strName, float.Parse(attributes[strName].Value));
										}
									}
								}
							}
							
							if (m_dicAnimInfo.ContainsKey(info.iNumber))
							{
								m_dicAnimInfo.Remove(info.iNumber);
							}
							m_dicAnimInfo.Add(info.iNumber, info);
						}
						break;
					}
				}
				break;
			case "A03lobbyMotion":
				switch(node.Name)
				{
				case "A03lobbyMotion":
					{
						
						XmlNodeList childList = tableNodes[i].ChildNodes;
						XmlAttributeCollection attributes = null;
						
						string strName = System.String.Empty;
						for(int j = 0;j < childList.Count;++j)
						{
							attributes = childList[j].Attributes;
							
							strName = "index";
							//인덱스
							if (attributes[strName] == null || attributes[strName].Value == System.String.Empty)
								continue;
							
							stLobbyMotion stMotion = new stLobbyMotion();							 
							strName = "index";
							//인덱스
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								stMotion.m_nIndex = int.Parse(attributes[strName].Value);
							}
							
							strName = "name";
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								stMotion.m_strName = attributes[strName].Value;
							}
							
							strName = "delayTime";
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								stMotion.m_fDelay = float.Parse(attributes[strName].Value);
							}
							
							// Start and end give an inclusive range of A04lobbyMotionTable indices
							// that UpdateLobbyMotion steps through.
							strName = "startTable";
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								stMotion.m_nStart = int.Parse(attributes[strName].Value);
							}
							
							strName = "endTable";
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								stMotion.m_nEnd = int.Parse(attributes[strName].Value);
							}
							
							// When an index repeats, the first row is kept and the repeat is only
							// logged.
							if( false == m_dicLobbyMotion.ContainsKey(stMotion.m_nIndex) )
								m_dicLobbyMotion.Add(stMotion.m_nIndex, stMotion);
							else
								CDefine.DebugLog("m_dicLobbyMotion 중복키:"+stMotion.m_nIndex);
						}
						break;
					}
				}
				break;
			case "A04lobbyMotionTable":
				switch(node.Name)
				{
				case "A04lobbyMotionTable":
					{
						
						XmlNodeList childList = tableNodes[i].ChildNodes;
						XmlAttributeCollection attributes = null;
						
						string strName = System.String.Empty;
						for(int j = 0;j < childList.Count;++j)
						{
							attributes = childList[j].Attributes;
							
							strName = "index";
							//인덱스
							if (attributes[strName] == null || attributes[strName].Value == System.String.Empty)
								continue;
							
							stLobbyMotionTable stMotion = new stLobbyMotionTable();							 
							strName = "index";
							//인덱스
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								stMotion.m_nIndex = int.Parse(attributes[strName].Value);
							}
							
							strName = "duration";
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								stMotion.m_fDuration = float.Parse(attributes[strName].Value);
							}
							
							strName = "userMotion";
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								stMotion.m_nMotion = int.Parse(attributes[strName].Value);
							}
							
							strName = "subState";
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								// The subState attribute supplies the step's speed.
								stMotion.m_fSpeed = float.Parse(attributes[strName].Value);
							}
							
							if( false == m_dicLobbyMotionTable.ContainsKey(stMotion.m_nIndex) )
								m_dicLobbyMotionTable.Add(stMotion.m_nIndex, stMotion);
							else
								CDefine.DebugLog("m_dicLobbyMotionTable 중복키:"+stMotion.m_nIndex);
						}
						break;
					}
				}
				break;
			}
		}
		_xmlTable.RemoveAll();
		_xmlTable = null;
	}
	
	public override void Update()
	{		
		// The frame on which the deadline passes only sets m_bCapture and clears the deadline; the
		// next Update captures, so each capture lands one frame after its deadline.
		if (m_bCapture == false && m_fCaptureTime != 0f && m_fCaptureTime < UnityEngine.Time.time)
		{
			m_fCaptureTime = 0f;
			m_bCapture = true;
		}
		else if (m_bCapture == true)
		{
			CaptureS();
			m_bCapture = false;
		}
	}

	void LoadGameShader()
	{
		string strBundleName = string.Empty;
		byte bNum = 1;
		// Loads Shader1, Shader2 and so on until a load returns null; the loaded results are not
		// stored here.
		strBundleName = "Prefabs/Shader/Shader"+bNum;
		while (ResourceSwitcher.Load (strBundleName) != null)
		{
			++bNum;
			strBundleName = "Prefabs/Shader/Shader"+bNum;
		}
	}
	
	public CAnimInfo GetAnimInfo(int _nType)
	{
		if (m_dicAnimInfo.ContainsKey(_nType))
		{
			return m_dicAnimInfo[_nType];
		}
		return null;
	}
	
	/// <summary>
	/// True only when the type exists and the state's table holds at least one motion name; after
	/// A01anim every state from 0 to 119 has a table, so the count decides the result.
	/// </summary>
	public bool CheckAnimState(int _nType, CAnimatorController.e_State _eState)
	{
		if (m_dicAnimInfo.ContainsKey(_nType) 
		    && m_dicAnimInfo[_nType].dicAnimIndex.ContainsKey(_eState) 
		    && m_dicAnimInfo[_nType].dicAnimIndex[_eState].Keys.Count > 0)
			return true;
		return false;
	}
	
	/// <summary>
	/// Capture and Screenshot only set the deadline, and a later call replaces an earlier one;
	/// Update performs the capture.
	/// </summary>
	public void Capture(float _fTime)
	{
		m_fCaptureTime = UnityEngine.Time.time + _fTime;
	}
	
	void CaptureS()
	{
		// The file name joins year, month, hour, minute and second with no separators, behind an
		// "s" prefix.
		string strCapture = "s"+DateTime.Now.Year.ToString()+""+DateTime.Now.Month.ToString()+""+DateTime.Now.Hour.ToString()+""+DateTime.Now.Minute.ToString()+""+DateTime.Now.Second.ToString()+".png";
		Application.CaptureScreenshot(strCapture);
	}

	public void Screenshot(float _fTime)
	{
		m_fCaptureTime = UnityEngine.Time.time + _fTime;
	}
	
	public bool EmptyScreenshot()
	{
		if (m_listCaptureName.Count == 0)
			return true;
		return false;
	}

	public Texture2D GetScreenshot()
	{
		if (EmptyScreenshot())
			return null;

		// A new texture is made at screen size on each call; LoadImage then resizes it to the
		// decoded PNG.
		m_textureScreenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
		// Reads the newest name, the last in m_listCaptureName, from the persistent data path.
		FileStream fileStream = File.OpenRead(Application.persistentDataPath+"/"+m_listCaptureName[m_listCaptureName.Count-1]);
		byte[] data = new byte[fileStream.Length];
		fileStream.Read (data, 0, (int) fileStream.Length);
		m_textureScreenShot.LoadImage(data);
		m_textureScreenShot.Apply();
		fileStream.Close ();
		
		return m_textureScreenShot;
	}
	
	/// <summary>
	/// Exposes the live list; names added here are what EmptyScreenshot and GetScreenshot see.
	/// </summary>
	public List<string> m_arrayScreenShot {
		get {return m_listCaptureName;}
		set {m_listCaptureName = value;}
	}

	/// <summary>
	/// Substring match over each state's motion names in dictionary enumeration order, so "Run"
	/// would match "RunFast". Idle is returned when nothing matches, which a caller cannot tell
	/// apart from a real Idle match.
	/// </summary>
	public CAnimatorController.e_State GetAnimAtString(string _strMotion)
	{
		foreach( CAnimatorController.e_State eState in m_dicAnimMotion.Keys ) 
		{
			for( int i = 0; i < m_dicAnimMotion[eState].list_Motion.Count; i++ )
			{
				CAnimInfo.stAnimMotion info = m_dicAnimMotion[eState];
				
				if (info.list_Motion[i].Contains(_strMotion))
				{
					return eState;
				}
			}
		}
		
		return CAnimatorController.e_State.Idle;
	}
	
	public Dictionary<CAnimatorController.e_State, CAnimInfo.stAnimMotion> GetDicAnimMotion()
	{
		return m_dicAnimMotion;
	}
	
	/// <summary>
	/// Setting m_nMotionType to 0 makes the next UpdateLobbyMotion draw a fresh random sequence.
	/// </summary>
	public void ResetLobbyMotion()
	{
		m_fAccumulateTime = 0f;
		m_nMotionType = 0;
		m_fLastMotionTime = 0f;
	}
	
	/// <summary>
	/// Call once per frame; _nMotion and _fSpeed are written only when a step changes and otherwise
	/// keep the caller's values.
	/// </summary>
	public void UpdateLobbyMotion( ref int _nMotion, ref float _fSpeed )
	{
		m_fAccumulateTime += UnityEngine.Time.deltaTime;
		// When the current step's duration has elapsed, the index advances and the new step is
		// output if it is still within m_nEnd. With steps 3 to 5 lasting 1, 2 and 1 seconds,
		// counting from the reset, step 4 starts at 1 s, step 5 at 3 s, and at 4 s the index
		// becomes 6.
		if( m_dicLobbyMotionTable.ContainsKey(m_nMotionType) )
		{
			stLobbyMotionTable stMotion = m_dicLobbyMotionTable[m_nMotionType];
			if( m_fAccumulateTime >= (m_fLastMotionTime+stMotion.m_fDuration) )
			{
				m_fLastMotionTime = m_fAccumulateTime;
			
				++m_nMotionType;
				if( m_stCurrentLobbyMotion.m_nEnd >= m_nMotionType )
				{
					// Every index from m_nStart to m_nEnd must exist in the step table, or this
					// lookup throws KeyNotFoundException.
					stLobbyMotionTable motion = m_dicLobbyMotionTable[m_nMotionType];
				
					_nMotion = motion.m_nMotion;
					_fSpeed = motion.m_fSpeed;
				}
			}
		}

		// Reached at index 0 or after passing m_nEnd, as with 6 in the example above; a new
		// sequence is drawn and its first step is output at once.
		if( m_nMotionType == 0 || m_stCurrentLobbyMotion.m_nEnd < m_nMotionType )
		{
			// Adding 1 to the draw expects lobby sequence indices numbered from 1; a drawn index
			// with no entry changes nothing, so another draw happens on the next call.
			int nIndex = CDefine.m_random.Next(0, m_dicLobbyMotion.Count) + 1;
			if( m_dicLobbyMotion.ContainsKey(nIndex) )
			{
				m_stCurrentLobbyMotion = m_dicLobbyMotion[nIndex];
				m_nMotionType = m_stCurrentLobbyMotion.m_nStart;
			
				stLobbyMotionTable motion = m_dicLobbyMotionTable[m_nMotionType];
			
				_nMotion = motion.m_nMotion;
				_fSpeed = motion.m_fSpeed;
			}
		}
	}
	
	/// <summary>
	/// One lobby sequence read from an A03lobbyMotion row.
	/// </summary>
	public struct stLobbyMotion
	{
		public int m_nIndex;
		public string m_strName;
		public float m_fDelay; 
		/// <summary>
		/// First and last step indices, both inclusive.
		/// </summary>
		public int m_nStart; 
		public int m_nEnd; 
	}
	
	/// <summary>
	/// One step of a lobby sequence, read from an A04lobbyMotionTable row.
	/// </summary>
	public struct stLobbyMotionTable
	{
		public int m_nIndex; 
		public float m_fDuration; 
		public int m_nMotion; 
		/// <summary>
		/// Read from the subState attribute.
		/// </summary>
		public float m_fSpeed; 
	}
}
