// Stands in for UnityEngine.Material: a shader and the named properties set on it (kept in tables).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Dictionary<string, Color> m_dicColor = new Dictionary<string, Color>();
		private Dictionary<string, Texture> m_dicTexture = new Dictionary<string, Texture>();
		private Dictionary<string, float> m_dicFloat = new Dictionary<string, float>();
		internal Renderer m_Renderer;	// the renderer this material is the own copy of

		public Shader shader { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		// Headless a shader declares nothing, so a property exists once something was set under its name.
		public bool HasProperty(string propertyName)
		{
			return m_dicColor.ContainsKey(propertyName) || m_dicTexture.ContainsKey(propertyName) || m_dicFloat.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color color)
		{
			m_dicColor[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			Color color;
			return m_dicColor.TryGetValue(propertyName, out color) ? color : new Color(0f, 0f, 0f, 0f);
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			m_dicTexture[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture texture;
			return m_dicTexture.TryGetValue(propertyName, out texture) ? texture : null;
		}

		public void SetFloat(string propertyName, float value)
		{
			m_dicFloat[propertyName] = value;
		}

		// A copy with its own property tables (a renderer's own material).
		internal Material Copy()
		{
			Material copy = new Material();
			copy.name = name;
			copy.shader = shader;
			copy.m_dicColor = new Dictionary<string, Color>(m_dicColor);
			copy.m_dicTexture = new Dictionary<string, Texture>(m_dicTexture);
			copy.m_dicFloat = new Dictionary<string, float>(m_dicFloat);
			return copy;
		}
	}
}
