using System;
using System.Collections.Generic;


/// <summary>
/// Value type: copying a card copies its fields, but materialInfo is a reference, so copies share
/// one dictionary. A default card is a normal monster that bypasses obstacles.
/// </summary>
public struct stCardInfo{
    public enum e_Type {
        monster,  //敵の兵隊
        mercenary, //仲間（傭兵）
        Object, //置物
    }

    public enum e_ObType
    {
        none,
        monster,
        player,
        Object,
        all,
    }
    public enum e_AttackAI
    {
        normal,
        move,
        range,
    }
    public enum e_AttackType 
    {
        none,
        melee,
        range,
        mage,
    }
    public enum e_Grade {
        normal,
        boss,
    };
    /// <summary>
    /// Values are implicit, so inserting a member shifts the numbers of those after it.
    /// </summary>
    public enum e_Obstacle {
        /// <summary>
        /// 迂回
        /// </summary>
        byPass,
        /// <summary>
        /// 攻撃
        /// </summary>
        attack,
        /// <summary>
        /// ジャンプ
        /// </summary>
        jump,
        pass,
    };
    public enum e_GetType {
        none,
        price,
        gold,
        priceNgold,
    };
    public enum e_QTE
    {
        /// <summary>
        /// Numbers are explicit here. Keep none at 0 so a default card has no event, and do not
        /// reuse 1001.
        /// </summary>
        none =0,
        upCastleAttackPlayer = 1001,
    }
    public int id;
    public int num;
    public e_Type type;
    public e_AttackType attack_kind;
    public e_Grade grade;
    public e_ObType AttackObject_type;
    public e_ObType AttackObject;
	/// <summary>
	/// インターネットから持ってくるデータのカードの名前
	/// </summary>
    public string card_name;
    public short card_brank;
    public int file_id;
    public int script_id;
    public string sound_id;
    public byte anime_level;
    public float anime_time;
    public float defence_time;
    public int defense_add_id;
    /// <summary>
    /// Null in a default card; check it before reading.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> materialInfo;
    public float attack_interval_time;
    public string character_sn;
    public byte sns;
    public int MoveSpeedType;
    public bool is_use_push_hash;
    public float regist_score;
    public float recruit_score;
    public e_Obstacle obstacle;
    public float attack_power;
    public float attack_range;
    public float move_power;
    public float attack_speed;
    public float speed_by_time;
    public float speed_by_distance;
    public e_AttackAI e_attack_type;
    public int e_attack_battleId;
    public e_QTE eQte;
    public float move_speed;
    public float move_heigh;
    public float hit_box_height;
    public ushort CardLevel;
    public float regeneration_power;
    public  float sell_price;
    public byte effect_max_group_num;
    public short defenceType;
    public short play_effect_id;

    public void OnDestroy() {
    
    }
    public void Init()
    {
    }

}
