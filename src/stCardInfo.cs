/*
 * Holds one card's data as public fields with no logic of its own: identity, attack and movement
 * stats, timings, scores, asset ids and a dictionary of string lists.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// Value type: copying a card copies its fields, but materialInfo is a reference, so copies share
/// one dictionary. The loader's fields and the other enums are in CCardControl.cs.
/// </summary>
public partial struct stCardInfo{
    /// <summary>
    /// Because it is nested, code elsewhere names it stCardInfo.e_GetType, and none, as the first
    /// member, is the enum's default value 0.
    /// </summary>
    public enum e_GetType {
        none,
        price,
        gold,
        priceNgold,
    };
    public int id;
    public int num;
    public e_AttackType attack_kind;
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
    /// A default card leaves this null, since nothing here allocates it, so callers must create it
    /// before adding keys.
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
    /// <summary>
    /// Init and OnDestroy have empty bodies, so neither changes a field; new stCardInfo() keeps
    /// numbers at zero and strings at null.
    /// </summary>
    public void Init()
    {
    }

}
