// Stand-in for SimpleJSON (the MIT single-file JSON parser for Unity): JSON.Parse and JSONNode
// with its indexers, Count, string conversion and quoted ToString, as BillingManager and CNoticeControl use them.
using System;
using System.Collections.Generic;
using System.Text;

namespace SimpleJSON
{
	public class JSONNode
	{
		public enum E_TYPE
		{
			Object,
			Array,
			Value,
			Missing
		}

		public E_TYPE m_eType;
		public string m_strValue = string.Empty;
		public Dictionary<string, JSONNode> m_dicChild = new Dictionary<string, JSONNode>();
		public List<string> m_listKey = new List<string>();
		public List<JSONNode> m_listChild = new List<JSONNode>();

		public JSONNode(E_TYPE eType)
		{
			m_eType = eType;
		}

		// A missing key or index gives a node that equals null, as in SimpleJSON.
		public virtual JSONNode this[string strKey]
		{
			get
			{
				if (m_eType == E_TYPE.Object && m_dicChild.ContainsKey(strKey))
				{
					return m_dicChild[strKey];
				}
				return m_eType == E_TYPE.Object || m_eType == E_TYPE.Missing ? new JSONNode(E_TYPE.Missing) : null;
			}
		}

		public virtual JSONNode this[int iIndex]
		{
			get
			{
				if (m_eType == E_TYPE.Array && iIndex >= 0 && iIndex < m_listChild.Count)
				{
					return m_listChild[iIndex];
				}
				if (m_eType == E_TYPE.Object && iIndex >= 0 && iIndex < m_listKey.Count)
				{
					return m_dicChild[m_listKey[iIndex]];
				}
				return m_eType == E_TYPE.Value ? null : new JSONNode(E_TYPE.Missing);
			}
		}

		public virtual int Count
		{
			get
			{
				if (m_eType == E_TYPE.Array)
				{
					return m_listChild.Count;
				}
				return m_eType == E_TYPE.Object ? m_listKey.Count : 0;
			}
		}

		public static implicit operator string(JSONNode node)
		{
			return node == null ? null : (node.m_eType == E_TYPE.Value ? node.m_strValue : string.Empty);
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null && a is JSONNode && a.m_eType == E_TYPE.Missing)
			{
				return true;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			switch (m_eType)
			{
			case E_TYPE.Object:
				sb.Append('{');
				for (int i = 0; i < m_listKey.Count; i++)
				{
					sb.Append(i > 0 ? "," : string.Empty).Append(Quote(m_listKey[i])).Append(':').Append(m_dicChild[m_listKey[i]].ToString());
				}
				sb.Append('}');
				break;
			case E_TYPE.Array:
				sb.Append('[');
				for (int i = 0; i < m_listChild.Count; i++)
				{
					sb.Append(i > 0 ? "," : string.Empty).Append(m_listChild[i].ToString());
				}
				sb.Append(']');
				break;
			case E_TYPE.Value:
				sb.Append(Quote(m_strValue));
				break;
			}
			return sb.ToString();
		}

		static string Quote(string str)
		{
			// Only backslash, quote, newline, carriage return and tab are escaped here, so
			// backspace and form feed are written raw, while SimpleJSON also escapes them as \b
			// and \f.
			return "\"" + str.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t") + "\"";
		}
	}

	public static class JSON
	{
		// Numbers, true, false and null are kept as their text, like every other value.
		public static JSONNode Parse(string strJSON)
		{
			int iPos = 0;
			JSONNode node = ParseValue(strJSON, ref iPos);
			SkipSpace(strJSON, ref iPos);
			if (iPos != strJSON.Length)
			{
				throw new Exception("JSON Parse: unexpected text at " + iPos);
			}
			return node;
		}

		static void SkipSpace(string str, ref int iPos)
		{
			while (iPos < str.Length && char.IsWhiteSpace(str[iPos]))
			{
				iPos++;
			}
		}

		static void Expect(string str, ref int iPos, char c)
		{
			SkipSpace(str, ref iPos);
			if (iPos >= str.Length || str[iPos] != c)
			{
				throw new Exception("JSON Parse: '" + c + "' expected at " + iPos);
			}
			iPos++;
		}

		static JSONNode ParseValue(string str, ref int iPos)
		{
			SkipSpace(str, ref iPos);
			if (iPos >= str.Length)
			{
				throw new Exception("JSON Parse: unexpected end");
			}
			JSONNode node;
			if (str[iPos] == '{')
			{
				node = new JSONNode(JSONNode.E_TYPE.Object);
				iPos++;
				SkipSpace(str, ref iPos);
				if (iPos < str.Length && str[iPos] == '}')
				{
					iPos++;
					return node;
				}
				do
				{
					SkipSpace(str, ref iPos);
					string strKey = ParseString(str, ref iPos);
					Expect(str, ref iPos, ':');
					if (!node.m_dicChild.ContainsKey(strKey))
					{
						node.m_listKey.Add(strKey);
					}
					node.m_dicChild[strKey] = ParseValue(str, ref iPos);
					SkipSpace(str, ref iPos);
				}
				while (iPos < str.Length && str[iPos] == ',' && ++iPos > 0);
				Expect(str, ref iPos, '}');
				return node;
			}
			if (str[iPos] == '[')
			{
				node = new JSONNode(JSONNode.E_TYPE.Array);
				iPos++;
				SkipSpace(str, ref iPos);
				if (iPos < str.Length && str[iPos] == ']')
				{
					iPos++;
					return node;
				}
				do
				{
					node.m_listChild.Add(ParseValue(str, ref iPos));
					SkipSpace(str, ref iPos);
				}
				while (iPos < str.Length && str[iPos] == ',' && ++iPos > 0);
				Expect(str, ref iPos, ']');
				return node;
			}
			node = new JSONNode(JSONNode.E_TYPE.Value);
			if (str[iPos] == '"')
			{
				node.m_strValue = ParseString(str, ref iPos);
				return node;
			}
			int iStart = iPos;
			while (iPos < str.Length && ",}] \t\r\n".IndexOf(str[iPos]) < 0)
			{
				iPos++;
			}
			if (iPos == iStart)
			{
				throw new Exception("JSON Parse: value expected at " + iPos);
			}
			node.m_strValue = str.Substring(iStart, iPos - iStart);
			return node;
		}

		static string ParseString(string str, ref int iPos)
		{
			Expect(str, ref iPos, '"');
			StringBuilder sb = new StringBuilder();
			while (iPos < str.Length && str[iPos] != '"')
			{
				char c = str[iPos++];
				if (c == '\\' && iPos < str.Length)
				{
					c = str[iPos++];
					switch (c)
					{
					case 'n': c = '\n'; break;
					case 'r': c = '\r'; break;
					case 't': c = '\t'; break;
					case 'b': c = '\b'; break;
					case 'f': c = '\f'; break;
					case 'u':
						c = (char)Convert.ToInt32(str.Substring(iPos, 4), 16);
						iPos += 4;
						break;
					}
				}
				sb.Append(c);
			}
			Expect(str, ref iPos, '"');
			return sb.ToString();
		}
	}
}
