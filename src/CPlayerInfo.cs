/*
 * Holds one hero's per-run state: combo and hit counters, skill and sub gauges, stats from
 * upgrades, kill tallies and the list of live skill objects. Equipped skills live in
 * m_listEquipSkill, one cEquipSkill per slot. ChargeSkillGage fills their gauges, and
 * IsPossibleActiveSkill reads them. The CPlayerSkill subclasses in listActiveSkill reset a gauge
 * in their ShootAfterProcess once they fire. ClearHitCount resets the per-run counters and ends
 * with ClearPlayerSKill, so no skill object survives into a new run. Several values are kept in
 * private fields that carry a CDefine offset and are read and written through matching properties.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class CPlayerInfo : CUnitInfo
{
    /// <summary>
    /// Character record for this hero; kept here and not read by any code in this class.
    /// </summary>
    public stCharacterInfo           m_stCI;
    /// <summary>
    /// The sub gauge can be refilled up to m_bSubGaugeChargeCountMax times; ChargeSkillGage
    /// advances this count each time the gauge overflows m_fSubGaugeMax.
    /// </summary>
    public byte m_bSubGaugeChargeCount;
    public byte m_bSubGaugeChargeCountMax;
    /// <summary>
    /// The cap for SubGauge; ChargeSkillGage clamps the gauge to it or, while charges remain, sends
    /// it back to zero.
    /// </summary>
    public float m_fSubGaugeMax;
    public bool m_bComboEvade;
    public bool m_bComboCounter;
    /// <summary>
    /// Although the names start with m_b, these two are int counters, and ClearHitCount zeroes them
    /// with the other combo state.
    /// </summary>
    public int m_bComboCount;
    public int m_bComboCountTot;

    public int m_bComboEvadeHitCount;
    public int m_bComboCounterHitCount;
    /// <summary>
    /// This buffer and m_cComboCounterHitBuf are zeroed by both ResetComboGage and ClearHitCount,
    /// together with m_fComboGauge.
    /// </summary>
    public byte m_bComboEvadeHitBuf;
    public float m_fComboGauge;
    public float m_fComboEvadeSkillTmpGauge;
    public byte m_cComboCounterHitBuf;
    public bool m_bComboEvadeApply;
    public bool m_bComboCounterApply;
    public bool m_bComboOneHitKill;

    public bool m_bHitTimeLimitAdd;
    public bool m_bComboCountLimitAdd;
    public bool m_bDamageToTLimitAdd;
    /// <summary>
    /// ClearHitCount sets this to zero at the start of a run.
    /// </summary>
    public int m_iNowLimitComboCountAdd;

    /// <summary>
    /// ClearHitCount sets this to zero at the start of a run.
    /// </summary>
    public byte m_bAutoChangeSkillState;

    /// <summary>
    /// ClearHitCount sets this flag, its Original copy and m_bHPDecreaseDelayHealOneTime to true,
    /// and sets the State flag to false.
    /// </summary>
    public bool m_bTriggerHPDecreaseBoundaryFlag;
    public bool m_bOriginalTriggerHPDecreaseBoundaryFlag;
    public bool m_bHPDecreaseDelayHealOneTime;
    public bool m_bTriggerHPDecreaseBoundaryFlagState;

    /// <summary>
    /// The hero's stats and bonuses as CCharacter.ResetStatsPoint sets them from its level, upgrades
    /// and relics.
    /// </summary>
    public float buffDamage, magicDefenseRate, mobilityRate, skillDamage, otherDamage, effectRate, escapeCount, buffTime;
    public byte skillPoint;
    public float criticalDmg, hpPotionLevel, skillDmgReduce, skillDmgUp, criticalUp, hpBurning, meleeDamageReduce, rangeDamageReduce, damageReduce, bloodHp, spDecrease;
    public float escapeSubtract, buffTimeUp, avoidCoolDown, hpPotionIncrease, spMaxUp, spRegen, attackPointUp, magicPointUp, defenseRateUp, hpMaxUp, attackUp, defenseUp, damageReflect;
    public bool IsSpUpgrade, Score;
    public float scoreUpgrade, goldIncUpgrade, combDamageTime, healingTime, cloakskillUpgrade;
    public bool cloak, berserker, ars, avoid;
    /// <summary>
    /// Gold before the last gain (the gold counter counts up from it).
    /// </summary>
    public int perGold;
    /// <summary>
    /// Rates the lobby shows: aim, move range, critical chance (%), HP recovery and cool time.
    /// </summary>
    public float AIM_ORIGIN, m_flMoveRange, m_flCriChance, m_flConstCool;

    /// <summary>
    /// Each private backing field holds CDefine's constant plus the real value. The matching
    /// property adds the constant on set and subtracts it on get, so a value written through the
    /// property reads back unchanged. Writing the field directly would skip the offset.
    /// </summary>
    private int m_iExp = CDefine.NOT_USE_CODE;
    private int m_iGold = CDefine.NOT_USE_CODE;
    private float m_fSkillGauge = CDefine.NOT_USE_FLOAT_ZERO;
    private int m_iKillMonsterCount = CDefine.NOT_USE_CODE;
    private float m_fRunDistance = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1Damage = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1DamageBonus = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1Heal = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1ArmorBonus = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1MovingSpeed = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1KnockbackRate = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1StatusBuffActive = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1CooldownRate = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1GaugeIncreaseRate = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1GaugeDecreaseRate = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1UltimateSkillDecreaseRate = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1NormalAttackDecreaseRate = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkillGaugeMax = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1MaxStackBonusRate = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1CriticalRate = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1CriticalDamageRate = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1ArmorPenetrationRatio = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1RecoveryBonus = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1GrowGaugePercent = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1DecreaseDamagePerDistance = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1ActiveSkillNotChangingRate = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1WalkMovingSpeed = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1RunMovingSpeed = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSkill1HeroAttack = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fHitTimer = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fHitPoint = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fMaxHP = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fSubGauge = CDefine.NOT_USE_FLOAT_ZERO;
    private float m_fMaxMP = CDefine.NOT_USE_FLOAT_ZERO;

    /// <summary>
    /// Slot of the skill the hero is about to use. 0xff means no slot; GetUseEquipSkill then finds
    /// nothing, and CPlayerSkill.ShootAfterProcess and ShootFailProcess set it back to 0xff.
    /// </summary>
    public byte m_bUseSkillSlot = 0xff;

    public Vector3 dragToRotate = Vector3.zero;

    /// <summary>
    /// Resets the per-run counters: combo counts, kill count, Exp, Gold, the skill and sub gauges,
    /// and the clear-condition flags. It does not reset the per-slot gauges in m_listEquipSkill,
    /// m_bSubGaugeChargeCount, or the kill dictionaries, which have their own clear methods.
    /// </summary>
    public void ClearHitCount()
    {
        m_bTriggerHPDecreaseBoundaryFlagState = false;
        m_bComboCount = 0;
        m_bComboCountTot = 0;
        m_bComboEvadeHitCount = 0;
        m_bComboCounterHitCount = 0;
        m_bComboEvadeHitBuf = 0;
        m_fComboGauge = 0.0f;
        m_fComboEvadeSkillTmpGauge = 0.0f;
        m_cComboCounterHitBuf = 0;

        // These go through the offset properties, so the backing fields end up at the CDefine
        // constant and each property reads 0.
        KillMonsterCount = 0;
        Exp = 0;
        Gold = 0;
        m_iNowLimitComboCountAdd = 0;
        SkillGauge = 0.0f;
        SubGauge = 0.0f;

        m_bAutoChangeSkillState = 0;

        // After this block the boundary flags start as true and the boundary state starts as
        // false.
        m_bTriggerHPDecreaseBoundaryFlag = true;
        m_bOriginalTriggerHPDecreaseBoundaryFlag = true;
        m_bHPDecreaseDelayHealOneTime = true;
        // A run starts without a skill used, a hit taken or a roll.
        m_bNoSkillFlag = m_bNoDamageFlag = m_bNoJumpDodgeFlag = true;

        // Last step: it empties listActiveSkill without calling OnDestroy on any entry.
        ClearPlayerSKill();
    }

    /// <summary>
    /// One equipped skill slot. It holds the slot's gauge, its option levels keyed by number, and
    /// the counters for the hit-count reuse option, which ChargeSkillGage, IsPossibleActiveSkill
    /// and CPlayerSkill.ShootAfterProcess share.
    /// </summary>
    public class cEquipSkill
    {
        public cEquipSkill()
        {
            m_bDicSkillOptionLevel = new Dictionary<int, byte>();
        }

        public Dictionary<int, byte> m_bDicSkillOptionLevel;
        /// <summary>
        /// Looks up an option level by its raw key and returns 0 when the key is absent.
        /// </summary>
        public byte GetOptionLevel(int index)
        {
            if (m_bDicSkillOptionLevel.ContainsKey(index))
            {
                return m_bDicSkillOptionLevel[index];
            }
            return 0;
        }

        /// <summary>
        /// Looks up an option by its enum, using key (int)eType + 1. For example, an enum value of
        /// 0 reads key 1, so a table filled by raw key must use the same +1 shift.
        /// </summary>
        public byte GetOptionLevel(stSkillOption.e_Type eType)
        {
            if (m_bDicSkillOptionLevel.ContainsKey((int)eType + 1))
            {
                return m_bDicSkillOptionLevel[(int)eType + 1];
            }
            return 0;
        }

        public byte m_bSlotIndex;
        public float m_fGauge_Current;
        /// <summary>
        /// The gauge counts as full when m_fGauge_Current is at least this value.
        /// ChangeSkillMaxGauge rewrites it for one slot.
        /// </summary>
        public float m_fGauge_Max;
        public byte m_bActionType;
        public byte m_bHitCountDecreaseActiveType;
        /// <summary>
        /// The number of banked uses at which the gauge stops cycling and stays full. Zero turns
        /// the reuse option off, and then the gauge just clamps at its maximum.
        /// </summary>
        public byte m_bHitCountDecreaseActiveUseSkillHitCount;
        /// <summary>
        /// Uses banked so far. ChargeSkillGage raises it on each overflow, and ShootAfterProcess
        /// lowers it when the skill fires.
        /// </summary>
        public byte m_bHitCountDecreaseActiveCount;

        public bool m_cDamageCountCalculate;
        public bool m_cHitCountDecreaseActiveAutoDecrease;
        /// <summary>
        /// Skill id for this slot; GetHavePlayerSkill(int) matches live skills against it.
        /// </summary>
        public int m_iSkillIndex;
    }

    /// <summary>
    /// Kill tally keyed by monster id. AddKillMonster adds one per kill, and only ClearKillMonster
    /// empties it.
    /// </summary>
    private Dictionary<int, int>    m_DTKillMonster = new Dictionary<int, int>();
    /// <summary>
    /// Points keyed by the caller's key; AddKillPoint adds to them and GetKillPoint reads them
    /// back.
    /// </summary>
    private Dictionary<int, int>    m_DTKillPoint = new Dictionary<int, int>();

    // 장착된 스킬들
    public  List<cEquipSkill>       m_listEquipSkill = new List<cEquipSkill>();
    // 패시브 스킬 갯수
    public List<stSkillPassive>     m_listSkillPassive = new List<stSkillPassive>();

    public List<int>                m_iSkillTmp = new List<int>();

    // 스킬 발사체를 보관하는 리스트
    public List<CPlayerSkill> listActiveSkill = new List<CPlayerSkill>();

    /// <summary>
    /// Sets the maximum gauge of the first slot whose m_bSlotIndex matches and does nothing if no
    /// slot matches. The current value is not clamped, so a lower maximum can leave the gauge
    /// already full.
    /// </summary>
    public void ChangeSkillMaxGauge(byte slotIndex, float maxGauge)
    {
        for (byte i = 0; i < m_listEquipSkill.Count; i++)
        {
            cEquipSkill cES = m_listEquipSkill[i];
            if (cES != null && cES.m_bSlotIndex == slotIndex)
            {
                cES.m_fGauge_Max = maxGauge;
                break;
            }
        }
    }

    /// <summary>
    /// Fills every equipped slot's gauge to its maximum; SkillGauge and SubGauge stay as they are.
    /// </summary>
    public void ChargeSkillGageMax()
    {
        for (byte i = 0; i < m_listEquipSkill.Count; i++)
        {
            cEquipSkill cES = m_listEquipSkill[i];
            if (cES != null)
            {
                cES.m_fGauge_Current = cES.m_fGauge_Max;
            }
        }
    }

    /// <summary>
    /// Adds value to every slot gauge, to SkillGauge and, when charges are configured, to SubGauge.
    /// A slot that overflows with the reuse option on banks one use and refills from zero until
    /// enough uses are banked. Example: max 100, current 90, value 20, UseSkillHitCount 3, count 1.
    /// The gauge goes to 110, the count becomes 2, 3 &lt;= 2 is false, so the gauge goes back to 0.
    /// The next overflow makes the count 3 and leaves the gauge full.
    /// </summary>
    public void ChargeSkillGage(float value)
    {
        for (byte i = 0; i < m_listEquipSkill.Count; i++)
        {
            cEquipSkill cES = m_listEquipSkill[i];
            if (cES != null)
            {
                cES.m_fGauge_Current += value;
                if (cES.m_fGauge_Max < cES.m_fGauge_Current)
                {
                    // Reuse option off: a plain clamp to the maximum.
                    if (cES.m_bHitCountDecreaseActiveUseSkillHitCount == 0)
                    {
                        cES.m_fGauge_Current = cES.m_fGauge_Max;
                    }
                    else if (cES.m_bHitCountDecreaseActiveUseSkillHitCount > cES.m_bHitCountDecreaseActiveCount)
                    {
                        // Banks one more use for this overflow.
                        cES.m_bHitCountDecreaseActiveCount++;
                        if (cES.m_bHitCountDecreaseActiveUseSkillHitCount <= cES.m_bHitCountDecreaseActiveCount)
                        {
                            cES.m_fGauge_Current = cES.m_fGauge_Max;
                        }
                        else
                        {
                            // More uses are still to be banked, so the gauge starts over and has
                            // to fill again.
                            cES.m_fGauge_Current = 0.0f;
                        }
                    }
                    else
                    {
                        // The bank is already at or above its limit, so the gauge just clamps.
                        cES.m_fGauge_Current = cES.m_fGauge_Max;
                    }
                }
            }
        }

        // The shared SkillGauge is only clamped to SkillGaugeMax; it has no banking.
        SkillGauge += value;
        if (SkillGaugeMax < SkillGauge)
        {
            SkillGauge = SkillGaugeMax;
        }

        // With m_bSubGaugeChargeCountMax at 0 the sub gauge is never charged.
        if (m_bSubGaugeChargeCountMax > 0)
        {
            SubGauge += value;
            // The same banking as the slots. Example: max charges 2, count 0. The first overflow
            // makes the count 1 and sets the sub gauge to 0. The second makes the count 2 and pins
            // the gauge at m_fSubGaugeMax. After that, overflows only clamp.
            if (m_fSubGaugeMax < SubGauge && m_bSubGaugeChargeCountMax > m_bSubGaugeChargeCount)
            {
                m_bSubGaugeChargeCount++;
                if (m_bSubGaugeChargeCountMax <= m_bSubGaugeChargeCount)
                {
                    SubGauge = m_fSubGaugeMax;
                }
                else
                {
                    SubGauge = 0.0f;
                }
            }
            else if (m_fSubGaugeMax < SubGauge)
            {
                SubGauge = m_fSubGaugeMax;
            }
        }
    }

    /// <summary>
    /// Empties every slot gauge but leaves the banked-use counters as they are.
    /// </summary>
    public void ResetSkillGage()
    {
        for (byte i = 0; i < m_listEquipSkill.Count; i++)
        {
            cEquipSkill cES = m_listEquipSkill[i];
            if (cES != null)
            {
                cES.m_fGauge_Current = 0.0f;
            }
        }
    }

    /// <summary>
    /// Clears only the combo gauge and its two hit buffers; the combo counts stay.
    /// </summary>
    public void ResetComboGage()
    {
        m_fComboGauge = 0.0f;
        m_bComboEvadeHitBuf = 0;
        m_cComboCounterHitBuf = 0;
    }

    /// <summary>
    /// Returns the slot picked in m_bUseSkillSlot, or null while it is 0xff or matches no slot.
    /// </summary>
    public cEquipSkill GetUseEquipSkill()
    {
        for (byte i = 0; i < m_listEquipSkill.Count; i++)
        {
            cEquipSkill cES = m_listEquipSkill[i];
            if (cES != null && cES.m_bSlotIndex == m_bUseSkillSlot)
            {
                return cES;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes non-null entries one by one and steps over null ones, then Clear drops whatever is
    /// left, so the list always ends up empty.
    /// </summary>
    public void ClearPlayerSKill()
    {
        CPlayerSkill cSkill = null;
        int i = 0;
        while (i < listActiveSkill.Count)
        {
            cSkill = listActiveSkill[i];
            if (cSkill != null)
            {
                listActiveSkill.RemoveAt(i);
                cSkill = null;
            }
            else
            {
                i++;
            }
        }
        listActiveSkill.Clear();
    }

    /// <summary>
    /// Returns the first non-null live skill whose equipped slot has this skill id. Entries already
    /// marked removeInEndOfLifeTime still match.
    /// </summary>
    public CPlayerSkill GetHavePlayerSkill(int skillIndex)
    {
        CPlayerSkill cSkill = null;
        for (int i = 0; i < listActiveSkill.Count; i++)
        {
            cSkill = listActiveSkill[i];
            if (cSkill == null)
            {
                continue;
            }

            if (cSkill.equipSkill.m_iSkillIndex == skillIndex)
            {
                return cSkill;
            }
        }
        return null;
    }

    public bool ActivePlayerSkill()
    {
        // An ended skill stays in the list (RemoveSkillLeaveMaxSkillSlot) for its missiles' hits, but holds the hero no more.
        return listActiveSkill.Exists(s => s != null && !s.removeInEndOfLifeTime);
    }

    /// <summary>
    /// Returns the first non-null entry, even one that has already ended (removeInEndOfLifeTime),
    /// unlike ActivePlayerSkill.
    /// </summary>
    public CPlayerSkill GetActivePlayerSkill()
    {
        CPlayerSkill cSkill = null;
        for (int i = 0; i < listActiveSkill.Count; i++)
        {
            cSkill = listActiveSkill[i];
            if (cSkill == null)
            {
                continue;
            }
            return cSkill;
        }
        return null;
    }

    /// <summary>
    /// Same search as the int overload, but it matches on the slot number of the equipped skill.
    /// </summary>
    public CPlayerSkill GetHavePlayerSkill(byte slotIndex)
    {
        CPlayerSkill cSkill = null;
        for (int i = 0; i < listActiveSkill.Count; i++)
        {
            cSkill = listActiveSkill[i];
            if (cSkill == null)
            {
                continue;
            }

            if (cSkill.equipSkill.m_bSlotIndex == slotIndex)
            {
                return cSkill;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the slot entry with this number, or null. Unlike the other slot searches, it reads
    /// each entry without a null check.
    /// </summary>
    public cEquipSkill GetEquipSkillInfo(byte slotIndex)
    {
        for (int i = 0; i < m_listEquipSkill.Count; i++)
        {
            if (m_listEquipSkill[i].m_bSlotIndex == slotIndex)
            {
                return m_listEquipSkill[i];
            }
        }
        return null;
    }

    /// <summary>
    /// A slot can be used only when IsPossibleUseSkill finds no live skill. It must also have a
    /// full gauge or, with the reuse option on, at least one banked use. A missing slot gives
    /// false.
    /// </summary>
    public bool IsPossibleActiveSkill(byte slotIndex)
    {
        if (IsPossibleUseSkill(slotIndex) == null)
        {
            for (byte i = 0; i < m_listEquipSkill.Count; i++)
            {
                cEquipSkill cES = m_listEquipSkill[i];
                if (cES != null && cES.m_bSlotIndex == slotIndex)
                {
                    // The second condition lets a banked use fire the skill again while the gauge
                    // is refilling from zero.
                    return cES.m_fGauge_Max <= cES.m_fGauge_Current
                        || (cES.m_bHitCountDecreaseActiveUseSkillHitCount > 0 && cES.m_bHitCountDecreaseActiveCount > 0);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A gauge-only check that ignores banked uses and live skills.
    /// </summary>
    public bool IsSkillGaugeActive(byte slotIndex)
    {
        for (byte i = 0; i < m_listEquipSkill.Count; i++)
        {
            cEquipSkill cES = m_listEquipSkill[i];
            if (cES != null && cES.m_bSlotIndex == slotIndex)
            {
                return cES.m_fGauge_Max <= cES.m_fGauge_Current;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first non-null entry in listActiveSkill; the slot number it is given is not used
    /// in the search.
    /// </summary>
    public CPlayerSkill IsPossibleUseSkill(byte slotIndex)
    {
        CPlayerSkill cSkill = null;
        for (int i = 0; i < listActiveSkill.Count; i++)
        {
            cSkill = listActiveSkill[i];
            if (cSkill == null)
            {
                continue;
            }
            return cSkill;
        }
        return null;
    }

    /// <summary>
    /// Keeps at most three entries. When there are more, the oldest (index 0) gets OnDestroy and is
    /// then removed. Only one entry goes per call.
    /// </summary>
    public void RemoveSkillLeaveMaxSkillSlot()
    {
        if (3 < listActiveSkill.Count)
        {
            listActiveSkill[0].OnDestroy();
            listActiveSkill.RemoveAt(0);
        }
    }

    /// <summary>
    /// Removes the given skill without calling its OnDestroy.
    /// </summary>
    public void RemoveSkill(CPlayerSkill cSkill)
    {
        listActiveSkill.Remove(cSkill);
    }

    public void AddSkill(CPlayerSkill cSkill)
    {
        listActiveSkill.Add(cSkill);
    }

    /// <summary>
    /// Counts kills per monster id: the first kill adds the entry with 1, and later kills add one
    /// to it.
    /// </summary>
    public void AddKillMonster(int monsterID)
    {
        if (!m_DTKillMonster.ContainsKey(monsterID))
        {
            m_DTKillMonster.Add(monsterID, 1);
        }
        else
        {
            m_DTKillMonster[monsterID]++;
        }
    }

    /// <summary>
    /// Adds point to the running total for key and creates the entry on first use.
    /// </summary>
    public void AddKillPoint(int key, int point)
    {
        if (!m_DTKillPoint.ContainsKey(key))
        {
            m_DTKillPoint.Add(key, point);
        }
        else
        {
            m_DTKillPoint[key] += point;
        }
    }

    /// <summary>
    /// A key of 0 returns the sum over all keys, so no single-key total can be read under 0.
    /// Example: key 1 holds 5 and key 2 holds 3, so GetKillPoint(0) returns 8. An unknown key gives
    /// 0.
    /// </summary>
    public int GetKillPoint(int key)
    {
        if (key == 0)
        {
            int total = 0;
            foreach (int k in m_DTKillPoint.Keys)
            {
                total += m_DTKillPoint[k];
            }
            return total;
        }

        if (m_DTKillPoint.ContainsKey(key))
        {
            return m_DTKillPoint[key];
        }
        return 0;
    }

    public void ClearKillPoint()
    {
        m_DTKillPoint.Clear();
    }

    /// <summary>
    /// Returns the live dictionary rather than a copy, so changes the caller makes show up here.
    /// </summary>
    public Dictionary<int, int> GetKillMonster()
    {
        return m_DTKillMonster;
    }

    public void ClearKillMonster()
    {
        m_DTKillMonster.Clear();
    }

    /// <summary>
    /// Returns the first passive whose invokeType matches and whose nArgument is at least value.
    /// </summary>
    public stSkillPassive SkillRunPassive(e_InvokeType eType, int value)
    {
        for (int i = 0; i < m_listSkillPassive.Count; i++)
        {
            if (m_listSkillPassive[i].invokeType == eType)
            {
                if (m_listSkillPassive[i].nArgument >= value)
                {
                    return m_listSkillPassive[i];
                }
            }
        }
        // Nothing matched: the caller gets a default struct, with every field at its zero value.
        return default(stSkillPassive);
    }

    /// <summary>
    /// Exp, Gold and KillMonsterCount are ints kept through the offset scheme of the private fields
    /// above.
    /// </summary>
    public int Exp
    {
        get
        {
            return m_iExp - CDefine.NOT_USE_CODE;
        }
        set
        {
            m_iExp = CDefine.NOT_USE_CODE + value;
        }
    }

    public int Gold
    {
        get
        {
            return m_iGold - CDefine.NOT_USE_CODE;
        }
        set
        {
            m_iGold = CDefine.NOT_USE_CODE + value;
        }
    }

    /// <summary>
    /// The float properties from here down use the same scheme with the float constant; SkillGauge
    /// and SkillGaugeMax are the pair ChargeSkillGage clamps.
    /// </summary>
    public float SkillGauge
    {
        get
        {
            return m_fSkillGauge - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkillGauge = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public int KillMonsterCount
    {
        get
        {
            return m_iKillMonsterCount - CDefine.NOT_USE_CODE;
        }
        set
        {
            m_iKillMonsterCount = CDefine.NOT_USE_CODE + value;
        }
    }

    public float RunDistance
    {
        get
        {
            return m_fRunDistance - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fRunDistance = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1Damage
    {
        get
        {
            return m_fSkill1Damage - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1Damage = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1DamageBonus
    {
        get
        {
            return m_fSkill1DamageBonus - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1DamageBonus = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1Heal
    {
        get
        {
            return m_fSkill1Heal - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1Heal = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1ArmorBonus
    {
        get
        {
            return m_fSkill1ArmorBonus - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1ArmorBonus = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1MovingSpeed
    {
        get
        {
            return m_fSkill1MovingSpeed - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1MovingSpeed = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1KnockbackRate
    {
        get
        {
            return m_fSkill1KnockbackRate - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1KnockbackRate = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1StatusBuffActive
    {
        get
        {
            return m_fSkill1StatusBuffActive - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1StatusBuffActive = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1CooldownRate
    {
        get
        {
            return m_fSkill1CooldownRate - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1CooldownRate = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1GaugeIncreaseRate
    {
        get
        {
            return m_fSkill1GaugeIncreaseRate - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1GaugeIncreaseRate = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1GaugeDecreaseRate
    {
        get
        {
            return m_fSkill1GaugeDecreaseRate - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1GaugeDecreaseRate = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1UltimateSkillDecreaseRate
    {
        get
        {
            return m_fSkill1UltimateSkillDecreaseRate - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1UltimateSkillDecreaseRate = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1NormalAttackDecreaseRate
    {
        get
        {
            return m_fSkill1NormalAttackDecreaseRate - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1NormalAttackDecreaseRate = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float SkillGaugeMax
    {
        get
        {
            return m_fSkillGaugeMax - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkillGaugeMax = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1MaxStackBonusRate
    {
        get
        {
            return m_fSkill1MaxStackBonusRate - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1MaxStackBonusRate = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1CriticalRate
    {
        get
        {
            return m_fSkill1CriticalRate - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1CriticalRate = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1CriticalDamageRate
    {
        get
        {
            return m_fSkill1CriticalDamageRate - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1CriticalDamageRate = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1ArmorPenetrationRatio
    {
        get
        {
            return m_fSkill1ArmorPenetrationRatio - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1ArmorPenetrationRatio = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1RecoveryBonus
    {
        get
        {
            return m_fSkill1RecoveryBonus - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1RecoveryBonus = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1GrowGaugePercent
    {
        get
        {
            return m_fSkill1GrowGaugePercent - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1GrowGaugePercent = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1DecreaseDamagePerDistance
    {
        get
        {
            return m_fSkill1DecreaseDamagePerDistance - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1DecreaseDamagePerDistance = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1ActiveSkillNotChangingRate
    {
        get
        {
            return m_fSkill1ActiveSkillNotChangingRate - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1ActiveSkillNotChangingRate = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1WalkMovingSpeed
    {
        get
        {
            return m_fSkill1WalkMovingSpeed - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1WalkMovingSpeed = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1RunMovingSpeed
    {
        get
        {
            return m_fSkill1RunMovingSpeed - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1RunMovingSpeed = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float Skill1HeroAttack
    {
        get
        {
            return m_fSkill1HeroAttack - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSkill1HeroAttack = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float HitTimer
    {
        get
        {
            return m_fHitTimer - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fHitTimer = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float HitPoint
    {
        get
        {
            return m_fHitPoint - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fHitPoint = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float MaxHP
    {
        get
        {
            return m_fMaxHP - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fMaxHP = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    /// <summary>
    /// Charged by ChargeSkillGage against m_fSubGaugeMax rather than a property.
    /// </summary>
    public float SubGauge
    {
        get
        {
            return m_fSubGauge - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fSubGauge = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float MaxMP
    {
        get
        {
            return m_fMaxMP - CDefine.NOT_USE_FLOAT_ZERO;
        }
        set
        {
            m_fMaxMP = CDefine.NOT_USE_FLOAT_ZERO + value;
        }
    }

    public float CriticalDamage;        // 크리티컬 데미지 (물약으로 오름)
    public float MonsterDef;            // 몬스터 공격 방어 (물약으로 오름)
    public float dxr;

    // 연속 공격 예약 (공격 모션 40% 이후 입력)
    public bool attack_2, attack_3, attack_4, attack5;
    public bool isNormalAttack;         // 일반 공격중
    public float mp;                    // 현재 마나
    public float elapsedAttackTime;     // 공격 후 경과 시간
    public float elapsedRollCount;      // 구르기 쿨 (rollMaxCount 이상이면 가능)
    public float rollMaxCount;
    public float dashApplyMaxDistance;  // 대쉬 가능 최대 거리
    public int dashMonsterUID;          // 대쉬 대상
    // 클리어 조건 (스킬 미사용, 무피격, 대쉬만)
    public bool m_bNoSkillFlag, m_bNoDamageFlag, m_bNoJumpDodgeFlag;

    // 유저 유닛 동작 (CAnimatorUser)
    public float m_fSpeed = 1f;                     // 기본 모션 속도
    public float m_fUserUnitRunningSpeed;           // 달리기 모션 속도 (0: 기본)
    public float m_fUserUnitRollSpeed = 1f;         // 구르기 모션 배율
    public bool m_bRollMoveX;
    public bool m_bStop;
    public byte m_iArrowCount;                      // 남은 화살
    public float m_fShootingRange;                  // 자동 조준 거리
    public int m_iAttackCount;
    public bool m_bMagicBarrierAbsorbed;
    public List<int> m_listHitUnitNum = new List<int>();   // 이번 공격에 맞은 유닛
    public float m_fHitInvincibilityEndTime;
    public float m_fDamageInvincibilityEndTime;
    public float m_fRecoverHP;                      // 10초마다 회복
    public bool bAuto, bAutoPair;                   // 자동 전투
    public float nLastSaveHp;                       // 레벨업 직전 HP
    public float nLevelUpChecker;                   // 레벨업 연출 끝 시간
}
