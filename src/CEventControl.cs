/*
 * Loads a table of speech-bubble comments from a "comment" XML file, indexes the entries by number
 * and by category, and then runs one typed-out comment at a time on screen. Init must run before
 * the table is loaded, because LoadComment appends each entry to the per-category lists that Init
 * creates. SetSelectComment and SetStringComment spawn a bubble prefab under the parent, schedule
 * its removal through the parent's IE_SplitVoid coroutine, and hand the text and label to a
 * CMessageProcess. Update then advances that text every frame while any button is held, or on the
 * processor's own period otherwise. progrssCommentStrIndex is -1 when idle, and while it is not,
 * new comments are refused.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;

public class CEventControl : CControl {
	// コメント処理
	CMessageProcess			messageProc = new CMessageProcess();		// コメント処理対象
	/// <summary>
	/// -1 means no comment is running. Otherwise it holds the table index of the running comment,
	/// or 0 for text started by SetStringComment. It is reset by ClearMessageComment, or by Update
	/// when the processor reports it has finished.
	/// </summary>
	int						progrssCommentStrIndex = -1;					// 進行中コメントインデックス

	/// <summary>
	/// Set alongside progrssCommentStrIndex, but never reset to -1 in this class; it changes
	/// afterwards only through s_ProgrssCommentStrIndex2.
	/// </summary>
	int						progrssCommentStrIndex2 = -1;					// 進行中コメントインデックス(表示制御)
	
	Dictionary<int,stCommentInfo>				commentInfo = new Dictionary<int, stCommentInfo>();							// コメント情報
	/// <summary>
	/// Filled in parallel with commentInfo, so each entry appears both under its index and in its
	/// type's list.
	/// </summary>
	Dictionary<stCommentInfo.e_Type,List<stCommentInfo>>						commentInfoType = new Dictionary<stCommentInfo.e_Type, List<stCommentInfo>>();	// コメント情報(タイプ別)

	/// <summary>
	/// コントロールタイプ,更新優先度
	/// </summary>
	/// <param name="id">control type</param>
	/// <param name="updatePriority">update Priority</param>
	public CEventControl(CControl.EControlID id,float updatePriority) 
		: base( id, updatePriority ) { }

	/// <summary>
	/// 破棄
	/// </summary>
	public override void OnDestroy()
	{
		// コメント処理
		messageProc.OnDestroy();
		messageProc = null;
		
		commentInfo.Clear();		
		commentInfo = null;
	}
	
	/// <summary>
	/// データロード
	/// </summary>
	public override void Init()
	{
		List<stCommentInfo> work = null;
		// Registers an empty list under each of the 13 enum values login, login+1 … login+12.
		// commentInfoType[type] in LoadComment and CommentTypeToIndex throws KeyNotFoundException
		// for any type without a list.
		for (int i = 0; i < 13; i++ )
		{
			work = new List<stCommentInfo>();
			commentInfoType.Add((stCommentInfo.e_Type)((int)stCommentInfo.e_Type.login + i),work);
		}
	}
	
	/// <summary>
	/// Reads the comment table shipped in StreamingAssets.
	/// </summary>
	public override System.Collections.IEnumerator LoadFromFile()
	{
		// LoadComment is the callback that receives the parsed XmlDocument for the "comment"
		// table.
		return LoadStreamingTable("comment", LoadComment);
	}

	/// <summary>
	/// コメント情報をロードする
	/// </summary>
	void LoadComment( XmlDocument doc ) 
	{
		// ドキュメント要素を取得
		XmlElement root = doc.DocumentElement;
		
		// 要素を処理へ
		XmlNodeList nodes = root.ChildNodes;
		for ( int i=0; i<nodes.Count; i++ ) 
		{
			switch (nodes[i].Name) 
			{
				// Only root children named "comment" are read, and each of their child nodes is
				// one entry.
				case "comment":
				{
					// コメント情報登録
					XmlNodeList childs = nodes[i].ChildNodes;
					XmlAttributeCollection attributes = null;
					string keyName = string.Empty;
					stCommentInfo info;
					for (int j = 0; j < childs.Count; j++)
					{
						attributes = childs[j].Attributes;
						
						// 必須情報
						keyName = "index";
						// An entry lacking a non-empty index or comment attribute is skipped
						// entirely and is not registered.
						if (attributes[keyName] == null || attributes[keyName].Value == string.Empty) { continue;}
						keyName = "comment";
						if (attributes[keyName] == null || attributes[keyName].Value == string.Empty) { continue;}

						// コメント情報
						info = new stCommentInfo();
						
						// indexで登録
						keyName = "index";
						if (attributes[keyName] != null && attributes[keyName].Value != string.Empty)
						{ 
							// int.Parse throws on a non-numeric value, which ends the loop, so
							// later entries are not read.
							info.index = int.Parse(attributes[keyName].Value);
						}
						// prefab-NAme
						keyName = "prefab";
						if (attributes[keyName] != null && attributes[keyName].Value != string.Empty)
						{
							info.prefabName = attributes[keyName].Value;
						}

						// 横指定
						keyName = "width";
						if (attributes[keyName] != null && attributes[keyName].Value != string.Empty)
						{
							info.width = float.Parse(attributes[keyName].Value);
						}
						// 縦指定
						keyName = "height";
						if (attributes[keyName] != null && attributes[keyName].Value != string.Empty)
						{
							info.height = float.Parse(attributes[keyName].Value);
						}
						// 行
						keyName = "line";
						if (attributes[keyName] != null && attributes[keyName].Value != string.Empty)
						{
							// byte.Parse accepts only 0–255, so a larger or negative line count
							// throws.
							info.line = byte.Parse(attributes[keyName].Value);
						}
						// 時間
						keyName = "time";
						if (attributes[keyName] != null && attributes[keyName].Value != string.Empty)
						{
							info.time = float.Parse(attributes[keyName].Value);
						}
						// アセット名チェック用タイプ
						keyName = "type";
						if (attributes[keyName] != null && attributes[keyName].Value != string.Empty)
						{
							// The type goes into the static CDefine.s_TYPE rather than the entry.
							// An entry without a type attribute therefore inherits the last type
							// seen: if entry A has type="mail" and entry B has none, B is also
							// filed as mail.
							CDefine.s_TYPE = attributes[keyName].Value;
						}
						
						// コメント内容
						keyName = "comment";
						if (attributes[keyName] != null && attributes[keyName].Value != string.Empty)
						{
							info.comment = attributes[keyName].Value;
						}
						
						// LangCode
						keyName = "code_comment";
						if (attributes[keyName] != null && attributes[keyName].Value != string.Empty)
						{
							info.commnetID = int.Parse(attributes[keyName].Value);
						}
						
						// 変換
						switch( CDefine.s_TYPE )
						{
							case "login":			{ info.type = stCommentInfo.e_Type.login; break; }
							case "login_week": 		{ info.type = stCommentInfo.e_Type.loginWeek; break; }
							case "min3": 			{ info.type = stCommentInfo.e_Type.min3; break; }
							case "min5": 			{ info.type = stCommentInfo.e_Type.min5; break; }
							case "min10": 			{ info.type = stCommentInfo.e_Type.min10; break; }
							case "friend":			{ info.type = stCommentInfo.e_Type.friend; break; }
							case "mission":			{ info.type = stCommentInfo.e_Type.mission; break; }
							case "mail":			{ info.type = stCommentInfo.e_Type.mail; break; }
							case "present": 		{ info.type = stCommentInfo.e_Type.present; break; }
							case "rotation":		{ info.type = stCommentInfo.e_Type.rotation; break; }
							case "touch":			{ info.type = stCommentInfo.e_Type.touch; break; }
							case "ingame": 			{ info.type = stCommentInfo.e_Type.ingame; break; }
							case "skill": 			{ info.type = stCommentInfo.e_Type.skill; break; }
							default:				break;
						}
						
						// コメント登録完了
						commentInfo.Add( info.index, info );
						// Throws if info.type has no list from Init.
						commentInfoType[info.type].Add(info);
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update() 
	{
		// タッチしている場合は、自身でメンテナンス
		if( CSingleton<CInput>.Instance.InputAnyButton )
		{
			// 更新
			if( progrssCommentStrIndex == -1 ) { return; }
			// While a button is held, the text advances every frame. A false result returns
			// without clearing the index, so the comment stays in progress until the button is
			// released and the periodic branch sees it finish.
			if( !messageProc.UpdateMessage() ) { return; }
			
		}
		//タッチ解除すると止まる
		else if( messageProc.ePeriodUpdate1.IsNowUpdateTime() && 
				progrssCommentStrIndex != -1 )
		{
			// 更新
			if( !messageProc.UpdateMessage() )
			{
				// 削除
				progrssCommentStrIndex = -1;
			}
		}
	}

	/// <summary>
	/// コメントクリア
	/// </summary>
	public void ClearMessageComment( bool deleteListFlag = false )
    {
		// Only the default comment_set bubble is removed here; bubbles made from other prefabs in
		// SetSelectComment are left in place.
		if (deleteListFlag)
		{
			// 描画オブジェクトを削除
			pParent.RemoveDynamicUI("comment_set(Clone)");
		}
        messageProc.ClearMessage();
        progrssCommentStrIndex = -1;
    }
	
	/// <summary>
	/// コメント送信(選択渡し)
	/// </summary>
	/// <param name="index">コメントindex</param>
	/// <param name="emote">エモート</param>
	/// <param name="bankFlag">進行中もコメントをセットする。</param>
	/// <returns>結果</returns>
	public bool SetSelectComment(int index,int emote = 0, bool bankFlag = false)
	{
		// コメント進行中か
		if (progrssCommentStrIndex != -1 && !bankFlag) { return false;}
		
		// 登録してあるか
		if (!commentInfo.ContainsKey(index)) { return false;}
		stCommentInfo info = commentInfo[index];
		
		// 描画オブジェクトを削除		
		pParent.RemoveDynamicUI(Path.GetFileName(info.prefabName) + "(Clone)");
		
		// コメントを生成し、リストに登録
		GameObject work = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load(info.prefabName));
		pParent.AddDynamicUI(work.transform, "Anchor", string.Empty);
		
		// 一定時間で破棄
		pParent.StopCoroutine( "IE_SplitVoid" );
		// StartCoroutine by name takes a single argument, so the lifetime and object name are
		// packed into one string, for example "3.5~comment_set(Clone)". Stopping first cancels the
		// previous bubble's pending removal.
		pParent.StartCoroutine( "IE_SplitVoid", info.time + "~" + work.transform.name );
		
		// コメント取得
		CLanguageControl lang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
				
		// コメント
		string comment = lang.GetText(info.commnetID);
		// A non-zero emote is treated as a second text ID and merged into the comment through
		// SbString.
		if (emote != 0)
		{
			string comment2 = lang.GetText(emote);
			comment = pParent.SbString(comment, comment2);
		}
			
		// コメント格納
		progrssCommentStrIndex = index;
		// With bankFlag true, a running comment is replaced, and both indices are overwritten with
		// the new one.
		progrssCommentStrIndex2 = index;
		messageProc.SetFontInterval(info.width, info.height, info.line );
		messageProc.lbText1 = work.GetComponentInChildren(typeof(UILabel)) as UILabel;
		messageProc.lbText1.invisibleText = string.Empty;
		messageProc.xMessagePoint1 = messageProc.lbText1.transform.parent;
		if (info.type == stCommentInfo.e_Type.ingame ||
			info.type == stCommentInfo.e_Type.skill)
		{
			// Ingame and skill bubbles scale the label to 14 on x and y.
			messageProc.lbText1.transform.localScale = new Vector3( 14f, 14f,0f );
			
			if (info.type == stCommentInfo.e_Type.skill)
			{
				// For skill comments, the first two characters are dropped and put into
				// invisibleText only long enough to read lbText1.level, then cleared. Substring
				// throws if the text is shorter than two characters.
				messageProc.lbText1.invisibleText = comment.Substring(2, comment.Length - 2);
				
				UISprite sprite = work.GetComponentInChildren(typeof(UISprite)) as UISprite;
				// Example: a level of 200 gives a sprite width of 241 and a bubble x of 150 −
				// 120.5 = 29.5.
				float width = messageProc.lbText1.level + 41f;
				sprite.transform.localScale = new Vector3(width, 100f, 0f);
				pParent.SetLocalPosition(Path.GetFileName(info.prefabName) + "(Clone)", new Vector3(150f - width / 2f, -35f, 0f));

				messageProc.lbText1.invisibleText = string.Empty;
			}
			else
			{
				pParent.SetLocalPosition(Path.GetFileName(info.prefabName) + "(Clone)", new Vector3(0f, -15f, 0f));
			}
		}
		messageProc.stStringMessage = comment;
		messageProc.nStringMessageProgress1 = 0;
		messageProc.ResetMessageText();
		messageProc.eMessageText1 = messageProc.GetEmptyMessageText();
		messageProc.lnLine1 = 1;
		messageProc.SetBackSpriteAutoScaleHeight( true );
		return true;
	}
	
	/// <summary>
	/// コメント送信
	/// アセットを指定してコメント
	/// </summary>
	/// <param name="index">コメント番号</param>
	/// <returns>終了</returns>
	public bool SetStringComment(int index)
	{
		// コメント進行中か
		if (progrssCommentStrIndex != -1) { return false;}
		
		// This path always uses the fixed comment_set prefab, a 10-second lifetime and a 260×20,
		// 3-line font layout.
		string assetName = "Prefabs/UI/comment_set";
		
		// 描画オブジェクトを削除
		pParent.RemoveDynamicUI(Path.GetFileName(assetName) + "(Clone)");
		
		// コメントを生成し、リストに登録
		GameObject work = (GameObject)UnityEngine.Object.Instantiate(ResourceSwitcher.Load(assetName));
		pParent.AddDynamicUI(work.transform, "Anchor", string.Empty);
		
		// 一定時間で破棄
		pParent.StopCoroutine( "IE_SplitVoid" );
		pParent.StartCoroutine( "IE_SplitVoid", 10f + "~" + work.transform.name );
		
		// コメント取得
		CLanguageControl lang = (CLanguageControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_LANG_CONTROL);
		string comment = lang.GetText(index);
		
		// コメント格納
		progrssCommentStrIndex = 0;
		progrssCommentStrIndex2 = 0;
		messageProc.SetFontInterval(260f, 20f, 3);
		messageProc.lbText1 = work.GetComponentInChildren(typeof(UILabel)) as UILabel;
		messageProc.lbText1.invisibleText = string.Empty;
		messageProc.xMessagePoint1 = messageProc.lbText1.transform.parent;
		messageProc.stStringMessage = comment;
		messageProc.nStringMessageProgress1 = 0;
		messageProc.ResetMessageText();
		messageProc.eMessageText1 = messageProc.GetEmptyMessageText();
		messageProc.lnLine1 = 1;
		messageProc.SetBackSpriteAutoScaleHeight(true);
		return true;
	}
	
	/// <summary>
	/// タイプが設定したcommentをランダムで1つ返す
	/// </summary>
	/// <param name="type">type</param>
	/// <returns>index</returns>
	public int CommentTypeToIndex(stCommentInfo.e_Type type)
	{
		// Random.Range with int arguments excludes its upper bound. For an empty list Range(0,0)
		// gives 0, the Count check fails, and -1 is returned.
		int index = UnityEngine.Random.Range(0,commentInfoType[type].Count );
		if (commentInfoType.ContainsKey(type) && commentInfoType[type].Count > index)
		{
			return commentInfoType[type][index].index;
		}
		return -1;
	}

	/// <summary>
	/// コメントを取得
	/// </summary>
	/// <param name="index">index</param>
	/// <returns>コメント情報</returns>
	public stCommentInfo GetCommentInfo(int index)
	{
		if (commentInfo.ContainsKey(index))
        {
			return commentInfo[index];
        }
        // An unknown index yields a fresh default info instead of throwing.
        return new stCommentInfo();
	}
	
	/// <summary>
	/// 表示tコメントを取得
	/// </summary>
	/// <returns>今表示中のコメント情報　進行していない場合は空の情報</returns>
	public stCommentInfo GetNowComment()
	{
		if (IsProgresComment())
        {
            return GetCommentInfo(progrssCommentStrIndex);
        }
        return new stCommentInfo();
	}
	
	/// <summary>
	/// 進行中か確認
	/// </summary>
	/// <returns>進行中はtrue</returns>
	public bool IsProgresComment()
	{
		return (progrssCommentStrIndex != -1);
	}

	/// <summary>
	/// コメント情報
	/// </summary>
	public Dictionary<int, stCommentInfo> s_CommentInfo
	{
		// Replacing the dictionary does not rebuild commentInfoType, so the two can then hold
		// different entries.
		get { return commentInfo; }
		set { commentInfo = value; }
	}

	/// <summary>
	/// 進行中コメントインデックス(表示制御)
	/// </summary>
	public int s_ProgrssCommentStrIndex2
	{
		get { return progrssCommentStrIndex2; }
		set { progrssCommentStrIndex2 = value; }
	}
}
