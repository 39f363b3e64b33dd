// Stand-in for NGUI's SpringPanel: only looked up and its enabled flag read.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
}
