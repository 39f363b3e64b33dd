using System;
using System.IO;
using System.Text;
using Xunit;

// CEncryptor (AES-256 through Elixis.AESEncryptor), as the saves and encrypted tables use it; CClient's controls
// and the save, started through the Player as a screen starts them.
public class CoreTests
{
	[Fact]
	public void ClientInitCreatesEveryControlAndCountsEachLoad()
	{
		PlayerSteps.Restart(NewFolder());
		CPlayer.Command("scene Title");
		WaitForLoads();

		CClient client = CSingleton<CClient>.Instance;
		Assert.True(client.IsControlLoadComplete());
		Assert.True(client.IsFileLoadComplete());
		for (CControl.EControlID id = CControl.EControlID.CI_MAP_CONTROL; id < CControl.EControlID.CI_MAX; ++id)
		{
			CControl control = client.Control(id);
			Assert.NotNull(control);
			Assert.Equal(id, control.cID);
			Assert.True(control.GetTryLoadFromFile() && control.GetLoadFromFileComplete(), id + " did not count its load");
		}
	}

	[Fact]
	public void SaveKeepsTheHerosGoldAndNameForTheNextClient()
	{
		string strFolder = NewFolder();
		PlayerSteps.Restart(strFolder);
		CPlayer.Command("scene Title");
		WaitForLoads();
		CUserInfo user = CSingleton<CClient>.Instance.eUser.eUserInfo;
		user.sName = "Keeper";
		user.nGold = 4321;
		CSingleton<CFileControl>.Instance.SaveFile(false, false);

		PlayerSteps.Restart(strFolder);
		CPlayer.Command("scene Title");
		WaitForLoads();
		user = CSingleton<CClient>.Instance.eUser.eUserInfo;
		Assert.Equal("Keeper", user.sName);
		Assert.Equal(4321, user.nGold);
	}

	private static string NewFolder()
	{
		return Path.Combine(Path.GetTempPath(), "CoreTests-" + Guid.NewGuid().ToString("N"));
	}

	private static void WaitForLoads()
	{
		for (int i = 0; i < 40 && !(CSingleton<CClient>.Instance.IsControlLoadComplete() && CSingleton<CClient>.Instance.IsFileLoadComplete()); ++i)
			CPlayer.Command("wait 0.5");
	}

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
