/// <summary>
/// Each time the monster arrives, it picks a new random point on the ground and walks to it, until
/// its death motion starts.
/// </summary>
public class CMonsterSkillMoveRandom : CMonsterSkill
{
    private UnityEngine.Vector3 m_MovePoint = UnityEngine.Vector3.zero;

    public override void Start() {
        // This seeds the first target with the current position, so the first Update counts as
        // arrived and picks a random point at once.
        this.m_MovePoint = this.m_StandMonster.m_Visual.m_goDummy.transform.position;
    }

    public override void Update() {
        if (this.m_StandMonster.m_Status.m_bDieMotion)
            return;

        this.m_StandMonster.Walk(true);

        CAIManager kManager = (CAIManager)this.Manager(CManager.EManagerID.MI_AI_MANAGER);
        if (kManager.ArrivalDestination(this.m_StandMonster, this.m_MovePoint))
            this.ResetMovePoint();
    }

    private void ResetMovePoint() {
        this.m_StandMonster.m_PathActionMonster.m_fPathActionSpeed = 0.0f;
        this.m_StandMonster.m_PathActionMonster.m_iCurrentPoint = 0;
        this.m_StandMonster.m_PathActionMonster.m_eActionSkill = CMonsterInfo.e_DoPathActionSkill.idle;
        this.m_StandMonster.m_PathActionMonster.m_bCanWalk = false;

        // Only x and z are randomised, in the fixed box x -7..10, z 4..22. The y value stays at
        // the spawn height taken in Start.
        this.m_MovePoint.x = UnityEngine.Random.Range( -7.0f, 10.0f );
        this.m_MovePoint.z = UnityEngine.Random.Range( 4.0f, 22.0f );

        this.m_StandMonster.SetTargetRotation( this.m_StandMonster.m_Visual.m_goDummy.transform.position, this.m_MovePoint );
        this.m_StandMonster.SetDestination( this.m_MovePoint );
    }
}
