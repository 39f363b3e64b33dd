/*
 * Wraps AESEncryptor with a 256-bit setting to encrypt or decrypt text, bytes or files with a
 * password. Each method builds its own encryptor, so no state is shared between calls, and the
 * same password must be given to decrypt. Byte and file inputs are decoded as UTF-8 text before
 * encryption or decryption, and the string result is encoded back to UTF-8 bytes. This is why
 * EncryptFileToFile pairs with DecryptFileToFile and EncryptByteToByte pairs with
 * DecryptByteToByte.
 */
using System.IO;
using System.Text;
using Elixis;

public static class CEncryptor
{
	/// <summary>
	/// Does nothing when the source file does not exist; the destination is then neither created
	/// nor touched.
	/// </summary>
	public static void EncryptFileToFile(string originfilename, string destfilename, string password)
	{
		string path = originfilename;
		FileInfo fileInfo = new FileInfo(path);
		if (fileInfo.Exists)
		{
			byte[] bytes = null;
			FileStream fileStream = File.OpenRead(path);
			bytes = new byte[fileStream.Length];
			fileStream.Read(bytes, 0, (int)fileStream.Length);
			// The constructor flag only affects the preamble; GetString keeps a leading byte-order
			// mark in the file as a character rather than dropping it.
			UTF8Encoding utf8Encoding = new UTF8Encoding(true);
			string @string = utf8Encoding.GetString(bytes);
			fileStream.Close();
			AESEncryptor aesencryptor = new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
			string s = aesencryptor.Encrypt(@string);
			bytes = new UTF8Encoding(true).GetBytes(s);
			// FileMode.Create overwrites an existing destination file or creates a new one.
			FileStream fileStream2 = new FileStream(destfilename, FileMode.Create);
			fileStream2.Write(bytes, 0, bytes.Length);
			fileStream2.Close();
		}
	}

	/// <summary>
	/// Unlike the file variant there is no existence check; the destination is always created or
	/// overwritten, and a null array makes GetString throw.
	/// </summary>
	public static void EncryptByteToFile(byte[] originbyte, string destfilename, string password)
	{
		UTF8Encoding utf8Encoding = new UTF8Encoding(true);
		string @string = utf8Encoding.GetString(originbyte);
		AESEncryptor aesencryptor = new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
		string s = aesencryptor.Encrypt(@string);
		byte[] bytes = new UTF8Encoding(true).GetBytes(s);
		FileStream fileStream = new FileStream(destfilename, FileMode.Create);
		fileStream.Write(bytes, 0, bytes.Length);
		fileStream.Close();
	}

	public static byte[] EncryptByteToByte(byte[] originbyte, string destfilename, string password)
	{
		UTF8Encoding utf8Encoding = new UTF8Encoding(true);
		string @string = utf8Encoding.GetString(originbyte);
		AESEncryptor aesencryptor = new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
		string s = aesencryptor.Encrypt(@string);
		byte[] bytes = new UTF8Encoding(true).GetBytes(s);
		return bytes;
	}

	/// <summary>
	/// The string overloads hand text straight to the encryptor with no UTF-8 step in between.
	/// </summary>
	public static string EncryptStringToString(string origin, string password)
	{
		AESEncryptor aesencryptor = new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
		return aesencryptor.Encrypt(origin);
	}

	public static string DecryptStringToString(string origin, string password)
	{
		AESEncryptor aesencryptor = new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
		return aesencryptor.Decrypt(origin);
	}

	/// <summary>
	/// Returns null when the file is missing, so callers must check the result before using it.
	/// </summary>
	public static byte[] DecryptFileToByte(string originfilename, string password)
	{
		string path = originfilename;
		FileInfo fileInfo = new FileInfo(path);
		if (fileInfo.Exists)
		{
			byte[] bytes = null;
			FileStream fileStream = File.OpenRead(path);
			bytes = new byte[fileStream.Length];
			fileStream.Read(bytes, 0, (int)fileStream.Length);
			UTF8Encoding utf8Encoding = new UTF8Encoding(true);
			string @string = utf8Encoding.GetString(bytes);
			fileStream.Close();
			AESEncryptor aesencryptor = new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
			string s = aesencryptor.Decrypt(@string);
			// Re-encoding the decrypted string as UTF-8 returns the original bytes only when the
			// original input was valid UTF-8, since invalid sequences were replaced during
			// decoding.
			byte[] bytes2 = new UTF8Encoding(true).GetBytes(s);
			return bytes2;
		}
		return null;
	}

	public static byte[] DecryptByteToByte(byte[] origin, string password)
	{
		// A null input returns null here instead of reaching GetString, which would throw.
		if (origin == null)
		{
			return null;
		}
		UTF8Encoding utf8Encoding = new UTF8Encoding(true);
		string @string = utf8Encoding.GetString(origin);
		AESEncryptor aesencryptor = new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
		string s = aesencryptor.Decrypt(@string);
		byte[] bytes = new UTF8Encoding(true).GetBytes(s);
		return bytes;
	}

	public static void DecryptFileToFile(string originfilename, string destfilename, string password)
	{
		string path = originfilename;
		FileInfo fileInfo = new FileInfo(path);
		if (fileInfo.Exists)
		{
			byte[] bytes = null;
			FileStream fileStream = File.OpenRead(path);
			bytes = new byte[fileStream.Length];
			fileStream.Read(bytes, 0, (int)fileStream.Length);
			UTF8Encoding utf8Encoding = new UTF8Encoding(true);
			string @string = utf8Encoding.GetString(bytes);
			fileStream.Close();
			AESEncryptor aesencryptor = new AESEncryptor(password, EncryptionOptions.AESBits.BITS256);
			string s = aesencryptor.Decrypt(@string);
			bytes = new UTF8Encoding(true).GetBytes(s);
			FileStream fileStream2 = new FileStream(destfilename, FileMode.Create);
			fileStream2.Write(bytes, 0, bytes.Length);
			fileStream2.Close();
		}
	}
}
