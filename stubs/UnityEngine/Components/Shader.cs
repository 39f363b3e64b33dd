// Stands in for UnityEngine.Shader: Find hands out one Shader per name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static Dictionary<string, Shader> m_dicShader = new Dictionary<string, Shader>();

		public static Shader Find(string name)
		{
			Shader shader;
			if (!m_dicShader.TryGetValue(name, out shader))
			{
				shader = new Shader();
				shader.name = name;
				m_dicShader.Add(name, shader);
			}
			return shader;
		}
	}
}
