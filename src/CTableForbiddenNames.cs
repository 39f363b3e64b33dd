using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Table
{
	/// <summary>
	/// The words a nickname may not contain, one a line in StreamingAssets/ForbiddenNames.txt.
	/// </summary>
	public class CTableForbiddenNames
	{
		private List<string> m_listNames = null;

		/// <summary>
		/// 0 when the name contains no forbidden word; otherwise 1, with the word found in strFound.
		/// </summary>
		public int CheckForibbdenNames(string strName, out string strFound)
		{
			strFound = string.Empty;
			if (m_listNames == null)
			{
				m_listNames = new List<string>();
				string strPath = Path.Combine(Application.streamingAssetsPath, "ForbiddenNames.txt");
				if (File.Exists(strPath))
				{
					foreach (string strLine in File.ReadAllLines(strPath))
					{
						if (strLine.Trim().Length > 0)
						{
							m_listNames.Add(strLine.Trim());
						}
					}
				}
			}
			for (int i = 0; i < m_listNames.Count; i++)
			{
				if (strName.IndexOf(m_listNames[i], StringComparison.OrdinalIgnoreCase) >= 0)
				{
					strFound = m_listNames[i];
					return 1;
				}
			}
			return 0;
		}
	}
}
