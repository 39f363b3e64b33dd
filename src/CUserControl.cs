/*
 * Keeps the users known to the client in a dictionary keyed by nHashCode, with m_visibleUser
 * caching the last user found. SetUser does every lookup and leaves its match in that cache, and
 * GetUser, EditUserSeq and RemoveUser go through it. Most members lock m_dicUser, and the nested
 * locks inside SetUser work because C# locks are re-entrant on one thread.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using NetworkCommon;

public class CUserControl : CControl
{
	/// <summary>
	/// This field is also the lock object, so replacing it through m_UserMap also replaces the
	/// lock.
	/// </summary>
	private Dictionary<long, CUser> m_dicUser = new Dictionary<long, CUser>();
	private CUser m_visibleUser;
	private long m_userSeq;

	public CUserControl (CControl.EControlID _eID, float _fLoadProgress) : base(_eID, _fLoadProgress)
	{
	}
	
	public override void OnDestroy()
	{
		ClearUser();

		lock(m_dicUser)
		{
			// Nothing may be called after OnDestroy, because locking a null reference throws
			// ArgumentNullException.
			m_dicUser = null;
		}
	}

	void ClearUser()
	{
		lock(m_dicUser)
		{
			// Keys are copied first because removing from a dictionary while enumerating it
			// throws; unlike RemoveUserExceptMe, this does not call OnDestroy on the users it
			// removes.
			List<long> listRemove = new List<long>();
			foreach( long key in m_dicUser.Keys ) 
			{
				listRemove.Add(key);
			}
			for (int i = 0; i < listRemove.Count; i++)
			{
				m_dicUser[listRemove[i]] = null;
				m_dicUser.Remove(listRemove[i]);
			}
			m_dicUser.Clear();
			m_visibleUser = null;
		}

	}

	public override void Init()
	{
	}

	public override IEnumerator LoadFromFile()
	{
		TryLoadFromFile();
		yield return null;
		// A second attempt runs when the first did not mark loading complete, and
		// LoadFromFileComplete is then called whatever that attempt did.
		if (!GetLoadFromFileComplete())
		{
			TryLoadFromFile();
			LoadFromFileComplete();
		}
	}

	public override void Update()
	{

	}

	public void RemoveUserExceptMe(long _userSeq)
	{

		lock(m_dicUser)
		{
			List<long> listRemove = new List<long>();
			foreach( long key in m_dicUser.Keys ) 
			{
				if (key != _userSeq)
				{
					listRemove.Add(key);
				}
			}
			for (int i = 0; i < listRemove.Count; i++)
			{
				// Each removed user gets OnDestroy before its entry is dropped; only the entry
				// with key _userSeq survives.
				m_dicUser[listRemove[i]].OnDestroy();
				m_dicUser[listRemove[i]] = null;
				m_dicUser.Remove(listRemove[i]);
			}
			listRemove.Clear();
			listRemove = null;
			m_visibleUser = null;
		}
	}

	public void EditUserSeq(long _nBefore,long _nAfter)
	{
		lock(m_dicUser)
		{
			// SetUser leaves the user in m_visibleUser; it is then re-keyed by removing the old
			// key, changing nHashCode and storing it under the new key, which overwrites any user
			// already stored there.
			if (false == SetUser(_nBefore)) return;
			m_dicUser.Remove(_nBefore);
			m_visibleUser.nHashCode = _nAfter;
			m_dicUser[_nAfter] = m_visibleUser;
		}
	}

	public long AddUser(CUser _user)
	{
		lock(m_dicUser)
		{
			if (false == m_dicUser.ContainsKey(_user.nHashCode))
			{
				m_dicUser.Add(_user.nHashCode, _user);
				return _user.nHashCode;
			}
		}
		// Zero signals that the key was already present; the existing user is kept.
		return 0;
	}
	
	public CUser GetUser(long _to)
	{
		lock(m_dicUser)
		{
			if (false == SetUser(_to))
				return null;
			
			return m_visibleUser;
		}
	}
	
	public bool SetUser(long _to)
	{
		lock(m_dicUser)
		{
			// A cache hit skips the dictionary, while a miss clears the cache first, so a failed
			// lookup leaves m_visibleUser null.
			if (null != m_visibleUser && m_visibleUser.nHashCode == _to)
			{
				return true;
			}

			m_visibleUser = null;
			
			if (m_dicUser.ContainsKey(_to))
			{
				m_visibleUser = m_dicUser[_to];
				return true;
			}
		}
		
		return false;
	}
	
	public CUser GetUser(string _toName)
	{
		if (false == SetUser(_toName))
			return null;
		
		return m_visibleUser;
	}
	
	public bool SetUser(string _toName)
	{
		lock(m_dicUser)
		{
			if (null != m_visibleUser && m_visibleUser.eUserInfo.sName == _toName)
			{
				return true;
			}

			m_visibleUser = null;
			
			// Linear scan, so when two users share a name the first one in dictionary enumeration
			// order wins.
			foreach( long user in m_dicUser.Keys ) 
			{
				if (m_dicUser.ContainsKey(user) && m_dicUser[user].eUserInfo.sName == _toName)
				{
					m_visibleUser = m_dicUser[user];
					return true;
				}
			}
		}
		
		return false;
	}
	
	public bool RemoveUser(long _userSeq)
	{
		if (false == SetUser(_userSeq))
			return false;
		
		lock(m_dicUser)
		{
			m_visibleUser = null;
			m_dicUser.Remove (_userSeq);
		}
		
		return true;
	}

	public void RemoveUserDisconnect()
	{
		lock(m_dicUser)
		{
			List<long> listRemove = new List<long>();
			foreach( long user in m_dicUser.Keys ) 
			{
				// m_visibleUser serves as scratch while scanning, which is why the cache is reset
				// to null afterwards; only keys mapped to null are removed.
				m_visibleUser = m_dicUser[user];
				if(m_visibleUser == null)
				{
					listRemove.Add(user);
				}
			}
			
			//리스트 지우기
			for (int i = 0; i < listRemove.Count; i++)
			{
				m_dicUser.Remove(listRemove[i]);
			}
			listRemove.Clear();

			m_visibleUser = null;
		}
	}

	/// <summary>
	/// 고유 시퀀스 생성
	/// </summary>
	public long CreateUserSeq()
	{
		// Not locked; the first call returns 1.
		return ++m_userSeq;
	}

	public int UserCount()
	{
		lock(m_dicUser)
		{
			return m_dicUser.Count;
		}
	}
	
	public Dictionary<long, CUser> m_UserMap{
		get {return m_dicUser;}
		set {m_dicUser = value;}
	}
}
