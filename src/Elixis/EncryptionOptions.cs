/*
 * One AES key size: AESEncryptor turns 256 bits into 32 key bytes.
 */
namespace Elixis
{
	public class EncryptionOptions
	{
		public enum AESBits
		{
			BITS256 = 256,
		}
	}
}
