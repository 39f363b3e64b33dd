using System.Collections.Generic;

/// <summary>
/// Random numbers by table: each caller draws from its own numbered table, so one caller's draws
/// never shift another's. CreateSeed starts every table over from a new seed (each scene load).
/// </summary>
public class CRandomTable
{
	private const int TABLE_SIZE = 256;

	private System.Random m_rndSeed = new System.Random(0);
	private int m_iSeed;
	private Dictionary<int, float[]> m_dicTable = new Dictionary<int, float[]>();
	private Dictionary<int, int> m_dicCursor = new Dictionary<int, int>();

	public CRandomTable()
	{
		CreateSeed();
	}

	public void CreateSeed()
	{
		m_iSeed = m_rndSeed.Next();
		m_dicTable.Clear();
		m_dicCursor.Clear();
	}

	/// <summary>
	/// The table's values are made on its first use after a seed.
	/// </summary>
	private float GetNext(int iTable)
	{
		float[] aTable;
		if (m_dicTable.TryGetValue(iTable, out aTable) == false)
		{
			System.Random rnd = new System.Random(m_iSeed + iTable);
			aTable = new float[TABLE_SIZE];
			for (int i = 0; i < TABLE_SIZE; i++)
			{
				aTable[i] = (float)rnd.NextDouble();
			}
			m_dicTable.Add(iTable, aTable);
			m_dicCursor.Add(iTable, 0);
		}

		int iCursor = m_dicCursor[iTable];
		m_dicCursor[iTable] = (iCursor + 1) % TABLE_SIZE;
		return aTable[iCursor];
	}

	/// <summary>
	/// iMin up to iMax, iMax excluded (iMin when the range is empty).
	/// </summary>
	public int GetRandom(int iTable, int iMin, int iMax)
	{
		if (iMax <= iMin)
			return iMin;

		int iValue = iMin + (int)(GetNext(iTable) * (iMax - iMin));
		return iValue < iMax ? iValue : iMax - 1;
	}

	public float GetRandom(int iTable, float fMin, float fMax)
	{
		return fMin + GetNext(iTable) * (fMax - fMin);
	}

	/// <summary>
	/// Called each game frame; the tables change only with CreateSeed.
	/// </summary>
	public void Update()
	{
	}
}
