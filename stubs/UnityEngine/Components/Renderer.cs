// Stands in for UnityEngine.Renderer: switched on and off, keeps its materials; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material[] m_aMaterial = new Material[0];

		public bool enabled { get; set; } = true;

		// Like Unity, the materials a renderer hands out are its own copies, never shared with a clone's or the prefab's.
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < m_aMaterial.Length; i++)
				{
					if (m_aMaterial[i] != null && !ReferenceEquals(m_aMaterial[i].m_Renderer, this))
					{
						m_aMaterial[i] = m_aMaterial[i].Copy();
						m_aMaterial[i].m_Renderer = this;
					}
				}
				return (Material[])m_aMaterial.Clone();
			}
			set
			{
				m_aMaterial = value != null ? (Material[])value.Clone() : new Material[0];
				foreach (Material material in m_aMaterial)
				{
					if (material != null)
					{
						material.m_Renderer = this;
					}
				}
			}
		}

		public Material material
		{
			get
			{
				Material[] aMaterial = materials;
				return aMaterial.Length > 0 ? aMaterial[0] : null;
			}
			set
			{
				Material[] aMaterial = materials;
				if (aMaterial.Length == 0)
				{
					aMaterial = new Material[1];
				}
				aMaterial[0] = value;
				materials = aMaterial;
			}
		}
	}
}
