using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Checks Google Play's purchase signature: SHA1withRSA over the purchase data, with the app's
/// base64 public key (X.509 SubjectPublicKeyInfo). Without a key that parses, nothing verifies.
/// </summary>
public class GoogleSignatureVerify
{
	private RSA m_RSA;

	public void Init(string strPublicKey)
	{
		m_RSA = null;
		try
		{
			RSA rsa = RSA.Create();
			rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(strPublicKey), out int iRead);
			m_RSA = rsa;
		}
		catch (Exception)
		{
		}
	}

	public bool Verify(string strSignedData, string strSignature)
	{
		if (m_RSA == null || string.IsNullOrEmpty(strSignedData) || string.IsNullOrEmpty(strSignature))
		{
			return false;
		}
		try
		{
			return m_RSA.VerifyData(Encoding.UTF8.GetBytes(strSignedData), Convert.FromBase64String(strSignature), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
		}
		catch (Exception)
		{
			return false;
		}
	}
}
