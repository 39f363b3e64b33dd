using System;
using System.IO;
using System.Text;
using Xunit;

// CEncryptor (AES-256 through Elixis.AESEncryptor), as the saves and encrypted tables use it.
public class CoreTests
{
	[Fact]
	public void EncryptorGivesTheOriginalBackOnlyWithItsPassword()
	{
		const string strPlain = "<root><hero><save UserID=\"기기\" version=\"1\" /></hero></root>";
		const string strKey = "SAVE_ENCRYPTION_KEYlink0.lkt";

		// A string.
		string strCipher = CEncryptor.EncryptStringToString(strPlain, strKey);
		Assert.NotEqual(strPlain, strCipher);
		Assert.Equal(strPlain, CEncryptor.DecryptStringToString(strCipher, strKey));
		Assert.NotEqual(strPlain, DecryptOrNull(() => CEncryptor.DecryptStringToString(strCipher, "SAVE_ENCRYPTION_KEYlink1.lkt")));

		// A file, written and read back the way CFileControl does.
		string strFolder = Path.Combine(Path.GetTempPath(), "CoreTests_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(strFolder);
		try
		{
			string strFile = Path.Combine(strFolder, "link0.lkt");
			CEncryptor.EncryptByteToFile(Encoding.UTF8.GetBytes(strPlain), strFile, strKey);
			Assert.DoesNotContain("UserID", File.ReadAllText(strFile));

			Assert.Equal(strPlain, Encoding.UTF8.GetString(CEncryptor.DecryptFileToByte(strFile, strKey)));
			Assert.NotEqual(strPlain, DecryptOrNull(() => Encoding.UTF8.GetString(CEncryptor.DecryptFileToByte(strFile, "wrong"))));
		}
		finally
		{
			Directory.Delete(strFolder, true);
		}
	}

	// A wrong password either throws or gives other text; both are a failure to the callers.
	private static string DecryptOrNull(Func<string> decrypt)
	{
		try
		{
			return decrypt();
		}
		catch (System.Security.Cryptography.CryptographicException)
		{
			return null;
		}
	}
}
