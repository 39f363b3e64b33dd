/// <summary>
/// Keeps a living monster walking between random points. Each Update walks it, and once the AI
/// manager reports arrival, ResetMovePoint clears the path state and picks a new point.
/// </summary>
public class CMonsterSkillMoveRandom : CMonsterSkill
{
    private UnityEngine.Vector3 m_MovePoint = UnityEngine.Vector3.zero;

    public override void Start() {
        // The first target is the current position, so the first random point is picked once
        // arrival there is reported.
        this.m_MovePoint = this.monster.Visual.m_fxRoot.transform.position;
    }

    public override void Update() {
        if (this.monster.die)
            return;

        this.monster.Walk(true);

        CAIManager kManager = (CAIManager)this.Manager(CManager.EManagerID.MI_AI_MANAGER);
        if (kManager.ArrivalDestination(this.monster, this.m_MovePoint))
            this.ResetMovePoint();
    }

    private void ResetMovePoint() {
        this.monster.MonsterUnit.m_fPlusMoveSpeed = 0.0f;
        this.monster.MonsterUnit.m_iCurrentPoint = 0;
        this.monster.MonsterUnit.m_eActionSkill = CMonsterInfo.e_DoPathActionSkill.idle;
        this.monster.MonsterUnit.m_bPathContinue = false;

        // Only x and z are randomized, within -7..10 and 4..22. y keeps the value taken in Start.
        this.m_MovePoint.x = UnityEngine.Random.Range( -7.0f, 10.0f );
        this.m_MovePoint.z = UnityEngine.Random.Range( 4.0f, 22.0f );

        this.monster.SetTargetRotation( this.monster.Visual.m_fxRoot.transform.position, this.m_MovePoint );
        this.monster.SetDestination( this.m_MovePoint );
    }
}
