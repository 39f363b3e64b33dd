/*
 * Map conditions: an abstract base holds shared public fields and a condition kind, and each
 * subclass's Condition method answers whether it holds for the current game state. Most subclasses
 * read a count from the map manager (kills, removals, points, action completion) and compare it
 * with a threshold given to their constructor. The place check reads unit positions through the
 * unit manager instead. The time check also writes its result into the client game's clear-time
 * flag every time it is evaluated.
 */
using System.Collections.Generic;


public abstract class CMapCondition 
{
	public enum e_Condition
	{
		none,					// 무시
		destroy,				// 파괴
		survival,				// 생존
		time,					// 시간 경과
		place,					// 그 장소 도착
		gatherItem,				// 아이템 획득
		actionComplete,			// 어떤 행동 수행완료
		remove,					// 제거
		point,					// 포인트
		infinity,				// 이닌피티
	};

	public List< int > mvInteger = new List<int>();
	public string msString = string.Empty;
	public int miInteger;
	public int miKillCount;
	public bool mbAndCondition;
	public List< int > mvActionIndex = new List<int>();
	public int miActionCheckCount;
	protected e_Condition meCondition;
	public int m_iIdx;
	public int m_iRound;
	public string m_Progress = string.Empty;
	public int m_iProcressCode;
	public List<int> m_lstFirstCondi;
	public bool m_bIsExcute;
	/// <summary>
	/// Returns whether the condition holds now; every subclass sets meCondition in its constructor
	/// so that Condition_ reports its kind.
	/// </summary>
	public abstract bool Condition( CGameMain rCGameMain );
	                                         
	protected CMapCondition() 
	{
	}
	
	public e_Condition Condition_
	{
		get { return meCondition; }
		set { meCondition = value; }
	}
};

public class CMapConNone : CMapCondition
{
	public CMapConNone() {
		meCondition = e_Condition.none;
	}

	/// <summary>
	/// Always satisfied, so a none condition never holds anything back.
	/// </summary>
	public override bool Condition( CGameMain rCGameMain ) {
		return true;
	}
}


public class CMapConDestroy : CMapCondition
{
	List< int > mvWaveMonster;
	int miDestroy;
	
	public CMapConDestroy( List< int > rMonster, int iDestroy ) {
		meCondition = e_Condition.destroy;
		mvWaveMonster = rMonster;
		miDestroy = iDestroy;
	}

	public override bool Condition( CGameMain rCGameMain ) {
		// Holds once summed kills reach the target: a target of 5 with kills of 2 and 3 on two
		// monster IDs gives 5, so it returns true. A null monster list sums to 0.
		return miDestroy <= KillCount(rCGameMain);
	}
	
	public int KillCount( CGameMain rCGameMain ) {
		CMapManager rMapManager = (CMapManager)rCGameMain.Manager( CManager.EManagerID.MI_MAP_MANAGER );
		int iSum = 0;
		if(mvWaveMonster != null)
		{	for(int i=0; i<mvWaveMonster.Count; i++) {
				iSum += rMapManager.GetKillCount(mvWaveMonster[i]);
			}
		}
		
		return iSum;
	}
	
	
	public	List< int >	checkWaveMonster
	{
		get { return mvWaveMonster; }
	}
	
	public	int			Destroy
	{
		get { return miDestroy; }
	}
	
};

public class CMapConSurvival : CMapCondition
{
	List< int > mvWaveMonster;
	int miSurvival;
	
	public CMapConSurvival( List< int > rMonster, int iSurvival ) {
		meCondition = e_Condition.survival;
		mvWaveMonster = rMonster;
		miSurvival = iSurvival;
	}

	public override bool Condition( CGameMain rCGameMain ) {
		// The reverse of destroy: it holds while kills stay at or below the allowed count, so an
		// allowance of 2 with 3 kills returns false.
		return KillCount(rCGameMain) <= miSurvival;
	}
	
	public int KillCount( CGameMain rCGameMain ) {
		CMapManager rMapManager = (CMapManager)rCGameMain.Manager( CManager.EManagerID.MI_MAP_MANAGER );
		int iSum = 0;
		if(mvWaveMonster != null)
		{	for(int i=0; i<mvWaveMonster.Count; i++) {
				iSum += rMapManager.GetKillCount(mvWaveMonster[i]);
			}
		}
		
		return iSum;
	}
	
	public	int			checkSurvival
	{
		get { return miSurvival; }
	}
};

public class CMapConTime : CMapCondition
{
	protected float mfStartTime;
	
	public CMapConTime( float fStartTime ) {
		meCondition = e_Condition.time;
		mfStartTime = fStartTime;
	}

	public override bool Condition( CGameMain rCGameMain ) {
		// The same comparison is stored in the client game's mbClearTime on each check, so
		// evaluating this condition has a side effect.
		CSingleton<CClient>.Instance.m_Game.mbClearTime = mfStartTime < rCGameMain.GameTime();
		return mfStartTime < rCGameMain.GameTime();
	}
	
	/// <summary>
	/// Adds the current game time to the stored value, making it an absolute time. Each call adds
	/// again: 10 at time 30 gives 40, and a second call at 30 gives 70.
	/// </summary>
	public void AddGameTime( CGameMain rCGameMain )
	{
		mfStartTime += rCGameMain.GameTime();
	}
	
	public	float			fTime
	{
		get { return mfStartTime; }
	}
};

public class CMapConPlace : CMapCondition
{
	List< int > mkCardID;
	string mkPlaceName;
	bool mbAndCondition;
	
	public CMapConPlace( List< int > iCardID, string rPlaceName, bool bAndCondition ) {
		meCondition = e_Condition.place;
		mkCardID = iCardID;
		mkPlaceName = rPlaceName;
		mbAndCondition = bAndCondition;
	}

	/// <summary>
	/// Passes one list to GetCardUnit for each listed card ID, then looks up the named regen point.
	/// It returns false for a null ID list, an empty unit list, or a regen point whose regenId is
	/// null or empty.
	/// </summary>
	public override bool Condition( CGameMain rCGameMain ) {
		
		CUnitManager rUnitManager = (CUnitManager)rCGameMain.Manager( CManager.EManagerID.MI_UNIT_MANAGER );
		
		List<CUnit> vCardUnit = new List<CUnit>();

		if(mkCardID == null) {
			return false;
		}
		
		for(int i=0; i<mkCardID.Count; i++) {
			rUnitManager.GetCardUnit(mkCardID[i], ref vCardUnit);
		}
		
		if(vCardUnit.Count == 0) {
			return false;
		}
		
		CMapManager rMapManager = (CMapManager)rCGameMain.Manager( CManager.EManagerID.MI_MAP_MANAGER );
		
		stMapRegen stRegenData = rMapManager.GetMapRegen(mkPlaceName);

		if(stRegenData.regenId == null || stRegenData.regenId == string.Empty) {
			return false;
		}
		
		CUnit rUnit = null;
		
		bool bDontStopping = false;
		
		for(int i=0; i<vCardUnit.Count; i++) {
			rUnit = vCardUnit[i];
			
			if(rUnit == null) continue;
			if(rUnit.move == null) continue;
			
			// With the AND flag set, it holds as soon as any one unit lies within its stopping
			// distance of the point on both x and z, which tests a square. For example, point x 10
			// with distance 2 accepts x from 8 to 12.
			if(mbAndCondition) {
				if(rUnit.move.curPos.x >= stRegenData.position.x - rUnit.GetStoppingDistance() && rUnit.move.curPos.x <= stRegenData.position.x + rUnit.GetStoppingDistance() &&
				rUnit.move.curPos.z >= stRegenData.position.z - rUnit.GetStoppingDistance() && rUnit.move.curPos.z <= stRegenData.position.z + rUnit.GetStoppingDistance()) {
					return true;
				}
			}
			else {
				// Without the flag, the box is widened by 5 on each side, and any unit inside it
				// marks that a unit is still near.
				if(rUnit.move.curPos.x >= stRegenData.position.x - (rUnit.GetStoppingDistance()+5.0f) && rUnit.move.curPos.x <= stRegenData.position.x + rUnit.GetStoppingDistance()+5.0f &&
				rUnit.move.curPos.z >= stRegenData.position.z - (rUnit.GetStoppingDistance()+5.0f) && rUnit.move.curPos.z <= stRegenData.position.z + rUnit.GetStoppingDistance()+5.0f) {
					bDontStopping = true;
				}
			}
			
		}
		
		// Without the flag, the result is true only when no unit is inside the widened box. With
		// the flag, reaching this point means no unit was inside the box, so the result is false.
		if(mbAndCondition == false && bDontStopping == false) {
			return true;
		}
		
		return false;
	}
};

public class CMapConGatherItem : CMapCondition
{
	int miItemID;
	int miItemCount;
	
	public CMapConGatherItem(int iItemID, int iItemCount) {
		meCondition = e_Condition.gatherItem;
		miItemID = iItemID;
		miItemCount = iItemCount;
	}

	public override bool Condition( CGameMain rCGameMain ) {
		// The item ID is counted through the same GetKillCount used for monsters, and it holds
		// once that count reaches the required item count.
		return miItemCount <= KillCount(rCGameMain);
	}
	
	public int KillCount( CGameMain rCGameMain ) {
		CMapManager rMapManager = (CMapManager)rCGameMain.Manager( CManager.EManagerID.MI_MAP_MANAGER );
		int iSum = 0;
		iSum += rMapManager.GetKillCount(miItemID);
		
		return iSum;
	}
	
	
	public	int			checkItemCount
	{
		get { return miItemCount; }
	}

};

public class CMapConActionComplete : CMapCondition
{
	int miActionIndex;
	
	public CMapConActionComplete( int iActionIndex ) {
		meCondition = e_Condition.actionComplete;
		miActionIndex = iActionIndex;
	}

	public override bool Condition( CGameMain rCGameMain ) {
		CMapManager rMapManager = (CMapManager)rCGameMain.Manager( CManager.EManagerID.MI_MAP_MANAGER );

		// Delegates to the map manager for the action index given at construction.
		return rMapManager.ActionComplete(miActionIndex);
	}
};

public class CMapConRemove : CMapCondition
{
	protected List< int > mvEnemy;
	protected int miRemoveCount;
	
	public CMapConRemove( List< int > rEnemy, int iRemoveCount ) {
		meCondition = e_Condition.remove;
		mvEnemy = rEnemy;
		miRemoveCount = iRemoveCount;
	}

	public override bool Condition( CGameMain rCGameMain ) {
		// Holds once removals summed over the listed enemy IDs reach the target; a null list
		// counts as 0.
		return miRemoveCount <= RemoveCount(rCGameMain);
	}
	
	public int RemoveCount( CGameMain rCGameMain ) {
		CMapManager rMapManager = (CMapManager)rCGameMain.Manager( CManager.EManagerID.MI_MAP_MANAGER );
		int iSum = 0;
		if(mvEnemy != null)
		{	for(int i=0; i<mvEnemy.Count; i++) {
				iSum += rMapManager.GetRemoveCount(mvEnemy[i]);
			}
		}
		
		return iSum;
	}
			
	public	List< int >	rEnemy
	{
		get { return mvEnemy; }
	}
	
	public	int			eRemoveCount
	{
		get { return miRemoveCount; }
	}
	
};

public class CMapConPoint : CMapCondition
{
	int miPoint;
	
	public CMapConPoint( int iPoint ) {
		meCondition = e_Condition.point;
		miPoint = iPoint;
	}

	public override bool Condition( CGameMain rCGameMain ) {
		CMapManager rMapManager = (CMapManager)rCGameMain.Manager( CManager.EManagerID.MI_MAP_MANAGER );

		// Compares the target with the map manager's GetKillPoint(0), the same value KillPoint
		// returns.
		return miPoint <= rMapManager.GetKillPoint(0);
	}
	
	public int KillPoint( CGameMain rCGameMain ) {
		CMapManager rMapManager = (CMapManager)rCGameMain.Manager( CManager.EManagerID.MI_MAP_MANAGER );
		return rMapManager.GetKillPoint(0);
	}
	
	public	int			Destroy
	{
		get { return miPoint; }
	}
	
};

public class CMapConInfinityDestroy : CMapCondition
{
	int miInfinityNowMonsterCount;
	int miInfinityMaxMonsterCount;
	List< int > mvEnemy;
	int miSurvival;
	
	public CMapConInfinityDestroy() {
		meCondition = e_Condition.infinity;
	}
	
	public int GetNowInfinityMonsterCount() { return miInfinityNowMonsterCount; }
	public int GetMaxInfinityMonsterCount() { return miInfinityMaxMonsterCount; }

	public override bool Condition( CGameMain rCGameMain ) {

		CMapManager rMapManager = (CMapManager)rCGameMain.Manager( CManager.EManagerID.MI_MAP_MANAGER );

		// The map manager fills the current and maximum monster counts through the ref arguments
		// and decides the result. The getters above return the values from the last check, or 0
		// before the first one.
		return rMapManager.PossibleInfinityNextRound(ref miInfinityNowMonsterCount, ref miInfinityMaxMonsterCount);
	}

	public	List< int >	kEnemy
	{
		get { return mvEnemy; }
	}
	
	public	int			checkSurvival
	{
		get { return miSurvival; }
	}
};
