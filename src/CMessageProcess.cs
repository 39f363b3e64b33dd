/*
 * Reveals a text message one character per UpdateMessage call across a pool of NGUI labels,
 * wrapping lines, pausing between pages and applying inline codes. The string is edited as it
 * runs: '#' and the code letter after it are cut out and change colour or scale, '@n' is replaced
 * by the user's name, and a wrap point may gain a '-' or lose a space. Each run of characters with
 * one style on one line lives in a CMessageText segment. A segment's text starts after the summed
 * lengths of all segments before it in liMessageText, so list order must follow text order.
 * Per-line width sums drive wrapping, placement of the next segment and the height of the
 * background sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMessageProcess
{
    /// <summary>
    /// Text still being revealed: the characters before index nStringMessageProgress are on screen,
    /// and UpdateMessage inserts and removes characters at that index, so this string drifts from
    /// what the caller set.
    /// </summary>
    private string eStringMessage = string.Empty;
    private int nStringMessageProgress;
    private byte lnLine;
    /// <summary>
    /// Pool of label segments in text order; GetEmptyMessageText appends to it and ResetMessageText
    /// empties it.
    /// </summary>
    private List<CMessageText> liMessageText = new List<CMessageText>();
    /// <summary>
    /// Segment that receives the next character; UpdateMessage dereferences it at once, so it is
    /// set through eMessageText1 or GetEmptyMessageText before the first call.
    /// </summary>
    private CMessageText eMessageText = null;
    /// <summary>
    /// Template label: new segment labels are set up from it by Copy, its local position is the
    /// origin for line placement, and the '#o' code restores its colour.
    /// </summary>
    private UILabel lbText;
    private Transform xMessagePoint;
    public bool bAutoScaleHeight;
    private UISprite sprBack;
    private Vector3 vBackPosition = Vector3.zero;
    private Vector3 vBackScale = Vector3.zero;
    /// <summary>
    /// Limit on the summed printed width of the current line; once a line is wider than this, the
    /// next call wraps.
    /// </summary>
    public float fFontIntervalXLimit = 300f;
    public float fFontIntervalY = 15f;
    public byte btMaxLine = 4;
    /// <summary>
    /// When not 0, a line whose width reaches this ends the text with a '..' segment; 0 turns that
    /// check off.
    /// </summary>
    private float nPrevLineWidth;
    private CPeriodUpdate ePeriodUpdate = new CPeriodUpdate(0);

    //-------------------------------------------------------------------------------------------------------
    public void OnDestroy()
    {
        // Releases the pool without destroying the label objects (ResetMessageText(true) does
        // that); once the list is null, any method that walks it throws.
        for (int i = 0; i < liMessageText.Count; ++i)
        {
            liMessageText[i] = null;
        }
        liMessageText.Clear();
        liMessageText = null;
        ePeriodUpdate = null;
    }

    //-------------------------------------------------------------------------------------------------------
    public void ClearMessage()
    {
        eStringMessage = string.Empty;
        lnLine = 0;
        nStringMessageProgress = 0;
        ResetMessageText();
    }

    //-------------------------------------------------------------------------------------------------------
    public bool UpdateMessage()
    {
        // Returns false when nothing is left to show or no character was placed this call; true
        // only after a character was appended to a label.
        if (eStringMessage == null) return false;
        if (eStringMessage.Length <= nStringMessageProgress) return false;
        if (eMessageText.lbText == null) return false;
        bool isDontCountUp = false;
        // The current line is over the width limit, so the line wraps before the next character is
        // placed.
        if (fFontIntervalXLimit < GetProgresLineWidth())
        {
            if (btMaxLine <= lnLine && lnLine % 2 == 0)
            {
                if (CSingleton<CInput>.Instance.InputAnyButton)
                {
                    lnLine++;
                    NextPage();
                }
                return false;
            }
            lnLine++;
            COptionControl ePopt = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
            // For Korean text, a break inside a word gets a '-' inserted at the progress index, so
            // that hyphen becomes the next character revealed.
            if (ePopt.Lang == COptionControl.E_LANG.LANG_KOR)
            {
                if (eStringMessage[nStringMessageProgress - 1] != ' ' && eStringMessage[nStringMessageProgress - 1] != '\n')
                {
                    eStringMessage = eStringMessage.Insert(nStringMessageProgress, "-");
                }
            }
            // A space at the break is dropped so the new line does not begin with one.
            if (eStringMessage[nStringMessageProgress] == ' ')
            {
                eStringMessage = eStringMessage.Remove(nStringMessageProgress, 1);
            }
            // Passing the current segment carries its colour over, but only when a new label has
            // to be created; a reused label keeps its own colour.
            eMessageText = GetEmptyMessageText(eMessageText);
            // Marks that a fresh segment was already taken for this character, so the '#' handling
            // below does not take a second one and the leading-space loop is skipped.
            isDontCountUp = true;
            BackSpriteAutoScale();
        }
        if (eStringMessage.Length == 0)
        {
            return false;
        }
        // 맨 앞에 띄어 쓰기 처리 
        while (!isDontCountUp && nStringMessageProgress == 0 && eStringMessage.Length > nStringMessageProgress && eStringMessage[nStringMessageProgress] == ' ')
        {
            // Only at the very start of the message: leading spaces are removed one by one until a
            // non-space or the end is reached.
            eStringMessage = eStringMessage.Remove(nStringMessageProgress, 1);
        }
        if (eStringMessage.Length <= nStringMessageProgress)
        {
            return false;
        }
        // 라인 제한 처리 
        if (nPrevLineWidth != 0f && nPrevLineWidth <= GetProgresLineWidth())
        {
            // The line has reached nPrevLineWidth. Unless the next character is '.' or '다', a '..'
            // segment is placed after the line. In both cases nothing is revealed and progress
            // does not move.
            if (eStringMessage[nStringMessageProgress] != '.' && eStringMessage[nStringMessageProgress] != '다')
            {
                eMessageText = GetEmptyMessageText();
                eMessageText.lnLine = lnLine;
                CDefine.vCacheValue = lbText.transform.localPosition;
                CDefine.vCacheValue.x += GetNextLineWidth(eMessageText);
                CDefine.vCacheValue.y -= fFontIntervalY * (eMessageText.lnLine - 1);
                eMessageText.lbText.transform.localPosition = CDefine.vCacheValue;
                eMessageText.lbText.text = "..";
            }
            return false;
        }
        // 특수문자 처리 
        if (eStringMessage[nStringMessageProgress] == '#')
        {
            // Both '#' and its code letter are cut from the string. Outside a wrap a new segment
            // starts here, so the style applies only from this character on.
            eStringMessage = eStringMessage.Remove(nStringMessageProgress, 1);
            if (eStringMessage.Length <= nStringMessageProgress) return false;
            if (!isDontCountUp)
            {
                eMessageText = GetEmptyMessageText();
            }
            switch (eStringMessage[nStringMessageProgress])
            {
                // A letter that is not listed is still cut below, with no change of style.
                case 'k': eMessageText.lbText.color = Color.black; break;
                case 'b': eMessageText.lbText.color = Color.blue; break;
                case 'c': eMessageText.lbText.color = Color.cyan; break;
                case 'g': eMessageText.lbText.color = Color.gray; break;
                case 'e': eMessageText.lbText.color = Color.green; break;
                case 'm': eMessageText.lbText.color = Color.magenta; break;
                case 'r': eMessageText.lbText.color = Color.red; break;
                case 'w': eMessageText.lbText.color = Color.white; break;
                case 'y': eMessageText.lbText.color = Color.yellow; break;
                // 'u' is RGB 255/70/70 scaled to 0..1, i.e. about (1, 0.275, 0.275).
                case 'u': eMessageText.lbText.color = new Color(255 / 255f, 70 / 255f, 70 / 255f, 1f); break;
                case 'o': eMessageText.lbText.color = lbText.color; break;
                // 'd' sets the label scale to (2,2,2), and 'l' puts it back to 1.
                case 'd': eMessageText.lbText.transform.localScale = Vector3.one + Vector3.one; break;
                case 'l': eMessageText.lbText.transform.localScale = Vector3.one; break;
            }
            eStringMessage = eStringMessage.Remove(nStringMessageProgress, 1);
        }
        // A message may end with a code.
        if (eStringMessage.Length <= nStringMessageProgress) return false;
        // 특수 문자 처리
        if (eStringMessage[nStringMessageProgress] == '@')
        {
            // For '@n', the trimmed user name is inserted after the code letter and the letter is
            // then cut, so the name's first character is revealed in this same call.
            eStringMessage = eStringMessage.Remove(nStringMessageProgress, 1);
            if (eStringMessage.Length <= nStringMessageProgress) return false;
            switch (eStringMessage[nStringMessageProgress])
            {
                case 'n': eStringMessage = eStringMessage.Insert(nStringMessageProgress + 1, CSingleton<CClient>.Instance.eUser.eUserInfo.sName.Trim()); break;
            }
            eStringMessage = eStringMessage.Remove(nStringMessageProgress, 1);
            if (eStringMessage.Length <= nStringMessageProgress) return false;
        }
        eMessageText.lnLine = lnLine;
        // 라인 조정
        CDefine.vCacheValue = lbText.transform.localPosition;
        CDefine.vCacheValue.x += GetNextLineWidth(eMessageText);
        CDefine.vCacheValue.y -= fFontIntervalY * (eMessageText.lnLine - 1);
        eMessageText.lbText.transform.localPosition = CDefine.vCacheValue;
        // This segment's text starts at the summed nTextLength of the segments before it. For
        // example, if earlier segments hold 5 and 3 characters and progress goes from 10 to 11,
        // the label shows Substring(8, 3).
        int nProgresLengthCount = GetProgresLengthCount(eMessageText);
        nStringMessageProgress++;
        eMessageText.lbText.text = eStringMessage.Substring(nProgresLengthCount, nStringMessageProgress - nProgresLengthCount);
        eMessageText.nTextLength = nStringMessageProgress - nProgresLengthCount;
        // The printed width read after setting the text feeds the line-width sums on the next
        // call.
        eMessageText.fTotalTextWidth = eMessageText.lbText.printedSize.x;
        return true;
    }

    //-------------------------------------------------------------------------------------------------------
    public int GetMessageTextCount()
    {
        return liMessageText.Count;
    }

    //-------------------------------------------------------------------------------------------------------
    public void ResetMessageText(bool bDestroyObject = false)
    {
        // Either destroys each label object or resets it. In both cases the list ends empty, so
        // the next GetEmptyMessageText creates a new label.
        for (int i = 0; i < liMessageText.Count; ++i)
        {
            if (bDestroyObject)
            {
                UnityEngine.Object.Destroy(liMessageText[i].lbText.gameObject);
            }
            else
            {
                liMessageText[i].Reset();
            }
        }
        liMessageText.Clear();
    }

    //-------------------------------------------------------------------------------------------------------
    public CMessageText GetEmptyMessageText(CMessageText eCheckMessageText = null)
    {
        // First hands out an existing segment with bShow false, in list order. Otherwise it builds
        // a label under xMessagePoint from the template and appends it, so it comes last in text
        // order; its object name carries its slot index.
        int i = 0;
        for (; i < liMessageText.Count; ++i)
        {
            if (!liMessageText[i].bShow)
            {
                liMessageText[i].bShow = true;
                return liMessageText[i];
            }
        }

        // 갱신
        CMessageText eBuffer = new CMessageText();
        GameObject InstanceObject = new GameObject("event_txt" + i);
        InstanceObject.layer = 8;
        InstanceObject.transform.parent = xMessagePoint.transform;
        InstanceObject.transform.localRotation = lbText.transform.localRotation;
        InstanceObject.transform.localScale = lbText.transform.localScale;
        InstanceObject.transform.position = xMessagePoint.transform.position;
        eBuffer.lbText = InstanceObject.AddComponent<UILabel>();
        eBuffer.lbText.Copy(lbText);
        eBuffer.bShow = true;
        liMessageText.Add(eBuffer);
        // The colour is carried over only onto a newly created label.
        if (eCheckMessageText != null)
        {
            if (eCheckMessageText.lbText != null)
            {
                eBuffer.lbText.color = eCheckMessageText.lbText.color;
            }
        }
        return eBuffer;
    }

    private int GetProgresLengthCount(CMessageText eCheckMessageText)
    {
        // If the segment is not in the list, the result is the total length of all segments.
        int nReturn = 0;
        for (int i = 0; i < liMessageText.Count; ++i)
        {
            if (liMessageText[i] == eCheckMessageText)
            {
                return nReturn;
            }
            nReturn += liMessageText[i].nTextLength;
        }
        return nReturn;
    }

    private float GetNextLineWidth(CMessageText eCheckMessageText)
    {
        // Sums the widths of segments that come before the given one on its line, stopping at it;
        // the result is its x offset.
        float nReturn = 0f;
        for (int i = 0; i < liMessageText.Count; ++i)
        {
            if (liMessageText[i] == eCheckMessageText)
            {
                return nReturn;
            }
            else if (liMessageText[i].lnLine == eCheckMessageText.lnLine)
            {
                nReturn += liMessageText[i].fTotalTextWidth;
            }
        }
        return nReturn;
    }

    private float GetProgresLineWidth()
    {
        // Width of every segment on the current line, including the one being filled.
        float nReturn = 0f;
        for (int i = 0; i < liMessageText.Count; ++i)
        {
            if (liMessageText[i].lnLine == lnLine)
            {
                nReturn += liMessageText[i].fTotalTextWidth;
            }
        }
        return nReturn;
    }

    private void NextPage()
    {
        // Runs after lnLine moves from an even page end to an odd number, e.g. 4 to 5. It hides
        // labels from the start of the list while they are shown and on earlier lines, and stops
        // at the first one that is not. Hidden labels keep bShow true, so GetEmptyMessageText does
        // not hand them out again.
        if (btMaxLine < lnLine && lnLine % 2 == 1)
        {
            for (int i = 0; i < liMessageText.Count; ++i)
            {
                if (liMessageText[i].bShow && liMessageText[i].lnLine <= lnLine - 1)
                {
                    liMessageText[i].lbText.gameObject.SetActive(false);
                }
                else break;
            }
        }
    }

    public void SetBackSpriteAutoScaleHeight(bool set)
    {
        bAutoScaleHeight = set;
        // Takes the first UISprite under xMessagePoint and stores its position and scale as the
        // full-size baseline. sprBack is assigned only here, so this runs before
        // BackSpriteAutoScale does any work.
        sprBack = (UISprite)xMessagePoint.GetComponentInChildren(typeof(UISprite));
        vBackPosition = sprBack.transform.localPosition;
        vBackScale = sprBack.transform.localScale;

        BackSpriteAutoScale();
    }

    public void BackSpriteAutoScale()
    {
        if (bAutoScaleHeight)
        {
            // Starts from the baseline each time so that repeated calls do not add up. Each unused
            // line shrinks the height by fFontIntervalY and raises the sprite by half that:
            // btMaxLine 4, lnLine 1 and spacing 15 give 3 lines, y + 22.5 and scale.y - 45.
            sprBack.transform.localPosition = vBackPosition;
            sprBack.transform.localScale = vBackScale;
            Vector3 position = vBackPosition;
            Vector3 scale = vBackScale;
            // Byte arithmetic wraps: btMaxLine 4 with lnLine 5 gives 255 before the check below.
            byte nSpriteLineCount = (byte)(btMaxLine - lnLine);
            // Past the last line none are unused, so the sprite keeps its full size.
            if (btMaxLine < lnLine) nSpriteLineCount = 0;

            position.y += (fFontIntervalY / 2) * nSpriteLineCount;
            scale.y -= fFontIntervalY * nSpriteLineCount;
            sprBack.transform.localPosition = position;
            sprBack.transform.localScale = scale;
        }
    }

    public void SetFontInterval(float fFontInterLine, float fFontInterY, byte btMaxLine)
    {
        // Sets the wrap width, the line spacing and the page size used by UpdateMessage, NextPage
        // and BackSpriteAutoScale.
        fFontIntervalXLimit = fFontInterLine;
        fFontIntervalY = fFontInterY;
        this.btMaxLine = btMaxLine;
    }

    #region Getter & Setter
    /// <summary>
    /// Plain accessors. lbText1 and xMessagePoint1 must be set before any label is created, and
    /// eMessageText1 before UpdateMessage runs.
    /// </summary>
    public string stStringMessage
    {
        get { return eStringMessage; }
        set { eStringMessage = value; }
    }

    public int nStringMessageProgress1
    {
        get { return nStringMessageProgress; }
        set { nStringMessageProgress = value; }
    }

    public byte lnLine1
    {
        get { return lnLine; }
        set { lnLine = value; }
    }

    public CMessageText eMessageText1
    {
        get { return eMessageText; }
        set { eMessageText = value; }
    }

    public List<CMessageText> liMessageText1
    {
        get { return liMessageText; }
        set { liMessageText = value; }
    }

    public UILabel lbText1
    {
        get { return lbText; }
        set { lbText = value; }
    }

    public Transform xMessagePoint1
    {
        get { return xMessagePoint; }
        set { xMessagePoint = value; }
    }

    /// <summary>
    /// Setting 0 turns off the '..' line limit in UpdateMessage.
    /// </summary>
    public float nPrevLineWidth1
    {
        get { return nPrevLineWidth; }
        set { nPrevLineWidth = value; }
    }

    public CPeriodUpdate ePeriodUpdate1
    {
        get { return ePeriodUpdate; }
        set { ePeriodUpdate = value; }
    }

    #endregion
    /// <summary>
    /// One label showing a contiguous run of the message in one style on one line.
    /// </summary>
    public class CMessageText
    {
        public CMessageText()
        {
        }

        public void Reset()
        {
            if (lbText != null)
            {
                lbText.gameObject.SetActive(true);
                lbText.color = Color.white;
                lbText.text = string.Empty;
                lbText.overflowMethod = UILabel.Overflow.ShrinkContent;
            }
            nTextLength = 0;
            fTotalTextWidth = 0f;
            bShow = false;
            lnLine = 0;
        }

        public UILabel lbText;
        /// <summary>
        /// Number of message characters this label shows; the start index of every later segment is
        /// built from these.
        /// </summary>
        public int nTextLength;
        public float fTotalTextWidth;
        /// <summary>
        /// True while the segment is handed out; GetEmptyMessageText reuses only segments with
        /// false.
        /// </summary>
        public bool bShow;
        public byte lnLine;
    }
}
