/// <summary>
/// Sends a monster onto a new path. Start copies the monster's first regen entry under a new id,
/// sets its rotation and path from the skill data, and registers it with the map manager. It then
/// has the AI manager move the monster to that point and ends the skill.
/// </summary>
public class CMonsterSkillChangeMoveAI : CMonsterSkill
{
    public static int s_iCreateRandomCount = 0;

    public override void Start()
    {
        // 가장 먼저, 새로운 리젠 위치를 만든다.
        stMapRegen kRegenSelf;

        // 이거 생성 안하면 몬스터의 ID 위치 그룹 까지만 생성됨.
        kRegenSelf = new stMapRegen();
        kRegenSelf.Copy( this.monster.MonsterUnit.lstRegen[0] );
        // The shared counter keeps ids distinct; for example, unit 12 on the third use gives
        // ChangeMoveAI12:3.
        kRegenSelf.regenId = "ChangeMoveAI" + this.monster.UnitIndex + ":" + (++s_iCreateRandomCount);
        kRegenSelf.m_vRotation = this.monster.move.m_vec3moveDirection;
        kRegenSelf.m_sRegenEffect = string.Empty;

        // 방향 설정
        kRegenSelf.m_vRotation.y = this.skillInfo.value;
        kRegenSelf.pathName = this.skillInfo.regen_index;    

        System.Collections.Generic.List<stMapRegen> kSelfList = new System.Collections.Generic.List<stMapRegen>();
        kSelfList.Add( kRegenSelf );

        CMapManager kMapManager = (CMapManager)this.Manager( CManager.EManagerID.MI_MAP_MANAGER );
        kMapManager.AddMapRegenList( kSelfList );

        // AI Manager로 몬스터 이동 태스크 시작.
        CAIManager kAIManager = (CAIManager)this.Manager( CManager.EManagerID.MI_AI_MANAGER );
        kAIManager.PathActionMoveRegenPoint( this.monster, kRegenSelf.regenId );
        this.OnDestroy();
    }

    public override void Update()
    {
    }
}
