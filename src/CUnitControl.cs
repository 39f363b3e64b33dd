/*
 * Loads a per-level experience table from the "arrow" streaming table and converts between levels
 * and experience with it. LoadFromFile passes LoadArrowTable to the base loader, which fills
 * m_arrayLevelTable, and every query method reads only that list, so queries give meaningful
 * results only after loading has run.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NetworkCommon;


public class CUnitControl : CControl
{

	/// <summary>
	/// Index 0 holds the experience needed to leave level 1, and entries follow file row order, so
	/// a row without ExpToNextLevel shifts every later level down by one.
	/// </summary>
	private List<int> m_arrayLevelTable = new List<int>();

	public CUnitControl (CControl.EControlID _eID, float _fLoadProgress) : base(_eID, _fLoadProgress)
	{
	}

	public override void OnDestroy()
	{
	}
	
	public override void Init()
	{
	}

	public override IEnumerator LoadFromFile()
	{
		return LoadStreamingTable("arrow", LoadArrowTable);
	}


	private void LoadArrowTable( XmlDocument _xmlTable )
	{	
		
		XmlElement root = _xmlTable.DocumentElement;
		XmlNodeList tableNodes = root.ChildNodes;
		
		for(int i = 0;i < tableNodes.Count;++i)
		{
			XmlNode node = tableNodes[i];
			
			switch(node.Name)
			{
			case "arrow":
				switch(node.Name)
				{
				case "arrow":
					{
						
						XmlNodeList childList = tableNodes[i].ChildNodes;
						XmlAttributeCollection attributes = null;
						
						string strName = System.String.Empty;

						for(int j = 0;j < childList.Count;++j)
						{
							attributes = childList[j].Attributes;
							
							// Rows lacking a non-empty Level attribute are skipped even when they
							// carry ExpToNextLevel.
							strName = "Level";
							if (attributes[strName] == null 
							    || attributes[strName].Value == System.String.Empty)
							    continue;
							
							//인덱스
							strName = "Level";
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								int iValue_Level = int.Parse(attributes[strName].Value);
							}
							
							strName = "ExpToNextLevel";
							if (attributes[strName] != null && attributes[strName].Value != System.String.Empty)
							{
								int iValue_ExpToNextLevel =int.Parse(attributes[strName].Value);
								
								m_arrayLevelTable.Add(iValue_ExpToNextLevel);
							}
							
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
	}
			
	/// <summary>
	/// Out-of-range levels are clamped to the ends of the table; with [100, 200, 300], level 2
	/// gives 200, level 0 gives 100 and level 9 gives 300. An empty table throws.
	/// </summary>
	public int LevelNeedExp(short _sLevel)
	{
		if (_sLevel < 1) 
			return m_arrayLevelTable[0];
		
		if (m_arrayLevelTable.Count <= (_sLevel-1)) 
			return m_arrayLevelTable[m_arrayLevelTable.Count - 1];
		
		return m_arrayLevelTable[_sLevel - 1];
	}

	/// <summary>
	/// Sums the first level-1 entries; with [100, 200, 300], level 3 gives 300, level 1 or below
	/// gives 0, and levels past the table sum the whole list.
	/// </summary>
	public int LevelToExp(short _sLevel)
	{
		int iExp = 0;
		for (int i = 0; i < (_sLevel-1); ++i)
		{
			if (i < m_arrayLevelTable.Count) 
			{
				iExp += m_arrayLevelTable[i];
			}
		}
		return iExp;
	}

	/// <summary>
	/// Returns the first level whose running total exceeds the experience; with [100, 200, 300],
	/// 250 first stays below the total 300 at index 1 and gives 2, and 600 or more gives the count,
	/// 3.
	/// </summary>
	public byte ExpToLevel( int _nExp )
	{
		int nCurExp = 0;
		for( int i = 0; i < m_arrayLevelTable.Count; ++i )
		{
			nCurExp += m_arrayLevelTable[i];
			
			if( _nExp < nCurExp )
			{
				return (byte)( i + 1 );
			}
		}
		
		return (byte)m_arrayLevelTable.Count;
	}
	
	/// <summary>
	/// Experience earned inside the current level; with [100, 200, 300], 250 gives 250 - 100 = 150,
	/// and 600 or more gives 0.
	/// </summary>
	public int LevelToGainExp( int _nExp )
	{
		int nCurExp = 0;
		
		for( int i = 0; i < m_arrayLevelTable.Count; ++i )
		{
			nCurExp += m_arrayLevelTable[i];
		
			if( _nExp < nCurExp )
			{
				if( i == m_arrayLevelTable.Count )
					return 0;
				return ( _nExp - ( nCurExp - m_arrayLevelTable[i] ) );
			}
		}

		return 0;
	}
	
	/// <summary>
	/// Both branches give the level gap plus the size of the difference between the two fractional
	/// progresses; with [100, 200, 300], me at level 2 with 250 (150/200 = 0.75) and the enemy at
	/// level 3 with 350 (50/300 ≈ 0.17) give 1 + 0.58 ≈ 1.58.
	/// </summary>
	public float DiffExpGrowUpPercent( int _iMyExp, byte _byMyLevel, int _iEnemyExp, byte _byEnemyLevel  )
	{
		int iLevelDiff = _byEnemyLevel - _byMyLevel;
		
		float fMyGrowUpPercent = (float)LevelToGainExp( _iMyExp ) / LevelNeedExp( _byMyLevel );
		float fEnemyGrowUpPercent = (float)LevelToGainExp( _iEnemyExp ) / LevelNeedExp( _byEnemyLevel );
		
		if( fMyGrowUpPercent < fEnemyGrowUpPercent )
		{
			return iLevelDiff + ( fEnemyGrowUpPercent - fMyGrowUpPercent );
		}
		else
		{
			return ( iLevelDiff - 1 ) + ( 1.0f - fEnemyGrowUpPercent + fMyGrowUpPercent );
		}
	}
}
