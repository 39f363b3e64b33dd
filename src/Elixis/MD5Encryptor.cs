/*
 * Hashes bytes or text with MD5 into uppercase, hyphen-separated hex of 47 characters; text is
 * first encoded with Encoding.Default.
 */
using System;
using System.Security.Cryptography;

namespace Elixis
{
	public class MD5Encryptor
	{
		public string GetMD5(byte[] _key)
		{
			MD5 md = new MD5CryptoServiceProvider();
			string text = BitConverter.ToString(md.ComputeHash(_key));
			return text;
		}

		public string GetMD5(string _key)
		{
			return this.GetMD5(System.Text.Encoding.Default.GetBytes(_key));
		}
	}
}
