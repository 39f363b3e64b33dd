/*
 * Holds, for one animation set, prebuilt per-state tables of motion index and playback speed that
 * CAnimatorController reads. Each lookup returns null when the state has no entry, and the
 * controller treats that as nothing to apply.
 */
using System.Collections.Generic;

public class CAnimInfo
{
    public struct stAnimMotion
    {
        public CAnimatorController.e_State eState;
        public List<string> list_Motion;
    }

    public int iNumber;
    public string strName;

    // 미리 생성해 둔 데이터
    public Dictionary<CAnimatorController.e_State, Dictionary<string, int>> dicAnimIndex = new Dictionary<CAnimatorController.e_State, Dictionary<string, int>>();
    public Dictionary<CAnimatorController.e_State, Dictionary<string, float>> dicAnimSpeed = new Dictionary<CAnimatorController.e_State, Dictionary<string, float>>();

    public void OnDestroy()
    {
    }

    /// <summary>
    /// Hands back the stored inner dictionary itself, not a copy, so any change a caller makes
    /// alters this table.
    /// </summary>
    public Dictionary<string, int> GetAnimIndex(CAnimatorController.e_State state)
    {
        if ( dicAnimIndex.ContainsKey(state) == true)
        {
            return dicAnimIndex[state];
        }

        return null;
    }

    public Dictionary<string, float> GetAnimSpeed(CAnimatorController.e_State state)
    {
        if (dicAnimSpeed.ContainsKey(state) == true)
        {
            return dicAnimSpeed[state];
        }

        return null;
    }
}
