// Stand-in for NGUI's UISlider: one value from 0 to 1, under the names the project uses (value, sliderValue, setvalue).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	float m_fValue = 1f;

	public float value
	{
		get { return m_fValue; }
		set { m_fValue = Mathf.Clamp01(value); }
	}

	public float sliderValue
	{
		get { return value; }
		set { this.value = value; }
	}

	public float setvalue
	{
		get { return value; }
		set { this.value = value; }
	}
}
