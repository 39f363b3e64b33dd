using System;
using System.Security.Cryptography;
using System.Text;

namespace Elixis
{
	/// <summary>
	/// AES (CBC, PKCS7) of UTF-8 text under a password. The key comes from the password and a random
	/// salt (PBKDF2-SHA256); the result is Base64 of salt + IV + cipher text. A wrong password
	/// throws CryptographicException, or rarely decodes to garbage.
	/// </summary>
	public class AESEncryptor
	{
		private const int SALT_SIZE = 16;
		private const int IV_SIZE = 16;
		private const int ITERATIONS = 10000;

		private string m_strPassword;
		private int m_iKeySize;

		public AESEncryptor(string strPassword, EncryptionOptions.AESBits eBits)
		{
			m_strPassword = strPassword;
			m_iKeySize = (int)eBits / 8;
		}

		private byte[] GetKey(byte[] aSalt)
		{
			return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(m_strPassword), aSalt, ITERATIONS, HashAlgorithmName.SHA256, m_iKeySize);
		}

		public string Encrypt(string strPlain)
		{
			byte[] aSalt = RandomNumberGenerator.GetBytes(SALT_SIZE);
			using (Aes aes = Aes.Create())
			{
				aes.Key = GetKey(aSalt);
				aes.GenerateIV();
				byte[] aPlain = Encoding.UTF8.GetBytes(strPlain);
				byte[] aCipher = aes.EncryptCbc(aPlain, aes.IV, PaddingMode.PKCS7);

				byte[] aResult = new byte[SALT_SIZE + IV_SIZE + aCipher.Length];
				Buffer.BlockCopy(aSalt, 0, aResult, 0, SALT_SIZE);
				Buffer.BlockCopy(aes.IV, 0, aResult, SALT_SIZE, IV_SIZE);
				Buffer.BlockCopy(aCipher, 0, aResult, SALT_SIZE + IV_SIZE, aCipher.Length);
				return Convert.ToBase64String(aResult);
			}
		}

		/// <summary>
		/// Throws FormatException for text that is not this class's output.
		/// </summary>
		public string Decrypt(string strCipher)
		{
			byte[] aData = Convert.FromBase64String(strCipher);
			if (aData.Length < SALT_SIZE + IV_SIZE + IV_SIZE)
				throw new FormatException("not AESEncryptor data");

			byte[] aSalt = new byte[SALT_SIZE];
			byte[] aIV = new byte[IV_SIZE];
			Buffer.BlockCopy(aData, 0, aSalt, 0, SALT_SIZE);
			Buffer.BlockCopy(aData, SALT_SIZE, aIV, 0, IV_SIZE);
			using (Aes aes = Aes.Create())
			{
				aes.Key = GetKey(aSalt);
				byte[] aPlain = aes.DecryptCbc(new ReadOnlySpan<byte>(aData, SALT_SIZE + IV_SIZE, aData.Length - SALT_SIZE - IV_SIZE), aIV, PaddingMode.PKCS7);
				return Encoding.UTF8.GetString(aPlain);
			}
		}
	}
}
