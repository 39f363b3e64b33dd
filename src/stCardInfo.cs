using System;
using System.Collections.Generic;


/// <summary>
/// How a character is unlocked (the character table's "gettype" column). The card's fields and its
/// other enums are in CCardControl.cs.
/// </summary>
public partial struct stCardInfo{
    public enum e_GetType {
        none,
        price,
        gold,
        priceNgold,
    };
}
