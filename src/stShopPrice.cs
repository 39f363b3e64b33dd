/*
 * Holds one row of the shop table as loaded by CShopControl: identity, display text, platform
 * product codes and prices, and effect values. Most numeric columns keep a constant offset that is
 * added on set and removed on get, so reads return what was written and an unset field reads zero.
 * icon_file replaces backslashes each time it is read.
 */
using UnityEngine;

/// <summary>
/// Although the name starts with "st", this is a class, not a struct, so assignments and dictionary
/// values share one instance.
/// </summary>
public class stShopPrice {

    public int Index;
    public int character;
    public e_EtcType etcType;
    public string Name;
    public string Caption;
    public string captionNaver;

    public string codeiOS;
    public string codeAndroid;
    public string codeNaver;
    public string codeNaverFree;

    /// <summary>
    /// Backing field for icon_file; read it through the property to get the backslash replacement.
    /// </summary>
    private string m_strIconFile;
    public e_EventType eventType;

    public string icon_filename;

    ///<summary>
    ///상품 갯수
    ///</summary>    
    private int m_cCount = CDefine.cDefineNumber1;
    public int count {
        get {
            return (m_cCount - CDefine.cDefineNumber1);
        }
        set {
            m_cCount = CDefine.cDefineNumber1 + value;
        }
    }

    ///<summary>
    ///라이프 보너스
    ///</summary>    
    private int    m_cBonus = CDefine.cDefineNumber1;
    public int bonus {
        get {
            return (m_cBonus - CDefine.cDefineNumber1);
        }
        set {
            m_cBonus = CDefine.cDefineNumber1 + value;
        }
    }

    ///<summary>
    ///라이프 보너스
    ///</summary>
    private int m_cBonusNaver = CDefine.cDefineNumber1;
    public int bonusNaver {
        get {
            return (m_cBonusNaver - CDefine.cDefineNumber1);
        }
        set {
            m_cBonusNaver = CDefine.cDefineNumber1 + value;
        }
    }

    ///<summary>
    ///증정 포인트
    ///</summary>    
    private int    m_cPresentpoint = CDefine.cDefineNumber1;
    public int presentpoint {
        get {
            return (m_cPresentpoint - CDefine.cDefineNumber1);
        }
        set {
            m_cPresentpoint = CDefine.cDefineNumber1 + value;
        }
    }

    ///<summary>
    ///구입 포인트
    ///</summary>    
    private int    m_cPricepoint = CDefine.cDefineNumber1;
    public int pricepoint {
        get {
            return (m_cPricepoint - CDefine.cDefineNumber1);
        }
        set {
            m_cPricepoint = CDefine.cDefineNumber1 + value;
        }
    }

    ///<summary>
    ///구입 가격 - 골드
    ///</summary>    
    private int    m_cPricegold = CDefine.cDefineNumber1;
    public int pricegold {
        get {
            return (m_cPricegold - CDefine.cDefineNumber1);
        }
        set {
            m_cPricegold = CDefine.cDefineNumber1 + value;
        }
    }

    ///<summary>
    ///구입 가격 - 캐시
    ///</summary>    
    private int m_cPricecash = CDefine.cDefineNumber1;
    public int pricecash {
        get {
            return (m_cPricecash - CDefine.cDefineNumber1);
        }
        set {
            m_cPricecash = CDefine.cDefineNumber1 + value;
        }
    }

    ///<summary>
    ///구입 가격 - 이벤트 구매 캐쉬
    ///</summary>
    private int m_cPricemoney = CDefine.cDefineNumber1;
    public int pricemoney {
        get {
            return (m_cPricemoney - CDefine.cDefineNumber1);
        }
        set {
            m_cPricemoney = CDefine.cDefineNumber1 + value;
        }
    }

    ///<summary>
    ///세일 구입 포인트
    ///</summary>    
    private int m_cSalepricepoint = CDefine.cDefineNumber1;
    public int salepricepoint {
        get {
            return (m_cSalepricepoint - CDefine.cDefineNumber1);
        }
        set {
            m_cSalepricepoint = CDefine.cDefineNumber1 + value;
        }
    }

    ///<summary>
    ///세일 구입 가격 - 골드
    ///</summary>    
    private int m_cSalepricegold = CDefine.cDefineNumber1;
    public int salepricegold {
        get {
            return (m_cSalepricegold - CDefine.cDefineNumber1);
        }
        set {
            m_cSalepricegold = CDefine.cDefineNumber1 + value;
        }
    }

    ///<summary>
    ///세일 구입 가격 - 캐시
    ///</summary>    
    private int m_cSalepricecash = CDefine.cDefineNumber1;
    public int salepricecash {
        get {
            return (m_cSalepricecash - CDefine.cDefineNumber1);
        }
        set {
            m_cSalepricecash = CDefine.cDefineNumber1 + value;
        }
    }

    ///<summary>
    ///실제 구입 가격 - iOS 가격
    ///</summary>
    private int m_cPriceiOS = CDefine.cDefineNumber1;
    public int priceiOS {
        get {
            return (m_cPriceiOS - CDefine.cDefineNumber1);
        }
        set {
            m_cPriceiOS =  CDefine.cDefineNumber1 + value;
        }
    }

    ///<summary>
    ///실제 구입 가격 - 안드로이드 가격
    ///</summary>
    private int m_cPriceAndroid = CDefine.cDefineNumber1;
    public int priceAndroid {
        get {
            return (m_cPriceAndroid - CDefine.cDefineNumber1);
        }
        set {
            m_cPriceAndroid = CDefine.cDefineNumber1 + value;
        }
    }

    ///<summary>
    ///실제 구입 가격 - 네이버 가격
    ///</summary>
    private int m_cPriceNaver = CDefine.cDefineNumber1;
    public int priceNaver {
        get {
            return (m_cPriceNaver - CDefine.cDefineNumber1);
        }
        set {
            m_cPriceNaver = CDefine.cDefineNumber1 + value;
        }
    }   

    ///<summary>
    ///무기의 경우에.무기종류
    ///</summary>
    public string optionString;

    ///<summary>
    ///무기의 최대 레벨 제한
    ///</summary>
    public short maxlevel;

    ///<summary>
    ///효과1
    ///</summary>    
    private float m_cEffect1 = CDefine.cDefineFloat1;
    public float effect1 {
        get {
            return (m_cEffect1 - CDefine.cDefineFloat1);
        }
        set {
            m_cEffect1 = CDefine.cDefineFloat1 + value;
        }
    }

    ///<summary>
    ///효과2
    ///</summary>    
    private float m_cEffect2 = CDefine.cDefineFloat1;
    public float effect2 {
        get {
            return (m_cEffect2 - CDefine.cDefineFloat1);
        }
        set {
            m_cEffect2 = CDefine.cDefineFloat1 + value;
        }
    }

    /// <summary>
    /// The getter returns an empty string for null or empty input and otherwise replaces every
    /// backslash with the full-width '￦' character. The setter stores the value unchanged, so the
    /// replacement is applied on every read.
    /// </summary>
    public string icon_file {
        get {
            if(string.IsNullOrEmpty(m_strIconFile)) {
                return string.Empty;
            }

            return m_strIconFile.Replace('\\', '￦');
        }
        set {
            m_strIconFile = value;
        }
    }

    public string itempackSprite;

    /// <summary>
    /// The values are 0, 1 and 2 in declaration order. LoadShopTable casts a parsed byte to this
    /// type, so numbers above 2 are stored without error but match no member.
    /// </summary>
    public enum e_EtcType {
        system,
        character,
        skin
    }

    public int name_code;
    public int caption_code;
    public int option_code;

    /// <summary>
    /// A plain field with no offset and no conversion; strPriceCurrencyCode reads and writes it
    /// directly.
    /// </summary>
    public string consume_event;

    // BillingManager's names for the store's display price and currency code: the two strings that ChangeShopGold and
    // ChangeShopEtc carry to the table row as icon_file and consume_event
    public string strprice {
        // Returns icon_file's processed form, so a null comes back as an empty string and
        // backslashes come back replaced.
        get {
            return icon_file;
        }
        set {
            icon_file = value;
        }
    }
    public string strPriceCurrencyCode {
        get {
            return consume_event;
        }
        set {
            consume_event = value;
        }
    }
}
