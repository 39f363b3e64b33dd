/*
 * Holds one map page's data as a value type: an id, a type byte, two floats and named percentages.
 */
using System.Collections.Generic;
using UnityEngine;




public struct stMapPageInfo
{
    public int id;
    public byte pageType;
    public float valueA;
    public float valueB;
    /// <summary>
    /// Copying this struct copies only the list reference, so all copies share one list; it starts
    /// null.
    /// </summary>
    public List<stPercent> percents;
    public void OnDestroy()
    {
    }
    public void Init()
    {
    }
    public struct stPercent
    {
        public string name;
        public float percent;
    }
}
