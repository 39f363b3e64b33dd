// Stands in for UnityEngine.TextAsset: the contents of a text or binary file.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private byte[] m_aBytes;

		internal TextAsset(string strName, byte[] aBytes)
		{
			name = strName;
			m_aBytes = aBytes ?? new byte[0];
		}

		public string text
		{
			get { return Engine.DecodeText(m_aBytes); }
		}

		public byte[] bytes
		{
			get { return m_aBytes; }
		}
	}
}
