using System.IO;

/// <summary>
/// Decrypts the shipped tables: their bytes are the UTF-8 text CEncryptor makes from the plain XML
/// with TABLE_PASSWORD.
/// </summary>
public class CSecurityData
{
	public const string TABLE_PASSWORD = "TABLE_ENCRYPTION_KEY";

	public Stream GetFileDecryption(byte[] bytes)
	{
		return new MemoryStream(CEncryptor.DecryptByteToByte(bytes, TABLE_PASSWORD));
	}

	/// <summary>
	/// Writes the plain table read from rStream into wStream, leaving wStream at its end.
	/// </summary>
	public void DecryptFile(Stream rStream, Stream wStream)
	{
		MemoryStream memoryStream = new MemoryStream();
		rStream.CopyTo(memoryStream);
		byte[] bytes = CEncryptor.DecryptByteToByte(memoryStream.ToArray(), TABLE_PASSWORD);
		wStream.Write(bytes, 0, bytes.Length);
	}
}
