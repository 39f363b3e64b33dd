/*
 * Keeps one character's lasting progress and builds the combat stats of its CPlayerInfo, which
 * both GetMainPlayer and GetPlayer return. Experience, gold, level and base stat values sit in
 * private fields with a CDefine gap constant added, and the matching properties subtract it again.
 * InitCharacter loads the current level's base stats from the character table. ResetStatsPoint
 * calls InitCharacter, copies those stats onto the player, zeroes the bonus fields, then adds item
 * upgrades and relics from cleared maps. During a run, AddHunterInfo and AddHunterGold add exp and
 * gold to the player; ResultLevelUp moves the run exp into the stored exp and rebuilds stats when
 * the level rises.
 */
using UnityEngine;
using System.Collections.Generic;


public class CCharacter
{
    public bool SystemChatFlag;
    public int characterClass;
    public bool isLoaded;
    public byte skillPoint;
    public int LoginUniqueID;
    public ushort statue;
    public byte slotIndex;
    public bool levelup;
    public bool isUpdated;
    public byte btClassId;          // skin in use
    public bool bCore;              // the character in play
    public bool bOnAlarmMissionMark; // new mission mark to show

    /// <summary>
    /// Raw store behind the exp property. It holds the offset form, so read and write it only
    /// through exp; a zero here does not mean zero exp.
    /// </summary>
    int m_exp = CDefine.EXP_GAP_VALUE;

	/// <summary>
	/// Backing store for perExp, offset the same way as m_exp.
	/// </summary>
	int needExp = CDefine.EXP_GAP_VALUE;
	/// <summary>
	/// Backing store for the addGold property, not the player's gold total, which lives on
	/// myPlayer.Gold.
	/// </summary>
	int gold = CDefine.EXP_GAP_VALUE;

	/// <summary>
	/// Each byte field below backs a byte property and holds its value plus CDefine.DEFAULT_VALUE,
	/// kept in byte range by a cast.
	/// </summary>
	byte m_plusLevel = CDefine.DEFAULT_VALUE;
	byte openLevel = CDefine.DEFAULT_VALUE;
	byte rankLevel = CDefine.DEFAULT_VALUE;
	byte totalSkillPoint = CDefine.DEFAULT_VALUE;
	byte m_usedSkillPoint = CDefine.DEFAULT_VALUE;

	/// <summary>
	/// Each float field below backs a float property of the same stem and holds its value plus
	/// CDefine.FLOAT_GAP_VALUE.
	/// </summary>
	float m_attackPoint = CDefine.FLOAT_GAP_VALUE;
	float m_magicPoint = CDefine.FLOAT_GAP_VALUE;
	float m_defenseRate = CDefine.FLOAT_GAP_VALUE;
	float m_magicDefenseRate = CDefine.FLOAT_GAP_VALUE;
	float m_mobilityRate = CDefine.FLOAT_GAP_VALUE;
	float m_skillDamage = CDefine.FLOAT_GAP_VALUE;
	float m_otherDamage = CDefine.FLOAT_GAP_VALUE;
	float m_effectRate = CDefine.FLOAT_GAP_VALUE;
	float m_updatedHp = CDefine.FLOAT_GAP_VALUE;
	float m_updatedSp = CDefine.FLOAT_GAP_VALUE;
	float m_escapeCount = CDefine.FLOAT_GAP_VALUE;
	float m_buffTime = CDefine.FLOAT_GAP_VALUE;

	public string name = "이름없음";
	public short maxInvenSize = 30;
	/// <summary>
	/// Eighteen option counters, six per active skill for the first three entries of the class's
	/// SkillActives, indexed as skill position times six plus option position (see GetOptionNo).
	/// </summary>
	public byte[] SkillOpts = new byte[18];

    public List<int> SkillUpgradeList = new List<int>();
    public List<stSkillPassive> skillPassives = new List<stSkillPassive>();

    public byte ChanelSize = 3;
    public List<stItemUpgrade> ItemUpgradeList = new List<stItemUpgrade>();

    /// <summary>
    /// Maps a monster card index to how many times it was killed this run; filled by AddHunterInfo
    /// and cleared by ResetExperience.
    /// </summary>
    Dictionary<int, int> MonsterKillRecord = new Dictionary<int, int>();
    public Dictionary<int, byte> SkillLevel { get { return m_SkillLevel; } set { m_SkillLevel = value; } }
    Dictionary<int, byte> m_SkillLevel = new Dictionary<int, byte>();
    public CPlayerInfo myPlayer = new CPlayerInfo();
    public CInput.e_JoypadType joypadLanding = CInput.e_JoypadType.F;
    public void OnDestroy()
    {
    }

	/// <summary>
	/// Spends one skill point on option slot op; an index of 18 or more is ignored and costs no
	/// point.
	/// </summary>
	public void AddSkillOption(byte op){
		if (op < SkillOpts.Length) {
			usedSkillPoint++;
			SkillOpts [op]++;
				}
		}


	/// <summary>
	/// Refunds every point by zeroing the used count and all eighteen option counters.
	/// </summary>
	public void ResetSkill(){
		usedSkillPoint = 0;
		for (byte i =0; i < SkillOpts.Length; i++) {
			SkillOpts [i] = 0;
				}
		}

	/// <summary>
	/// Replaces SkillLevel with a fresh dictionary holding level 0 for each active skill of this
	/// character class. Dictionary.Add throws if the table lists the same skill twice.
	/// </summary>
	public void SetDefaultSkillLevel(){
		CCharacterControl lpCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo store = lpCharacterControl.GetCharacterInfo(characterClass);
		SkillLevel = new Dictionary<int, byte> ();
		for (byte i = 0; i < store.SkillActives.Count; i++) {
			SkillLevel.Add (store.SkillActives [i], 0);
				}
		}
	/// <summary>
	/// Unknown skill classes read as level 0, just like a known skill that has not been raised.
	/// </summary>
	public byte GetSkillLevel(int skillClass){
		if (SkillLevel.ContainsKey (skillClass)) {
						return SkillLevel [skillClass];		
				}
		return 0;
		}
	/// <summary>
	/// Overwrites an existing entry or adds a new one, so it never throws on a repeated skill.
	/// </summary>
	public void SetSkillLevel(int skill, byte lev){
		if (SkillLevel.ContainsKey (skill)) {
			SkillLevel[skill] = lev;
				}else{
			SkillLevel.Add(skill, lev);
				}
		}

    public bool ResetStatsPoint()
    {
        // Reloads the base stats for the current level first, so every bonus below starts from
        // table values and repeated calls do not stack.
        InitCharacter();
        // reset player visual
        var world = GetMainPlayer();        
        world.buffDamage = 1;
		// InitCharacter stores the table's MaxHP in attackPoint and BasicAttack in magicPoint, so
		// these two assignments carry HP and attack across.
		world.MaxHP = attackPoint;
		world.AttackPoint = magicPoint;
		world.fDefence = defenseRate;
		world.magicDefenseRate = magicDefenseRate;
		// InitCharacter keeps the table's attack speed in magicDefenseRate; the hero's motions play at it.
		world.fAps = magicDefenseRate;
		world.mobilityRate = mobilityRate;
		world.skillDamage = skillDamage;
		world.otherDamage = otherDamage;
		world.effectRate = effectRate;
		world.escapeCount = escapeCount;
		world.buffTime = buffTime;
		world.skillPoint = skillPoint;

        // All bonus fields are zeroed here and then rebuilt below from item upgrades and relics,
        // which keeps the totals from growing each time this runs.
        world.criticalDmg = 0;
        world.hpPotionLevel = 0;
        world.skillDmgReduce = 0;
        world.skillDmgUp = 0;
        world.criticalUp = 0;
        world.hpBurning = 0;
        world.meleeDamageReduce = 0;
        world.rangeDamageReduce = 0;
        world.damageReduce = 0;
        world.bloodHp = 0;
        world.spDecrease = 0;

        world.escapeSubtract = 0;
        world.buffTimeUp = 0;
        world.avoidCoolDown = 0;
        world.hpPotionIncrease = 0;
        world.spMaxUp = 0;
        world.spRegen = 0;
        world.attackPointUp = 0;
        world.magicPointUp = 0;
        world.defenseRateUp = 0;
        world.hpMaxUp = 0;
        world.attackUp = 0;
        world.defenseUp = 0;
        world.damageReflect = 0;

        world.IsSpUpgrade = false;
        world.Score = false;
        world.scoreUpgrade = 0;
        world.goldIncUpgrade = 0;

        // float.MaxValue is left as is, so a player whose timer holds that value keeps it; any
        // other value restarts at 0.
        if (world.combDamageTime != float.MaxValue)
        {
            world.combDamageTime = 0;//dagger
        }
        if (world.healingTime != float.MaxValue)
        {//wand too
            world.healingTime = 0;
        }
        world.cloakskillUpgrade = 0;//berserker
        world.cloak = false;
        world.berserker = false;
        world.ars = false;
        world.avoid = false;

        // ITEM UPGRADE
        CShopControl store = (CShopControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SHOP_CONTROL);
        // The last two digits of the item index choose which pair of stats grows, each by upgrade
        // level times the shop entry's effect. Example: item 305 at upgrade level 3 with effect1 2
        // adds 6 to skillDmgUp; digits outside 1 to 5 add nothing.
        if (ItemUpgradeList.Count > 0)
        {
            foreach (var item in ItemUpgradeList)
            {
                stShopPrice rStore = store.GetShopGacha(item.itemIndex);
                int mod = item.itemIndex % 100;
                switch (mod)
                {
                    case 1:
						world.magicPointUp += item.upgradeLevel * rStore.effect1;
						world.mobilityRate += item.upgradeLevel * rStore.effect2;
                        break;
                    case 2:
						world.defenseRateUp += item.upgradeLevel * rStore.effect1;
						world.attackPointUp += item.upgradeLevel * rStore.effect2;
                        break;
                    case 3:
						world.defenseRateUp += item.upgradeLevel * rStore.effect1;
						world.magicDefenseRate += item.upgradeLevel * rStore.effect2;
						// Shrinks buffTime by the fraction upgradeLevel times effect2 of its
						// current value.
						world.buffTime -= world.buffTime * (item.upgradeLevel * rStore.effect2);
                        break;
                    case 4:
						world.defenseRateUp += item.upgradeLevel * rStore.effect1;
						world.skillDamage += item.upgradeLevel * rStore.effect2;
                        break;
                    case 5:
						world.skillDmgUp += item.upgradeLevel * rStore.effect1;
						world.criticalUp += item.upgradeLevel * rStore.effect2;
                        break;
                }
            }
        }

        // RELIC
        CItemControl item_ctrl = (CItemControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_ITEM_CONTROL);
        CMapControl map_ctrl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);
        // Each cleared map whose id is in the relic table grants the relic stored under that map's
        // clear result. A map with no relic entry, or a result with no matching relic, adds
        // nothing.
        foreach (int i in map_ctrl.MapClearInfo.Keys)
        {
            if (item_ctrl.getRelicTable.ContainsKey(i))
            {
                if (item_ctrl.getRelicTable[i].ContainsKey((byte)map_ctrl.MapClearInfo[i].result))
                {
                    stRelic relic = item_ctrl.getRelicTable[i][(byte)map_ctrl.MapClearInfo[i].result];
                    switch (relic.Type)
                    {
                        case CItem.e_RelicType.RangeDamageReduce:
                            world.rangeDamageReduce += relic.Value1;
                            break;
                        case CItem.e_RelicType.AvoidCoolDown:
                            world.avoidCoolDown += relic.Value1;
                            break;
                        case CItem.e_RelicType.BloodHp:
                            world.bloodHp += relic.Value1;
                            break;
                        case CItem.e_RelicType.HpMaxUp:
                            world.hpMaxUp += relic.Value1;
                            break;
                        case CItem.e_RelicType.MeleeDamageReduce:
                            world.meleeDamageReduce += relic.Value1;
                            break;
                        case CItem.e_RelicType.CriticalUp:
                            world.criticalUp += relic.Value1;
                            break;
						case CItem.e_RelicType.SkillDamageUp:
							world.skillDmgUp += relic.Value1;
							break;
						case CItem.e_RelicType.CriticalDamageUp:
							world.criticalDmg += relic.Value1;
							break;
						case CItem.e_RelicType.DamageReflect:
							// DamageReflect is the one relic value scaled by 100 before it is
							// added.
							world.damageReflect += relic.Value1 * 100;
							break;
						case CItem.e_RelicType.AttackUp:
							world.attackUp += relic.Value1;
							break;
						default:
                            break;
                    }
                }
            }
        }
        
        // Flat bonuses are added before the percentage bonuses, so the percentages also scale the
        // flat part. Example: MaxHP 100, attackPointUp 20, hpMaxUp 0.1 gives 120, then 120 + 12 =
        // 132.
        world.MaxHP += world.attackPointUp;
        world.AttackPoint += world.magicPointUp;
        world.fDefence += world.defenseRateUp;
        world.MaxHP += world.MaxHP * world.hpMaxUp;
        world.AttackPoint += world.AttackPoint * world.attackUp;
        world.fDefence += world.fDefence * world.defenseUp;
        // Current HP is refilled to the new maximum.
        world.fHp = world.MaxHP;
        // The roll's cool time (dodge cool time), ready at the start; a dash reaches
        // a monster within the search range.
        world.rollMaxCount = world.effectRate;
        // The elapsed count starts at the maximum, so the first roll is ready at once.
        world.elapsedRollCount = world.rollMaxCount;
        world.dashApplyMaxDistance = world.escapeCount;
        // Assigns the list reference, so the player and this character share one passive list and
        // later AddSkillPassive calls show up on the player too.
        world.m_listSkillPassive = skillPassives;
        // Marks the stats as rebuilt; the method always returns true.
        isUpdated = true;
        return true;
    }

    public void Init()
    {        
    }

    public CPlayerInfo GetMainPlayer()
    {
        return myPlayer;
    }
    public CPlayerInfo GetPlayer(int id)
    {
        return myPlayer;
    }

    
    /// <summary>
    /// Sets the inventory capacity outright, with no bounds check.
    /// </summary>
    public void SetMaxInvenSize(short maxInvenSize)
    {
        this.maxInvenSize = maxInvenSize;        
    }

    /// <summary>
    /// Adds to the capacity; the short cast wraps if the sum passes short.MaxValue.
    /// </summary>
    public void AddMaxInvenSize(short addInvenSize)
    {
        maxInvenSize = (short)(maxInvenSize + addInvenSize);
    }
	

    /// <summary>
    /// Converts the given exp to a level through the unit control; the byte cast keeps only the low
    /// eight bits of the result.
    /// </summary>
    public byte GetLevel(int exp)
    {
        CUnitControl uctrl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        return (byte)uctrl.ExpToLevel(exp);
    }

    /// <summary>
    /// Same conversion, applied to this character's stored exp.
    /// </summary>
    public byte GetLevel()
    {
        CUnitControl uctrl = (CUnitControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_UNIT_CONTROL);
        return (byte)uctrl.ExpToLevel(exp);
    }

    /// <summary>
    /// Level and rank are set first, because the stat row below is chosen by level.
    /// </summary>
    public void InitCharacter() {
        level = GetLevel ();
        SetHunterRank();

        CCharacterControl lpCharacterControl = (CCharacterControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_CHARACTER_CONTROL);
		stCharacterInfo store = lpCharacterControl.GetCharacterInfo (characterClass);

		name = store.Name;
		nHealCount = store.Charge;
		// If the table has no row for this level, every stat keeps its earlier value and only
		// name, heal count, level and rank change.
		if (store.mObjStatus.ContainsKey(level)) {
						stStatus rStore = store.mObjStatus [level];
						attackPoint = rStore.MaxHP;
						magicPoint = rStore.BasicAttack;
						defenseRate = rStore.BasicDefense;
						// The table's attack speed is stored in magicDefenseRate, dodge cool time
						// in effectRate and find range in escapeCount; ResetStatsPoint reads them
						// back from those names.
						magicDefenseRate = rStore.Attackspeed;
						mobilityRate = rStore.Movespeed;
						skillDamage = rStore.Criticalrate;
						otherDamage = rStore.dodge_dist;
						effectRate = rStore.dodge_cool;
						escapeCount = rStore.Findrange;
						buffTime = store.buffTime;
						skillPoint = store.skillPoint;
				}
	}


    /// <summary>
    /// Finds the SkillOpts slot of option op on skill skillClass. Example: the second active skill
    /// (i = 1) and its third option (j = 2) give 1 * 6 + 2 = 8. A miss returns 0, the same as the
    /// first slot.
    /// </summary>
    public byte GetOptionNo(int skillClass, int op)
    {
        CSkillControl sctrl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        CCharacterControl cctrl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);        
        stCharacterInfo store = cctrl.GetCharacterInfo(characterClass);
        for (byte i = 0; i < store.SkillActives.Count; i++)
        {
            if (store.SkillActives[i] == skillClass)
            {
                stSkillInfo sinfo = sctrl.GetSkillInfo(skillClass);
                for (byte j = 0; j < sinfo.arrayLevelInfo.Count; j++)
                {
                    if(sinfo.arrayLevelInfo[j] == op)
                    {
                        return (byte)(i * 6 + j);
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Same search as GetOptionNo, but returns the points spent in that slot; a miss returns 0.
    /// </summary>
    public byte GetOptionLevel(int skillClass, int op)
    {
        CSkillControl sctrl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        CCharacterControl cctrl = (CCharacterControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_CHARACTER_CONTROL);
        stCharacterInfo store = cctrl.GetCharacterInfo(characterClass);
        for (byte i = 0; i < store.SkillActives.Count; i++)
        {
            if (store.SkillActives[i] == skillClass)
            {
                stSkillInfo sinfo = sctrl.GetSkillInfo(skillClass);
                for (byte j = 0; j < sinfo.arrayLevelInfo.Count; j++)
                {
                    if (sinfo.arrayLevelInfo[j] == op)
                    {
                        return SkillOpts[(byte)(i * 6 + j)];
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the cool time cut, as a fraction, from the first cool-time option found on the
    /// skill. Example: Value 10, nAddArgument1 2, level 3 gives (10 + 2 * 2) * 0.01 = 0.14.
    /// </summary>
    public float SkillCoolTimeReduce(int skillClass)
    {
        CSkillControl sctrl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
        stSkillInfo sinfo = sctrl.GetSkillInfo(skillClass);
        for (byte i = 0; i < sinfo.arrayLevelInfo.Count; i++)
        {
            var level = GetOptionLevel(skillClass, sinfo.arrayLevelInfo[i]);
            stSkillOption opt = sctrl.GetSkillOption(sinfo.arrayLevelInfo[i]);
            switch (opt.Type)
            {
                case stSkillOption.e_Type.flareLoad_coolTime:
                case stSkillOption.e_Type.silverArrow_coolTime:
                case stSkillOption.e_Type.holyCross_coolTime:
                case stSkillOption.e_Type.godsRevenge_coolTime:
                case stSkillOption.e_Type.godsFury_coolTime:
                case stSkillOption.e_Type.godsJudge_coolTime:
                    // A cool-time option with no points returns 0 at once, so later options of the
                    // skill are not checked.
                    if (level == 0) return 0;
                    return (opt.Value + opt.nAddArgument1 * (level - 1)) * 0.01f;                
                default:
                    break;
            }
        }
        return 0;
    }

    /// <summary>
    /// Rolls gold around the level. Example: level 5 gives min 5 - 2 = 3 and max 5 + 2 + 1 = 8 for
    /// the random draw. Levels 0 and 1 add nothing.
    /// </summary>
    public void AddSkillGold(byte level)
    {
        if (level < 2)
            return;
        var world = GetMainPlayer();        
        var min = level - UnityEngine.Mathf.FloorToInt(level / 2);
        var max = level + UnityEngine.Mathf.FloorToInt(level / 2) + 1;        
        addGold = CDefine.rndValue.Next(min, max);
        // perGold keeps the total from before the addition, so the gain can be shown as the
        // difference.
        world.perGold = world.Gold;
        world.Gold += addGold; 
    }

     
    /**
     * Functions for add, remove, reset param
     */
    public bool AddHunterInfo(stCardInfo cardInfo, bool relic_gold = false, bool has_ribbon = false)
    {
        // Adds the monster's exp to the run, doubled when has_ribbon is set, and counts the kill,
        // whether or not gold drops.
        var world = GetMainPlayer();
        if(has_ribbon)
            world.Exp += cardInfo.mon_exp * 2;
        else
            world.Exp += cardInfo.mon_exp;

        if (MonsterKillRecord.ContainsKey(cardInfo.Card_index))
        {
            MonsterKillRecord[cardInfo.Card_index]++;
        }
        else
        {
            MonsterKillRecord.Add(cardInfo.Card_index, 1);
        }
        bool dropped = false;
        // rand is drawn in 0 to 99 and gold drops when goldProb_rate is at least rand. Example: a
        // rate of 30 drops on 31 of the 100 values. A rate of 0 never drops, because of the check
        // below.
        int rand = CDefine.rndValue.Next(0, 100);
        // This local shadows the gold field; only the player's Gold is changed here.
        int gold = 0;
        
        if (cardInfo.goldProb_rate >= rand)
        {
            if (cardInfo.goldProb_rate > 0)
            {
                gold = CDefine.rndValue.Next((int)cardInfo.goldProb_min, (int)cardInfo.goldProb_max);
                if (relic_gold)
                    gold *= 2;
                world.perGold = world.Gold;
                world.Gold += gold;
                dropped = true;
            }
        }
        return dropped;
    }

    /// <summary>
    /// Moves the run's exp into the stored exp, caps it at the exp for level 100, and rebuilds
    /// stats if the level rose. Returns whether it did.
    /// </summary>
    public bool ResultLevelUp()
    {        
        levelup = false;
		byte currentLevel = GetLevel();
        var world = GetMainPlayer();
        exp += world.Exp;
        CUnitControl lpUnitControl = (CUnitControl)CSingleton<CClient>.Instance.Control (CControl.EControlID.CI_UNIT_CONTROL);
		var max = lpUnitControl.LevelToExp(100);
		// At the cap, the excess is taken back off the run total so the run shows only the exp
		// that counted. Example: max 1000, stored 950, run 100 gives 1050, run becomes 50 and
		// stored becomes 1000.
		if (max <= exp) {

			world.Exp -= (exp - max);
			if (world.Exp < 0)
				world.Exp = 0;

			exp = max;
		}
		byte nextLevel = GetLevel();

		if (currentLevel < nextLevel) {

			// ResetStatsPoint re-runs InitCharacter, so the new level's base stats and full HP
			// apply before plusLevel is recorded.
			ResetStatsPoint();
			
			plusLevel = (byte)(nextLevel - currentLevel);
			levelup = true;

		}
        return levelup;
    }

    /// <summary>
    /// Clears the run totals and kill counts; the stored exp, level and upgrades stay.
    /// </summary>
    public void ResetExperience()
    {
        var world = GetMainPlayer();
        world.Exp = 0;
        world.perGold = 0;
        world.Gold = 0;
        plusLevel = 0;
        MonsterKillRecord.Clear();
    }

    public int GetHunterExp() { return myPlayer.Exp; }

    /// <summary>
    /// The gold hat doubles the amount before it is added; perGold records the previous total.
    /// </summary>
    public void AddHunterGold(int gold, bool has_gold_hat = false)
    {
        var world = GetMainPlayer();
        if(has_gold_hat)
        {
            gold *= 2;
        }
        world.perGold = world.Gold;
        world.Gold += gold;
    }

    public int GetPrevHunterGold() { var world = GetMainPlayer(); return world.perGold; }

    public int GetHunterGold() { var world = GetMainPlayer(); return world.Gold; }

    /// <summary>
    /// plus = level up times
    /// </summary>
    /// <returns></returns>
    public byte GetPlusLevel()
    {
        return plusLevel;
    }

    /// <summary>
    /// Returns the live dictionary, so changes made by the caller reach this character's record.
    /// </summary>
    public Dictionary<int, int> GetHuntMonster()
    {
        return MonsterKillRecord;
    }

    /// <summary>
    /// Puts in an entry for itemIndex with the given level, removing the matching entry first. If
    /// the list holds several entries for that index, only the last one found is removed.
    /// </summary>
    public void SetUpgradeItem(int itemIndex, byte upgradeLevel)
    {
        bool found = false;
        int may_existed = 0;
        if (ItemUpgradeList.Count > 0)
        {
            for (int i = 0; i < ItemUpgradeList.Count; i++)
            {
                if (ItemUpgradeList[i].itemIndex == itemIndex)
                {
                    found = true;
                    may_existed = i;
                }
            }
            if (found)
                ItemUpgradeList.RemoveAt(may_existed);
        }

        stItemUpgrade item = new stItemUpgrade();
        item.itemIndex = itemIndex;
        item.upgradeLevel = upgradeLevel;
        ItemUpgradeList.Add(item);
    }

    /// <summary>
    /// Raises the item's upgrade level by one, starting from 0 if no entry exists, and rebuilds
    /// stats when reset is set. The byte sum wraps from 255 to 0.
    /// </summary>
    public void SetUpgradeItem(int itemIndex, bool reset)
    {        
        bool found = false;
        int may_existed = 0;
        byte upgradeLevel = 0;
        if (ItemUpgradeList.Count > 0)
        {
            for (int i = 0; i < ItemUpgradeList.Count; i++)
            {
                if (ItemUpgradeList[i].itemIndex == itemIndex)
                {
                    found = true;
                    may_existed = i;
                    upgradeLevel = ItemUpgradeList[i].upgradeLevel;
                }
            }
            if (found)
                ItemUpgradeList.RemoveAt(may_existed);
        }

        upgradeLevel += 1;

        stItemUpgrade item = new stItemUpgrade();
        item.itemIndex = itemIndex;
        item.upgradeLevel = upgradeLevel;
        ItemUpgradeList.Add(item);

        if(reset)
            ResetStatsPoint();
    }

    /// <summary>
    /// Returns the level of the first matching entry, or 0 if the item has no entry.
    /// </summary>
    public byte GetUpgradeLevel(int itemIndex)
    {
        byte ret = 0;
        for (int i = 0; i < ItemUpgradeList.Count; i++)
        {
            if (ItemUpgradeList[i].itemIndex == itemIndex)
            {
                ret = ItemUpgradeList[i].upgradeLevel;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Records the player's current maximum HP in updatedHp and current HP in updatedSp.
    /// </summary>
    public void SetHpLog()
    {
        var world = GetMainPlayer();        
        updatedHp = world.MaxHP;
        updatedSp = world.fHp;        
    }

    /// <summary>
    /// The rank is the number of cleared maps, cut to a byte.
    /// </summary>
    public void SetHunterRank()
    {
        CMapControl mapCtrl = (CMapControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_START_INIT);        
        rank = (byte)mapCtrl.GetCountClearMap();
    }

    /// <summary>
    /// Keeps only the highest value ever passed in; a lower value is ignored.
    /// </summary>
    public void SetStatue(ushort statue)
    {
        if(this.statue < statue)
        {
            this.statue = statue;
        }
    }

    /// <summary>
    /// Adds the passive from the skill table only if no entry with the same skill_index is present.
    /// Returns true only when something was added.
    /// </summary>
    public bool AddSkillPassive(int skill_class)
    {
        bool found = false;
        bool added = false;
        for(int i = 0; i < skillPassives.Count; ++i)
        {
            if(skillPassives[i].skill_index == skill_class)
            {
                found = true;
                break;
            }
        }
        if(!found)
        {
            CSkillControl skillCtrl = (CSkillControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_SKILL_CONTROL);
            stSkillPassive ret = skillCtrl.GetSkillPassive(skill_class);
            skillPassives.Add(ret);
            added = true;
        }
        return added;
    }

    public enum E_EDIT_TYPE
    {
        EDIT_TYPE_ADD = 0,
        EDIT_TYPE_EDIT = 1,
        EDIT_TYPE_REMOVE = 2,
    }

	/// <summary>
	/// Every property below follows one pattern: the getter subtracts the CDefine gap constant from
	/// its backing field and the setter adds it back, so callers always see plain values.
	/// </summary>
	public int exp { 
		get {
			return m_exp - CDefine.EXP_GAP_VALUE;
		} 
		set {
			m_exp = (int)CDefine.EXP_GAP_VALUE + value;
		}
	}

	public int perExp { 
		get {
			return needExp - CDefine.EXP_GAP_VALUE;
		} 
		set {
			needExp = (int)CDefine.EXP_GAP_VALUE + value;
		}
	}

	public int addGold { 
		get {
			return gold - CDefine.EXP_GAP_VALUE;
		} 
		set {
			gold = (int)CDefine.EXP_GAP_VALUE + value;
		}
	}

	/// <summary>
	/// The byte properties wrap modulo 256 through their casts, so a value above 255 cannot be
	/// stored.
	/// </summary>
	public byte plusLevel { 
		get {
			return (byte)(m_plusLevel - CDefine.DEFAULT_VALUE);
		} 
		set {
			m_plusLevel = (byte)((int)CDefine.DEFAULT_VALUE + value);
		}
	}

	public byte level { 
		get {
			return (byte)(openLevel - CDefine.DEFAULT_VALUE);
		} 
		set {
			openLevel = (byte)((int)CDefine.DEFAULT_VALUE + value);
		}
	}

	public byte rank { 
		get {
			return (byte)(rankLevel - CDefine.DEFAULT_VALUE);
		} 
		set {
			rankLevel = (byte)((int)CDefine.DEFAULT_VALUE + value);
		}
	}

	public byte TotalSkillPoint { 
		get {
			return (byte)(totalSkillPoint - CDefine.DEFAULT_VALUE);
		} 
		set {
			totalSkillPoint = (byte)((int)CDefine.DEFAULT_VALUE + value);
		}
	}

	public byte usedSkillPoint { 
		get {
			return (byte)(m_usedSkillPoint - CDefine.DEFAULT_VALUE);
		} 
		set {
			m_usedSkillPoint = (byte)((int)CDefine.DEFAULT_VALUE + value);
		}
	}

	/// <summary>
	/// Both points are bytes and the result is cast back to one, so using more than the total
	/// wraps. Example: total 3, used 5 gives 254.
	/// </summary>
	public byte GetRestSkillPoint(){
		return (byte)(TotalSkillPoint - usedSkillPoint);
		}

	/// <summary>
	/// InitCharacter fills this property with the table's MaxHP, and ResetStatsPoint copies it to
	/// the player's MaxHP.
	/// </summary>
	public float attackPoint { 
		get {
			return m_attackPoint - CDefine.FLOAT_GAP_VALUE;
		} 
		set {
			m_attackPoint = (float)((float)CDefine.FLOAT_GAP_VALUE + value);
		}
	}
	/// <summary>
	/// Holds the table's BasicAttack; ResetStatsPoint copies it to the player's AttackPoint.
	/// </summary>
	public float magicPoint { 
		get {
			return m_magicPoint - CDefine.FLOAT_GAP_VALUE;
		} 
		set {
			m_magicPoint = (float)((float)CDefine.FLOAT_GAP_VALUE + value);
		}
	}
	public float defenseRate { 
		get {
			return m_defenseRate - CDefine.FLOAT_GAP_VALUE;
		} 
		set {
			m_defenseRate = (float)((float)CDefine.FLOAT_GAP_VALUE + value);
		}
	}
	public float magicDefenseRate { 
		get {
			return m_magicDefenseRate - CDefine.FLOAT_GAP_VALUE;
		} 
		set {
			m_magicDefenseRate = (float)((float)CDefine.FLOAT_GAP_VALUE + value);
		}
	}
	public float mobilityRate { 
		get {
			return m_mobilityRate - CDefine.FLOAT_GAP_VALUE;
		} 
		set {
			m_mobilityRate = (float)((float)CDefine.FLOAT_GAP_VALUE + value);
		}
	}
	public float skillDamage { 
		get {
			return m_skillDamage - CDefine.FLOAT_GAP_VALUE;
		} 
		set {
			m_skillDamage = (float)((float)CDefine.FLOAT_GAP_VALUE + value);
		}
	}
	public float otherDamage { 
		get {
			return m_otherDamage - CDefine.FLOAT_GAP_VALUE;
		} 
		set {
			m_otherDamage = (float)((float)CDefine.FLOAT_GAP_VALUE + value);
		}
	}
	public float effectRate { 
		get {
			return m_effectRate - CDefine.FLOAT_GAP_VALUE;
		} 
		set {
			m_effectRate = (float)((float)CDefine.FLOAT_GAP_VALUE + value);
		}
	}

	/// <summary>
	/// Set by SetHpLog from the player's maximum HP.
	/// </summary>
	public float updatedHp { 
		get {
			return m_updatedHp - CDefine.FLOAT_GAP_VALUE;
		} 
		set {
			m_updatedHp = (float)((float)CDefine.FLOAT_GAP_VALUE + value);
		}
	}

	/// <summary>
	/// Set by SetHpLog from the player's current HP, fHp.
	/// </summary>
	public float updatedSp { 
		get {
			return m_updatedSp - CDefine.FLOAT_GAP_VALUE;
		} 
		set {
			m_updatedSp = (float)((float)CDefine.FLOAT_GAP_VALUE + value);
		}
	}

	/// <summary>
	/// Holds the table's find range, which becomes the player's dash distance.
	/// </summary>
	public float escapeCount { 
		get {
			return m_escapeCount - CDefine.FLOAT_GAP_VALUE;
		} 
		set {
			m_escapeCount = (float)((float)CDefine.FLOAT_GAP_VALUE + value);
		}
	}

	public float buffTime { 
		get {
			return m_buffTime - CDefine.FLOAT_GAP_VALUE;
		} 
		set {
			m_buffTime = (float)((float)CDefine.FLOAT_GAP_VALUE + value);
		}
	}

	/// <summary>
	/// One upgraded item: its index, with the last two digits choosing the stat pair in
	/// ResetStatsPoint, and its upgrade level, stored offset by DEFAULT_VALUE like the byte fields
	/// above.
	/// </summary>
	public class stItemUpgrade
	{
        public int itemIndex;
        byte m_upgradeLevel = CDefine.DEFAULT_VALUE;
        public byte upgradeLevel
        {
            get
            {
                return (byte)(m_upgradeLevel - CDefine.DEFAULT_VALUE);
            }
            set
            {
                m_upgradeLevel = (byte)((int)CDefine.DEFAULT_VALUE + value);
            }
        }
        
	}

    public bool m_checkStage;           // a boss stage of this character was cleared

    public int nHealCount;              // 전투에 가져가는 물약 수
}
