/*
 * Loads a skill table from XML and keeps its rows in three dictionaries keyed by index: active
 * skills, skill options and passives. The XML comes from a local file when one exists, and is
 * otherwise downloaded from the server and unzipped. LoadFromFile drives the load as a coroutine
 * and passes the parsed document to LoadSkillTable. LoadSkillTable fills the dictionaries in two
 * passes, so that per-level rows can attach to active skills that have already been read. After
 * loading, the Get methods and OptionAttackIncrease read from the dictionaries and return an empty
 * record when an index is missing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class CSkillControl : CControl 
{
	/// <summary>
	/// Only forwards the ID and time to CControl; no table data is read here, so lookups return
	/// empty records until LoadFromFile has filled the dictionaries.
	/// </summary>
	public CSkillControl( CControl.EControlID a_eControlID, float a_fTime ) : base(a_eControlID, a_fTime)
	{

	}
	
	public override void OnDestroy()
	{
		// Must run while skillInfoDic is still set; after the next line, GetSkillInfo,
		// ClearSkillInfo or dicSkillInfo users would dereference null and throw
		// NullReferenceException.
		ClearSkillInfo();
		
		skillInfoDic = null;
	}
	
	/// <summary>
	/// Empties only skillInfoDic; the option and passive dictionaries keep their entries.
	/// </summary>
	void ClearSkillInfo ()
	{
		// Keys are copied into a separate list first, because removing entries from a Dictionary
		// while enumerating its Keys throws InvalidOperationException.
		List<int> keys = new List<int>();
		
		foreach(int key in skillInfoDic.Keys)
		{
			keys.Add(key);
		}
		
		for( int i = 0; i < keys.Count; ++i)
		{
			skillInfoDic.Remove( keys[i] );
		}
		// Runs after the removals, so the dictionary is empty however the loop ended.
		skillInfoDic.Clear();

		keys.Clear();
		keys = null;
	}

	/// <summary>
	/// Nothing to prepare; the three dictionaries are created by their field initializers.
	/// </summary>
	public override void Init()
	{

	}

	/// <summary>
	/// Where the downloaded skill table is read from.
	/// </summary>
	string basePath
	{
		get { return RequestFromServer.GetServerURL(); }
	}

	/// <summary>
	/// The argument sets capacity, not length: the stream starts empty with room for iSize bytes
	/// and grows if more is written. For example, a decompressed size of 5000 gives Length 0 and
	/// capacity 5000 until data is copied in.
	/// </summary>
	Stream CreateMemoryStream(int iSize)
	{
		return new MemoryStream(iSize);
	}
	/// <summary>
	/// Runs as a coroutine. Each exit path that loads a document calls LoadFromFileComplete
	/// afterwards. When the download reports an error, the coroutine ends without parsing and
	/// without calling LoadFromFileComplete.
	/// </summary>
	public override IEnumerator LoadFromFile()
	{
		// Runs before either source below is chosen; nothing here reads a result from it.
		TryLoadFromFile();
		// Relative to the process working directory and fixed to the .xml extension, whereas the
		// download URL takes its extension from Def.DOCUMENT_EXTENTION.
		string localPath = "./" + Def.DOCUMENT_DIRECTIORY + "skill_level.xml";
		string url =  basePath + Def.DOCUMENT_DIRECTIORY + "skill_level" + Def.DOCUMENT_EXTENTION;
		
		XmlDocument objDocument = null;
		// A local copy wins: it is parsed synchronously in this same frame and no request is made.
		if (File.Exists (localPath) ) 
		{
			objDocument = new XmlDocument() ;
			objDocument.Load( localPath );
			
			
			LoadSkillTable(objDocument);
			
			CDefine.DebugLog("CSkillControl::LoadFromFile()::Complete!");
			LoadFromFileComplete();
			// Ends the coroutine here so the download branch never runs after a local load.
			yield break;
			
		} else	{
			
			// The using block disposes the request once parsing is done, after its bytes have
			// already been copied out.
			using( WWW wwwAssetBundle2 = new WWW (url) )
			{
				// Polls once per end of frame until the request finishes, so the game keeps
				// running while the download is in flight.
				while (!wwwAssetBundle2.isDone) {
					yield return new WaitForEndOfFrame(); 
				}
				
				// On failure only the error text is logged; the dictionaries keep whatever they
				// held before.
				if (wwwAssetBundle2.error != null) {
					Debug.Log (wwwAssetBundle2.error);
					yield break;
				}
			
				// The raw response bytes are wrapped in a stream for CUnzip.UnzipFile. The Length
				// of its result then sizes the buffer, so that result must report a length.
				Stream stream = new MemoryStream (wwwAssetBundle2.bytes);
				Stream decstr = CUnzip.UnzipFile (stream);
				Stream datastr = this.CreateMemoryStream ((int)decstr.Length);
				CUnzip.CopyStream (decstr, datastr);
				
				// Rewinds to the first byte so that XmlDocument.Load reads the whole copied
				// content, wherever the copy left the position.
				datastr.Seek (0, SeekOrigin.Begin);
				
				objDocument = new XmlDocument() ;
				objDocument.Load( datastr );
			
				// Safe to close here because XmlDocument.Load has already built the full node tree
				// in memory.
				datastr.Close();
			
				LoadSkillTable(objDocument);
			
				CDefine.DebugLog("CSkillControl::LoadFromFile()::Complete!");
			}
			// Called after the using block, so the request is already disposed when completion is
			// signalled.
			LoadFromFileComplete();
		}
			
	}
	
	/// <summary>
	/// Each child of the root is a section whose element name picks the record type; each child of
	/// a section is one row whose attributes hold the fields. A missing or empty attribute leaves
	/// its field at the default. A non-numeric value makes Parse throw FormatException, and a byte
	/// field above 255 throws OverflowException, which stops the load partway with earlier rows
	/// already added. Section names other than the four handled are ignored.
	/// </summary>
	private void LoadSkillTable (XmlDocument doc)
	{
		XmlElement elmRoot = doc.DocumentElement;
		XmlNodeList eRootNode = elmRoot.ChildNodes;

		// First pass: the active, option and passive sections, in any order they appear.
		for( int i = 0; i < eRootNode.Count; ++i)
		{
			XmlNodeList childNode = eRootNode[i].ChildNodes;
			XmlAttributeCollection Attr = null;
			string strToken = string.Empty;
			for( int j = 0; j < childNode.Count; ++j)
			{
				// Rows must be elements. Attributes is null for comment or text nodes, and
				// indexing it would throw.
				Attr = childNode[j].Attributes;
				switch ( eRootNode[i].Name )
				{
					case "active":
					{
						strToken = "index";
						// Rows without an index are skipped. This break leaves only the switch, so
						// the loop moves on to the next row.
						if( Attr[strToken] == null || Attr[strToken].Value == string.Empty )
							break;
						
						stSkillInfo info = new stSkillInfo();
						info.arrayLevelInfo = new List<int>();
						info.bonusInfo = new List<stSkillLevel> ();
						
						info.strName = string.Empty;
						
						strToken = "index";
						if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.skill_index = int.Parse( Attr[strToken].Value );
						}
						// Converts the one-based table index to a zero-based enum value; for
						// example, index 1 gives enum value 0 and index 4 gives 3.
						info.enumType = (stSkillInfo.e_Type)(info.skill_index - 1 );

				        strToken = "이름"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.strName = Attr[strToken].Value;
                        }
						
						strToken = "속성"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.enumAttribute = (e_Attribute) byte.Parse(Attr[strToken].Value);
                        }
						
                        strToken = "쿨타임";    
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.m_fCoolTime = float.Parse(Attr[strToken].Value);
                        }
						
                        strToken = "공격력";    
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.skillDamage = float.Parse(Attr[strToken].Value);
                        }
						
	                    strToken = "효과1";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.fArgument1 = float.Parse(Attr[strToken].Value);
                        }
						
                        strToken = "효과2";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.fArgument2 = float.Parse(Attr[strToken].Value);
                        }
						
                        strToken = "효과3";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.fArgument3 = float.Parse(Attr[strToken].Value);
						}
						
						strToken = "즉시발사"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            // Only the value 1 sets the flag; 0, 2 or any other byte leaves it
                            // false. The other flag fields below follow the same rule.
                            info.bMissileLight = (byte.Parse(Attr[strToken].Value) == 1) ? true : false ;
                        }

						strToken = "animationSkill";
						if( Attr[strToken] != null && Attr[strToken].Value != string.Empty)
						{
							info.bAnimationSkill = (byte.Parse(Attr[strToken].Value) == 1);
						}
						
						strToken = "IconFile"; 
						if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.strIconFile = Attr[strToken].Value;
						}
						
						strToken = "startEffect";
						if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.strStartEffect = Attr[strToken].Value;
						}
					
						strToken = "startSound";
						if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.strStartSound = Attr[strToken].Value;
						}

						strToken = "arrowEffect";
						if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.strArrowEffect = Attr[strToken].Value;
						}
						strToken = "미사일인덱스"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
                            info.nMissileIndex = int.Parse(Attr[strToken].Value);
                        }
						
						strToken = "설명"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.strDescription = Attr[strToken].Value;
                        }
						
                        strToken = "comment_code";    
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.n_commentCode = int.Parse(Attr[strToken].Value);
                        }
						
                        strToken = "name_code";    
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.nCodeSkillName = int.Parse( Attr[strToken].Value );
						}
						
                        strToken = "skill_code";    
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.n_skillCode = int.Parse( Attr[strToken].Value );
						}
					
						strToken = "우선순위";    
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.byPriority = byte.Parse(Attr[strToken].Value);
						}
					
						strToken = "회피비활성"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.bAvoidInactive = (byte.Parse(Attr[strToken].Value) == 1);
                        }
					
						strToken = "충전횟수"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.byMaxCharge = byte.Parse(Attr[strToken].Value);
                        }

						strToken = "소모타입"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.byUseType = (byte.Parse(Attr[strToken].Value) == 1);
                        }
					
						strToken = "추가범위타"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.byAddRangeType = (byte.Parse(Attr[strToken].Value) == 1);
                        }

                        // Reads the numbered attributes 옵션1, 옵션2 and so on until the first one
                        // that is missing or empty. For example, with 옵션1 and 옵션2 present and 옵션3
                        // absent, two values are added; with 옵션2 absent, 옵션3 is never read even if
                        // present.
                        byte optioni = 1;
				        strToken = "옵션" + optioni; 
				        while( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.arrayLevelInfo.Add( int.Parse(Attr[strToken].Value) );
							strToken = "옵션" + ( ++optioni );
                        }
	
						// Dictionary.Add throws ArgumentException if two active rows share an
						// index.
						skillInfoDic.Add( info.skill_index, info );
					}
					break;
					case "option":
					{
						strToken = "index";
						if( Attr[strToken] == null || Attr[strToken].Value == string.Empty )
							break;
						
						stSkillOption info = new stSkillOption();
						
						info.Name = string.Empty;
						info.Icon = string.Empty;
						info.Caption = string.Empty;
						
						strToken = "index";
						if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.ID = int.Parse( Attr[strToken].Value );
						}
						// Same one-based to zero-based shift as for active skills;
						// GetSkillOption(e_Type) adds the 1 back when looking up.
						info.Type = (stSkillOption.e_Type)(info.ID - 1 );

				        strToken = "이름"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.Name = Attr[strToken].Value;
                        }
						
						strToken = "맥스레벨"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.MaxLevel = byte.Parse(Attr[strToken].Value);
                        }

                        strToken = "필요옵션";    
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.nNeedOption = int.Parse(Attr[strToken].Value);
                        }
						
                        strToken = "필요레벨";    
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.MinLevel = byte.Parse(Attr[strToken].Value);
                        }
						
                        strToken = "스킬포인트";    
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.NeedPoint = byte.Parse(Attr[strToken].Value);
                        }
						
						strToken = "IconFile"; 
						if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.Icon = Attr[strToken].Value;
						}
					
	                    strToken = "효과기본값1";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.Value = float.Parse(Attr[strToken].Value);
                        }

						strToken = "효과기본값2";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.Value2 = float.Parse(Attr[strToken].Value);
                        }

						strToken = "효과기본값3";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.Value3 = float.Parse(Attr[strToken].Value);
                        }
					
						strToken = "효과증가값1";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.nAddArgument1 = float.Parse(Attr[strToken].Value);
                        }
					
						strToken = "효과증가값2";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.nAddArgument2 = float.Parse(Attr[strToken].Value);
                        }
						
						strToken = "효과증가값3";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.nAddArgument3 = float.Parse(Attr[strToken].Value);
                        }
						
						strToken = "미사일인덱스";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.nMissileIndex = int.Parse(Attr[strToken].Value);
                        }
						
						strToken = "효과단위"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.strEffectComment = Attr[strToken].Value;
                        }
						
						strToken = "설명"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.Caption = Attr[strToken].Value;
                        }
	
						// A repeated option ID throws ArgumentException here.
						skillOption.Add( info.ID, info );
					}
					break;
					case "passive":
					{
						// Attribute lookup is case-sensitive, so passive rows must spell this as
						// "Index", unlike the other sections.
						strToken = "Index";
						if( Attr[strToken] == null || Attr[strToken].Value == string.Empty )
							break;

						stSkillPassive info = new stSkillPassive();

						strToken = "Index";
						if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.skill_index = int.Parse( Attr[strToken].Value );
						}

						strToken = "발동";
						if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							// The byte is cast without a range check, so a number with no named
							// e_InvokeType member still produces that numeric enum value.
							info.invokeType = (e_InvokeType)(byte.Parse( Attr[strToken].Value ));
						}
						
						strToken = "조건";
						if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.nArgument = int.Parse( Attr[strToken].Value );
						}

						strToken = "미사일인덱스"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
                            info.nMissileIndex = int.Parse(Attr[strToken].Value);
                        }

						strToken = "데미지증가"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.nDamageIncrease = float.Parse(Attr[strToken].Value);
                        }

						strToken = "데미지감소"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.nDamageDecrease = float.Parse(Attr[strToken].Value);
                        }

						strToken = "추가공격"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.byAddAttack = byte.Parse(Attr[strToken].Value);
                        }

						strToken = "공격속도"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.nAttackSpeed = float.Parse(Attr[strToken].Value);
                        }

						strToken = "쿨타임";    
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.m_fCoolTime = float.Parse( Attr[strToken].Value );
						}

						strToken = "골드"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.nGetGold = byte.Parse(Attr[strToken].Value);
                        }
						
                        strToken = "흡혈율";    
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.byStealHp = float.Parse(Attr[strToken].Value);
						}

                        strToken = "크리율";    
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.nCritical = float.Parse(Attr[strToken].Value);
						}

						strToken = "유지시간"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.fProc = float.Parse(Attr[strToken].Value);
                        }

						strToken = "충전"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.byCharge = byte.Parse(Attr[strToken].Value);
                        }

						strToken = "IconFile"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.strIconFile = Attr[strToken].Value;
                        }

						strToken = "발동이펙트"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.strInvokeEffect = Attr[strToken].Value;
                        }

						strToken = "특수이펙트"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.strSpecialEffect = Attr[strToken].Value;
                        }

						strToken = "발동사운드"; 
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
                            info.strSound = Attr[strToken].Value;
                        }

						strToken = "invoke_code";    
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.nInvokeEffectCode = int.Parse( Attr[strToken].Value );
						}

						strToken = "name_code";    
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.nCodeSkillName = int.Parse( Attr[strToken].Value );
						}
	
						strToken = "comment_code";    
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty) 
						{
							info.n_commentCode = int.Parse( Attr[strToken].Value );
						}

						// A repeated passive index throws ArgumentException here.
						skillpassive.Add( info.skill_index, info );
					}
					break;
				}//switch ( eRootNode[i].Name )
			}//for( int j = 0; j < childNode.Count; ++j)
		}

		// Second pass, run only after every active row has been stored, so a skilllevel section
		// may appear before the active section in the file and still attach its rows.
		for( int i = 0; i < eRootNode.Count; ++i)
		{
            XmlNodeList childNode = eRootNode[i].ChildNodes;
            XmlAttributeCollection Attr = null;
			string strToken = string.Empty;
			switch (eRootNode[i].Name )
			{
				case "skilllevel":
				{
					for( int j = 0; j < childNode.Count; ++j)
					{
						Attr = childNode[j].Attributes;
						strToken = "index";
						if( Attr[strToken] == null || Attr[strToken].Value == string.Empty )
							continue;
						
						int nType = int.Parse( Attr[strToken].Value );

						// Level rows whose index matches no active skill are dropped without
						// notice.
						if( skillInfoDic.ContainsKey( nType ) == false )
							continue;
	
						// Each row becomes one entry. Several rows with the same index are
						// appended in document order rather than sorted by level, so rows for
						// levels 2 then 1 give a list of [2, 1].
						stSkillLevel info = new stSkillLevel();
						
						info.baseId = nType;
						
						strToken = "level";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nLevel = byte.Parse( Attr[strToken].Value );
                        }
						
						strToken = "missileIndex";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nMissileIndex = int.Parse( Attr[strToken].Value );
                        }
						
						strToken = "afterMissile";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nAfterMissileIndex = int.Parse( Attr[strToken].Value );
                        }

						strToken = "missileCount";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nMissileCount = byte.Parse( Attr[strToken].Value );
                        }

						strToken = "missileDelay";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.m_fMissileDelay = float.Parse( Attr[strToken].Value );
                        }

						strToken = "attackDistance";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nAttackDist = float.Parse( Attr[strToken].Value );
                        }

						strToken = "attackCount";
						if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nAttackCount = byte.Parse( Attr[strToken].Value );
                        }

						strToken = "attackHitDelay";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nHitDelay = float.Parse( Attr[strToken].Value );
                        }

						strToken = "attackAngle";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nAngle = float.Parse( Attr[strToken].Value );
                        }

						strToken = "attackAddDamage";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nAddDamage = float.Parse( Attr[strToken].Value );
                        }
						
						strToken = "effectScale";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.fEffectScale = float.Parse( Attr[strToken].Value );
                        }
						
						strToken = "maxcharge";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.byMaxcharge = byte.Parse( Attr[strToken].Value );
                        }
						
						strToken = "motionLevel";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.byMotionLevel = byte.Parse( Attr[strToken].Value );
                        }

						strToken = "effect1";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.strEffect1 = Attr[strToken].Value;
                        }
						
						strToken = "effect2";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.strEffect2 = Attr[strToken].Value;
                        }

						strToken = "effect3";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.strEffect3 = Attr[strToken].Value;
                        }

						strToken = "afterStun";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.bAfterStun = (byte.Parse( Attr[strToken].Value ) == 1) ? true : false;
                        }
						
						strToken = "afterStunTime";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nAfterStunTime = float.Parse( Attr[strToken].Value );
                        }
						
						strToken = "afterKnockback";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.bAfterKnockback = (byte.Parse( Attr[strToken].Value ) == 1) ? true : false ;
                        }
						
						strToken = "afterKnockbackDist";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nAfterKnockbackDist = float.Parse( Attr[strToken].Value );
                        }
						
						strToken = "afterIce";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.bAfterIce = (byte.Parse( Attr[strToken].Value ) == 1)? true : false;
                        }
						
						strToken = "afterIcePer";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nAfterIcePer = float.Parse( Attr[strToken].Value );
                        }
						
						strToken = "afterIceDamage";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nAfterIceDamage = float.Parse( Attr[strToken].Value );
                        }

						strToken = "afterIceTime";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nAfterIceTime = float.Parse( Attr[strToken].Value );
                        }
					
						strToken = "afterPoison";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.bAfterPoison = (byte.Parse( Attr[strToken].Value ) == 1) ? true : false ;
                        }
					
						strToken = "afterPosionDamage";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nAfterPoisonDamage = float.Parse( Attr[strToken].Value );
                        }
					
						strToken = "afterPoisonTime";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nAfterPoisonTime = float.Parse( Attr[strToken].Value );
                        }
					
						strToken = "afterPoisonDelay";       
				        if( Attr[strToken] != null && Attr[strToken].Value != string.Empty ) 
						{
							info.nAfterPoisonDelay = float.Parse( Attr[strToken].Value );
                        }
					
						// Appends to the list object held by the stored skill entry, so the
						// dictionary sees the new row without the entry being reassigned.
						skillInfoDic[nType].bonusInfo.Add( info );
					}//for( int j = 0; j < childNode.Count; ++j)
				}
				break;				
			}//switch (eRootNode[i].Name )
		}
		
		// Drops the parsed nodes now that every value has been copied out; setting the parameter
		// to null only clears this method's local reference.
		doc.RemoveAll();
		doc = null;
    }
	
	/// <summary>
	/// No per-frame work; the tables stay unchanged after loading.
	/// </summary>
	public override void Update()
	{
	}	

	/// <summary>
	/// For an unknown ID this returns a freshly constructed stSkillInfo instead of throwing, so
	/// callers see default field values rather than an error.
	/// </summary>
	public stSkillInfo GetSkillInfo(int eSkillID) 
	{ 
		if( skillInfoDic.ContainsKey(eSkillID) )
		{
		 	return skillInfoDic[eSkillID];
		}else {
			return new stSkillInfo();
		}
	}

	public stSkillOption GetSkillOption(int nIndex) 
	{ 
		if( skillOption.ContainsKey(nIndex) )
		{
		 	return skillOption[nIndex];
		}else {
			return new stSkillOption();
		}
	}

	/// <summary>
	/// Undoes the shift applied while loading: enum value 4 looks up option ID 5.
	/// </summary>
	public stSkillOption GetSkillOption(stSkillOption.e_Type eType) 
	{ 
		if( skillOption.ContainsKey( (int)eType + 1 ) )
		{
		 	return skillOption[ (int)eType + 1 ];
		}else {
			return new stSkillOption();
		}
	}
	
	/// <summary>
	/// Scans the owned options for the first one whose type is among the attack types listed and
	/// returns its bonus as a fraction. The bonus is the base value plus the per-level increase for
	/// each level above 1, scaled by 0.01. For example, Value 10, nAddArgument1 2 and level 3 give
	/// (10 + 2 × 2) × 0.01 = 0.14. If several attack options are owned, only the first reached in
	/// the dictionary's enumeration counts.
	/// </summary>
	public float OptionAttackIncrease( Dictionary<int, byte> a_options )
	{
		foreach( int option in a_options.Keys )
		{
			stSkillOption skillOption = GetSkillOption( option );
			switch( skillOption.Type )
			{
				case stSkillOption.e_Type.flareLoad_attack:
				case stSkillOption.e_Type.silverArrow_attack:
				case stSkillOption.e_Type.holyCross_attack:
				case stSkillOption.e_Type.godsRevenge_attack:
				case stSkillOption.e_Type.godsFury_attack:
				case stSkillOption.e_Type.godsJudge_attack:
					{
						// A matching option at level 0 ends the search at once with 0; later
						// options are not checked.
						if( a_options[option] == 0 ) return 0;
						return (skillOption.Value + skillOption.nAddArgument1 * (a_options[option] -1)) * 0.01f;	
					}	
				// Options of any other type are skipped and the scan moves to the next key.
				default: continue;
			}
		}
		// Reached when no owned option has an attack type, or when the dictionary is empty.
		return 0;
	}

	/// <summary>
	/// Like the other getters, a missing index yields a new default stSkillPassive instead of an
	/// exception.
	/// </summary>
	public stSkillPassive GetSkillPassive(int nIndex)
	{
		if( skillpassive.ContainsKey( nIndex ) )
		{
		 	return skillpassive[nIndex];
		}else {
			return new stSkillPassive();
		}
	}
	
	/// <summary>
	/// Filled by the active section and extended by skilllevel rows; set to null by OnDestroy.
	/// </summary>
	private Dictionary<int, stSkillInfo> skillInfoDic = new Dictionary<int, stSkillInfo>();
	private Dictionary<int, stSkillOption> skillOption = new Dictionary<int, stSkillOption>();
	private Dictionary<int, stSkillPassive> skillpassive = new Dictionary<int, stSkillPassive>();
	/// <summary>
	/// The setter swaps in the caller's dictionary by reference, so later loads and lookups read
	/// and write that object.
	/// </summary>
	public Dictionary<int, stSkillInfo> dicSkillInfo { get { return skillInfoDic; } set{ skillInfoDic = value; } }
	/// <summary>
	/// Same reference-sharing rule for options; the passive dictionary has no equivalent accessor.
	/// </summary>
	public Dictionary<int, stSkillOption> dicSkillOption { get { return skillOption; } set{ skillOption = value; } }
}
