/*
 * Describes one weighted entry of a gacha reward pool and maps reward types to equipment parts.
 * IsPartType tells which reward types are equipment parts, and GetItemPart converts those types to
 * e_ItemPart. The two are meant to be used together, because GetItemPart returns weapon for any
 * type it does not map.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public struct stGachaElement {    
    public enum e_GachaItemType {
        itempack_all,
        itempack_bow,
        itempack_armor,
    }

    public enum e_GachaRewardType {
        life,
        expPercent,
        exp,
        goldPercent,
        gold,
        cash,
        equipItem,
        rune,
        presentPoint,
        bluePrint,
        couponNormal,
        couponPremium,
        material,
        costumeWeapon,
        costumeArmor,
        weapon,
        armor,
        helm,
        glove,
        shoes,
        necklace,
        ring,
        earring,
        couponCustom
    }

    public float fWeight;
    public int iIndex;
    /// <summary>
    /// dicAttribute is a reference held in a struct, so copying the struct copies only the
    /// reference and every copy sees the same dictionary. It stays null until assigned.
    /// </summary>
    public Dictionary<string, float> dicAttribute;

    /// <summary>
    /// Returns true for exactly eight types, weapon through earring. costumeWeapon, costumeArmor
    /// and the currency, coupon and material types return false.
    /// </summary>
    public static bool IsPartType(e_GachaRewardType eRewardType) {
        return (eRewardType == e_GachaRewardType.weapon ||
            eRewardType == e_GachaRewardType.armor ||
            eRewardType == e_GachaRewardType.helm ||
            eRewardType == e_GachaRewardType.glove ||
            eRewardType == e_GachaRewardType.shoes ||
            eRewardType == e_GachaRewardType.necklace ||
            eRewardType == e_GachaRewardType.ring ||
            eRewardType == e_GachaRewardType.earring);
    }

    /// <summary>
    /// Only the eight types accepted by IsPartType have a mapping. Every other value, such as
    /// costumeArmor or gold, falls through to weapon, so check IsPartType first when the difference
    /// matters.
    /// </summary>
    public static e_ItemPart GetItemPart(e_GachaRewardType eRewardType) {
        if (eRewardType == e_GachaRewardType.weapon) {
            return e_ItemPart.weapon;
        } else if (eRewardType == e_GachaRewardType.armor) {
            return e_ItemPart.armor;
        } else if (eRewardType == e_GachaRewardType.helm) {
            return e_ItemPart.helm;
        } else if (eRewardType == e_GachaRewardType.glove) {
            return e_ItemPart.glove;
        } else if (eRewardType == e_GachaRewardType.shoes) {
            return e_ItemPart.shoes;
        } else if (eRewardType == e_GachaRewardType.necklace) {
            return e_ItemPart.necklace;
        } else if (eRewardType == e_GachaRewardType.ring) {
            return e_ItemPart.ring;
        } else if (eRewardType == e_GachaRewardType.earring) {
            return e_ItemPart.earring;
        }
        return e_ItemPart.weapon;
    }
}
