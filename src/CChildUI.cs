/*
 * Base for child UI components under a CUI parent: SetUI stores the parent that subclasses use for
 * every UI edit, and Escape returns false unless overridden.
 */
using UnityEngine;

public class CChildUI : MonoBehaviour {
    #region type defines

    public enum EChildID {
        none = 0,
        selectMission,
        option,
        shopGacha,
        shopGold,
        shopRing,
        missionMark,
    }

    #endregion

    #region member variables

    protected CUI m_Parent; // 부모 UI

    #endregion

    #region functions

    public virtual bool Escape() {
        return false;
    }

    public void SetUI(CUI Parent) {
        m_Parent = Parent;
    }
    #endregion
}
